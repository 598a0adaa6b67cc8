/*
 * Reads the Tcpip6 DisabledComponents registry value and succeeds only for the listed values. It
 * warns with ENABLED for anything else, including when the value is absent.
 */
using dordaNix.i18n;
using Microsoft.Win32;

namespace dordaNix.Services.PrereqCheckers
{
    class IPV6DisabledChecker : PrerequisiteSubCheckerWithPsFix
    {
        protected override string PsFuncName => "Disable-IPv6";

        public override string GetTitle()
        {
            return English.ASSURE_IPV6_DISABLED;
        }

        public override CheckStatus GetStatus()
        {
            const string DISABLED_COMPONENTS = "DisabledComponents";
            // Registry.GetValue returns null both when the key is missing and, with this null
            // default, when the value is missing.
            object result = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services\Tcpip6\Parameters\", DISABLED_COMPONENTS, null);
            if (result == null)
            {
                return new CheckStatusWarning
                {
                    actual = English.ENABLED
                };
            }

            string resultString = result.ToString();
            // The value is compared as text, and a DWORD comes back as Int32, so 0xFFFFFFFF shows
            // as "-1"; any other number, such as 32, warns.
            if (resultString == "65535" || resultString == "255" || resultString == "-1")
            {
                return new CheckStatusSuccess
                {
                    actual = GetExpected()
                };
            }

            return new CheckStatusWarning
            {
                actual = English.ENABLED
            };
        }

        public override string GetExpected()
        {
            return English.DISABLED;
        }
    }
}
