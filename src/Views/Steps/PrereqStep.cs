using dordaNix.Controllers;
using System;
using System.Windows.Forms;

namespace dordaNix.Views.Steps
{
    /// <summary>
    /// Base of the wizard's step views. The main window shows StepTitle above the current view and
    /// calls Configure once it is up.
    /// </summary>
    public class PrereqStep : UserControl
    {
        protected ControllerRegistry controllerRegistry;

        public virtual string StepTitle { get => ""; }

        public virtual void Configure()
        {
        }

        /// <summary>
        /// Model notifications can arrive on a worker thread, so the update is marshalled onto the
        /// UI thread. Any exception, such as the control being disposed, is swallowed.
        /// </summary>
        protected void SafeUpdate(Action update)
        {
            try
            {
                this.Invoke((MethodInvoker)delegate {
                    update();
                });
            }
            catch { } // in case its disposed
        }
    }
}
