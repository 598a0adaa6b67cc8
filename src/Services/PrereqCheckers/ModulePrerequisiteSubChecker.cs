/*
 * Shared check for a PowerShell module, in which GetStatus asks
 * WindowsUtils.IsPowershellModuleEnabled about ModuleName and warns when it is missing. The fix is
 * the Install-PsModule function with the module name as its argument, and IsFixApplicable is
 * always true. The three classes at the end only name a module.
 */
using dordaNix.Utils;

namespace dordaNix.Services.PrereqCheckers
{
    abstract class ModulePrerequisiteSubChecker : PrerequisiteSubCheckerWithPsFix
    {
        /// <summary>
        /// A get-only auto property that stays null unless a subclass overrides it.
        /// </summary>
        public virtual string ModuleName { get; }

        /// <summary>
        /// Passes the module name through as the fix function's argument text.
        /// </summary>
        protected override string PsFuncArguments => ModuleName;

        protected override string PsFuncName => "Install-PsModule";

        public override string GetTitle()
        {
            return $"Check PowerShell has \"{ModuleName}\" module";
        }

        public override CheckStatus GetStatus()
        {
            if (!WindowsUtils.IsPowershellModuleEnabled(ModuleName))
            {
                return new CheckStatusWarning
                {
                    actual = $"Module {ModuleName} missing"
                };
            }

            return new CheckStatusSuccess
            {
                actual = $"Module {ModuleName} installed"
            };
        }

        public override string GetExpected()
        {
            return $"Module {ModuleName} installed";
        }

        public override bool IsFixApplicable()
        {
            return true;
        }
    }

    class PowershellAzureADModuleChecker : ModulePrerequisiteSubChecker
    {
        public override string ModuleName => "AzureAD";
    }

    class PowershellMsOnlineModuleChecker : ModulePrerequisiteSubChecker
    {
        public override string ModuleName => "MsOnline";
    }

    class PowershellAzureModuleChecker : ModulePrerequisiteSubChecker
    {
        public override string ModuleName => "Az";
    }
}
