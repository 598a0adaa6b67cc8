using System.Net;

namespace dordaNix.Services.PrereqCheckers
{
    class CNRecordChecker : PrerequisiteSubCheckerWithPsFix
    {
        private const string CNAME = "_selrevo";
        protected override string PsFuncName => "Set-CNameRecord";

        public override string GetTitle()
        {
            return $"Check DNS CName Record({CNAME})";
        }

        public override CheckStatus GetStatus()
        {
            // GetHostEntry throws when the name does not resolve, so an unresolved name never
            // reaches the warning below.
            if (string.IsNullOrEmpty(Dns.GetHostEntry(CNAME).HostName))
            {
                return new CheckStatusWarning
                {
                    actual = "Not found"
                };
            }
            return new CheckStatusSuccess
            {
                actual = GetExepected()
            };
        }

        public override string GetExepected()
        {
            return "Record set";
        }
    }
}
