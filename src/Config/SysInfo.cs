/*
 * Static helpers that build local paths and account names from Windows environment variables, and
 * that check group membership for the signed-in user. Most properties read a variable on each
 * call, so they reflect the current process environment. An unset variable yields null, and
 * Path.Combine then throws ArgumentNullException. GetPowershellScriptPath writes an embedded
 * PowerShell module to the Windows temp folder on its first call in a process. The static
 * isPowershellScriptSet flag makes later calls return only the path.
 */
using StandalonePreqrequisiteScreen.Properties;
using System;
using System.DirectoryServices.AccountManagement;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Net;
using System.Security.Principal;

namespace dordaNix.Config
{
    public class SysInfo
    {
        public const bool DebugOn = false;

        public static string InstallerDownloadDest
        {
            get
            {
                return Path.Combine(UserProfilePath, @"AppData\Local\Temp\selrevoBundle.exe");
            }
        }

        public static string UserProfilePath
        {
            get
            {
                return Environment.GetEnvironmentVariable("USERPROFILE");
            }
        }

        public static string WinDir
        {
            get
            {
                return Environment.GetEnvironmentVariable("WINDIR");
            }
        }

        public static string UserDomain
        {
            get
            {
                return Environment.GetEnvironmentVariable("USERDOMAIN");
            }
        }

        /// <summary>
        /// The domain will be ignored
        /// </summary>
        public static string LoggedOnUser
        {
            get
            {
                // Returns only the bare name. FullLoggedOnUser prefixes the domain.
                return Environment.GetEnvironmentVariable("USERNAME");
            }
        }

        public static string ComputerName
        {
            get
            {
                return Environment.GetEnvironmentVariable("COMPUTERNAME");
            }
        }

        public static string IP
        {
            // Resolves this host's own DNS entry and takes the first address. If the list is
            // empty, FirstOrDefault returns null and the ToString call throws
            // NullReferenceException.
            get
            {
                // With IPv4 support 
                return Dns.GetHostByName(Dns.GetHostName()).AddressList.FirstOrDefault().ToString();
            }
        }

        public static string FQDN
        {
            get
            {
                // Example: PC1 plus corp.local gives PC1.corp.local. If USERDNSDOMAIN is unset,
                // the interpolation renders it as empty, giving PC1. with a trailing dot.
                return $"{ComputerName}.{Environment.GetEnvironmentVariable("USERDNSDOMAIN")}";
            }
        }

        public static string FullLoggedOnUser
        {
            get
            {
                return $"{UserDomain}\\{LoggedOnUser}";
            }
        }

        /// <summary>
        /// Per-process flag. Once it is set, the module file is not rewritten, even if it is
        /// deleted from disk afterwards.
        /// </summary>
        private static bool isPowershellScriptSet = false;
        private static String PowershellScriptPath
        {
            get
            {
                return Path.Combine(WinDir, "temp\\selrevoPrereq.psm1");
            }
        }

        public static string PowershellPath
        {
            get
            {
                // The sysnative alias lets a 32-bit process on 64-bit Windows reach the 64-bit
                // PowerShell.
                return Path.Combine(WinDir, "sysnative\\WindowsPowerShell\\v1.0\\powershell.exe");
            }
        }
        public static String GetPowershellScriptPath()
        {
            if(!isPowershellScriptSet)
            {
                // Overwrites any existing file. The flag is set only after the write succeeds, so
                // a failed write throws and the next call tries again.
                File.WriteAllText(PowershellScriptPath, Resources.prereqFixScript_psm1);
                isPowershellScriptSet = true;
            }
            return PowershellScriptPath;
        }
        /// <summary>
        /// Mutable static field. FullSelrevoServerUser reads its current value each time.
        /// </summary>
        public static string selrevoServerUsername = "selrevoSvc";
        public static string FullSelrevoServerUser
        {
            get
            {
                return $"{UserDomain}\\{selrevoServerUsername}";
            }
        }
        /// <summary>
        /// These hold the names of environment variables, not their values.
        /// </summary>
        public const string ENV_VAR_SELREVO_INSTALLER_USERNAME = "SELREVO_INSTALLER_USER";
        public const string ENV_VAR_SELREVO_INSTALLER_PASSWORD = "SELREVO_INSTALLER_PASS";

        public static bool IsDomainAdmin()
        {
            // Passes the name without its domain, and checks the role by its display name.
            return IsMemberOfGroup(LoggedOnUser, DOMAIN_ADMINS_GROUP_NAME);
        }

        private const string DOMAIN_ADMINS_GROUP_NAME = "Domain Admins";

        public static bool IsMemberOfGroup(string user, string group)
        {
            // The identity is disposed as soon as the role check returns.
            using (var windowsIdentity = new WindowsIdentity(user))
            {
                var windowsPrincipal = new WindowsPrincipal(windowsIdentity);
                return windowsPrincipal.IsInRole(group);
            }
        }

        public static string PrereqLogPath
        {
            get
            {
                return Path.Combine(WinDir, @"temp\prereq.log");
            }
        }

        public static string NotepadPath
        {
            get
            {
                return Path.Combine(WinDir, @"system32\notepad.exe");
            }
        }
    }
}
