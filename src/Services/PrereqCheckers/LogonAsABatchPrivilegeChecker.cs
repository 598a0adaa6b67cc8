/*
 * Configures the batch-logon privilege check with its ID, display name and fix function, and sets
 * MustBeLocalAdmin, which PrivilegePrerequisiteSubChecker.GetStatus enforces once the right is
 * granted.
 */
namespace dordaNix.Services.PrereqCheckers
{
    class LogonAsABatchPrivilegeChecker : PrivilegePrerequisiteSubChecker
    {
        public override string PrivilegeName => "Log on as a batch job";

        public override bool MustBeLocalAdmin => true;
        public override string PrivilegeId => "SeBatchLogonRight";

        protected override string PsFuncName => "Set-LocalRightsBatch";
    }
}
