/*
 * Tests whether the name in CNAME resolves through DNS, warning with NOT_FOUND when it does not
 * and showing RECORD_SET on success. Any host entry with a non-empty HostName passes, whatever
 * record type or target stands behind it.
 */
using dordaNix.i18n;
using System.Net;
using System.Net.Sockets;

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
            string hostName = "";
            try
            {
                // Exception types other than SocketException are not caught here and leave
                // GetStatus.
                hostName = Dns.GetHostEntry(CNAME).HostName;
            }
            catch (SocketException)
            {
                // GetHostEntry throws when the name does not resolve: the record is not found.
            }
            // hostName stays empty when the lookup threw, which routes to the warning.
            if (string.IsNullOrEmpty(hostName))
            {
                return new CheckStatusWarning
                {
                    actual = English.NOT_FOUND
                };
            }
            return new CheckStatusSuccess
            {
                actual = GetExpected()
            };
        }

        public override string GetExpected()
        {
            return English.RECORD_SET;
        }
    }
}
