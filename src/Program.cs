/*
 * Defines two message-only exception types, where UserError derives from PrereqException so one
 * catch handles both. Also defines the entry point, which shows prerequisiteScreen and blocks
 * until it closes.
 */
using dordaNix.i18n;
using dordaNix.Views;
using System;
using System.Security.Principal;
using System.Windows.Forms;

namespace dordaNix
{
    public class PrereqException : Exception
    {
        public PrereqException(string message) : base(message) { }
    }


    public class UserError : PrereqException
    {
        public UserError(string message) : base(message) { }
    }

    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // Must run before any window is created, otherwise WinForms throws
            // InvalidOperationException.
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new prerequisiteScreen());
        }
    }
}
