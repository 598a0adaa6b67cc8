/*
 * Looks up userName by SAM account name and the group GROUP_NAME by name in the current user's
 * domain, then succeeds if the user is a member and warns otherwise. Set-ADGroup is named as its
 * PowerShell fix function.
 */
using dordaNix.i18n;
using System;
using System.DirectoryServices.AccountManagement;

namespace dordaNix.Services.PrereqCheckers
{
    class GroupMembershipChecker : PrerequisiteSubCheckerWithPsFix
    {
        private const string GROUP_NAME = "Performance Log Users";
        protected override string PsFuncName => "Set-ADGroup";

        public override string GetTitle()
        {
            return $"Group Membership of '{GROUP_NAME}'";
        }

        public override CheckStatus GetStatus()
        {
            // Check the group membership
            using var domainContext = new PrincipalContext(ContextType.Domain, Environment.UserDomainName);
            // The context is declared with using so it is disposed when the method returns, after
            // the user and group principals in these inner blocks that rely on it.
            using (UserPrincipal userPrincipal = UserPrincipal.FindByIdentity(domainContext, IdentityType.SamAccountName, userName))
            {
                using (GroupPrincipal perfLogUsersGroup = GroupPrincipal.FindByIdentity(domainContext, IdentityType.Name, GROUP_NAME))
                {
                    // Either outcome leaves through the using blocks, which dispose both
                    // principals.
                    if (userPrincipal.IsMemberOf(perfLogUsersGroup))
                    {
                        return new CheckStatusSuccess
                        {
                            actual = GetExpected()
                        };
                    }
                    return new CheckStatusWarning
                    {
                        actual = English.USER_NOT_MEMBER_OF_GROUP
                    };
                }
            }
        }

        public override string GetExpected()
        {
            return $"User {userName} is member of group \"{GROUP_NAME}\"";
        }
    }
}
