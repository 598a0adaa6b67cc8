/*
 * Holds the observable state of a prerequisite check or fix run: the linked flow step, progress,
 * status text, user, resulting report and flags.
 */
using dordaNix.Config;
using dordaNix.Models;
using dordaNix.Services;
using dordaNix.Views;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace dordaNix.Models
{
    public enum PrereqAction
    {
        Check,
        Fix
    }

    public class PrereqModel : Model
    {
        private List<Action> Observers = new List<Action>();

        public PrereqModel(FlowModel flowModel)
        {
            this.flowModel = flowModel;
            // Binds to the automatic-check step object that FlowModel returns at index 0.
            FlowStep = flowModel.StepReg.STEP_AUTO_CHECK;
        }

        // Model properties
        public PrereqStepState FlowStep;
        public FlowModel flowModel;
        public int ProgressPercent = 0;
        public string StateDesc = "";
        /// <summary>
        /// Defaults to the logged-on user.
        /// </summary>
        public string Username = SysInfo.LoggedOnUser;
        public PrerequisiteReport Report = null;
        public bool IsRunning = false;
        public bool IsFixAllAvailable = false;
        public PrereqAction Action = PrereqAction.Check;
    }
}
