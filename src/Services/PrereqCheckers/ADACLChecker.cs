/*
 * Checks that the user in userName holds every Active Directory permission in REQUIRED_PERMISSIONS
 * within the current domain, and names Send-ADDelegation as its PowerShell fix function. GetStatus
 * compares the user's permission strings with the table's keys and reports the display values of
 * any that are missing, while GetExpected lists all display values.
 */
using dordaNix.Utils;
using dordaNix.i18n;
using System.Collections.Generic;
using System.Linq;

namespace dordaNix.Services.PrereqCheckers
{
    class ADACLChecker : PrerequisiteSubCheckerWithPsFix
    {
        protected override string PsFuncName => "Send-ADDelegation";

        public override string GetTitle()
        {
            return English.CHECK_AD_DELEGATION;
        }

        /// <summary>
        /// Built by unioning an empty dictionary with the shared descriptor table, so entries map
        /// keys to display names; identical pairs collapse in Union, but two entries with one key
        /// and different values make ToDictionary throw at type initialization.
        /// </summary>
        static readonly Dictionary<string, string> REQUIRED_PERMISSIONS = new Dictionary<string, string>()
            .Union(ActiveDirectoryUtils.GENERATE_RESULTANT_SET_OF_POLICY_PLANNING_DESCRIPTORS)
            .ToDictionary(dictionary => dictionary.Key, dictionary => dictionary.Value);

        public override CheckStatus GetStatus()
        {
            string[] userPermissions = ActiveDirectoryUtils.GetUserPermissionsInCurrentDomain(userName);
            List<string> missingPermissions = new List<string>();

            // AreMissingPermissions
            bool areMissingPermissions = false;
            // Every entry is tested, so all missing permissions are reported, not just the first.
            foreach (KeyValuePair<string, string> requiredPermission in REQUIRED_PERMISSIONS)
            {
                if (!userPermissions.Contains(requiredPermission.Key))
                {
                    missingPermissions.Add(requiredPermission.Value);
                    areMissingPermissions = true;
                }
            }

            // Distinct collapses display names shared by several keys: two missing keys that map
            // to one name yield that name once.
            string[] missingPermissionsArray = missingPermissions.Distinct().ToArray();
            if(areMissingPermissions)
            {
                return new CheckStatusError
                {
                    actual = string.Join(", ", missingPermissionsArray)
                };
            }

            return new CheckStatusSuccess
            {
                actual = GetExpected()
            };
        }

        public override string GetExpected()
        {
            return string.Join(", ", REQUIRED_PERMISSIONS.Values.Distinct().ToArray());
        }
    }
}
