/*
 * Configures the service-logon privilege check, where MustBeLocalAdmin keeps its false default so
 * only the right itself is tested.
 */
namespace dordaNix.Services.PrereqCheckers
{
    class LogonAsAServicePrivilegeChecker : PrivilegePrerequisiteSubChecker
    {
        public override string PrivilegeName => "Log on as a service";
        public override string PrivilegeId => "SeServiceLogonRight";

        protected override string PsFuncName => "Set-LocalRightsService";
    }
}
