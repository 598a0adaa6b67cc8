/*
 * Base for user-right checks, where subclasses set PrivilegeId, PrivilegeName and
 * MustBeLocalAdmin. GetStatus asks IsPermGranted, which runs the Test-UserHasRight PowerShell
 * function for userName. It then applies two rules that consult whether
 * Config.SysInfo.selrevoServerUsername is an administrator.
 */
using System;
using System.Diagnostics;

namespace dordaNix.Services.PrereqCheckers
{
    abstract class PrivilegePrerequisiteSubChecker : PrerequisiteSubCheckerWithPsFix
    {
        public override string GetTitle()
        {
            return $"Privilege {PrivilegeName} granted to user {userName}";
        }

        public virtual string PrivilegeName => "";

        public virtual string PrivilegeId => "";

        public virtual bool MustBeLocalAdmin => false;

        public override CheckStatus GetStatus()
        {
            if (!IsPermGranted())
            {
                // A missing SeBatchLogonRight is still reported as granted when the configured
                // server account is an administrator, while other privileges get the error.
                if(PrivilegeId == "SeBatchLogonRight" && Utils.WindowsUtils.IsAdministrator(Config.SysInfo.selrevoServerUsername))
                {
                    return new CheckStatusSuccess
                    {
                        actual = "Right granted"
                    };
                }
                return new CheckStatusError
                {
                    actual = "Right not granted"
                };
            }

            // Only subclasses with MustBeLocalAdmin set reach this extra test.
            if(MustBeLocalAdmin && !Utils.WindowsUtils.IsAdministrator(Config.SysInfo.selrevoServerUsername))
            {
                return new CheckStatusError
                {
                    actual = "Right granted but user is not a local admin"
                };
            }

            return new CheckStatusSuccess
            {
                actual = "Right granted"
            };
        }

        /// <summary>
        /// Single quotes in the user name are doubled, so svc'a is passed as 'svc''a'. A non-zero
        /// exit throws FixFailedError, even when called from GetStatus, so callers of the check see
        /// an exception rather than a status.
        /// </summary>
        public bool IsPermGranted()
        {
            using Process process = Utils.WindowsUtils.RunPsFunc("Test-UserHasRight", $"'{userName?.Replace("'", "''")}'", PrivilegeId);
            // Reads the redirected output before waiting, so a script that writes more than the
            // pipe buffer can hold does not block.
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();

            if (process.ExitCode != 0)
            {
                throw new FixFailedError($"{GetTitle()}: Error: {output}");
            }

            // Only the exact text True, after trimming, counts as granted.
            return output.Trim() == "True";
        }

        public override string GetExpected()
        {
            return $"User {userName} should have the privilege {PrivilegeName} ({PrivilegeId})";
        }
    }
}
