/*
 * Static Windows helpers used across the program: registry value removal through reg.exe, service
 * start and stop with a bounded wait, PowerShell launches, WMI queries, TCP and UDP port probes,
 * local and domain administrator checks, site and domain controller lookup, and file signer,
 * version and MD5 queries. The class holds no mutable state. Each call that reaches the system
 * creates its own process, searcher, socket or controller. Many probes catch exceptions and return
 * false, null or an empty string in their place. UserDetails carries the split name of the current
 * Windows account.
 */
using dordaNix.Config;
using Microsoft.Win32;
using System;
using System.IO;
using System.Diagnostics;
using System.Security.Principal;
using System.Management;
using System.Collections.Generic;
using System.Management.Automation;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using System.Threading;

using System.DirectoryServices.AccountManagement;
using System.DirectoryServices.ActiveDirectory;
using System.Linq;
using System.Runtime.InteropServices;

namespace dordaNix.Utils
{
    public class WindowsUtils
    {
        const int SERVICE_STATE_ATTEMPT_INTERVAL_SECONDS = 2;
        public const string WINDOWS_FOLDER_ENV_VAR = "WINDIR";
        const int ERROR_SUCCESS = 0;

       /// <summary>
       /// Frees the buffer that DsGetSiteName allocates; GetSite calls it after the site name has
       /// been copied into a managed string.
       /// </summary>
       [DllImport("Netapi32.dll", SetLastError = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
       public static extern int NetApiBufferFree(IntPtr dwBuffer);

       /// <summary>
       /// Returns ERROR_SUCCESS (0) on success and writes a pointer to a newly allocated site-name
       /// string; CharSet.Auto matches Marshal.PtrToStringAuto in GetSite, so both read the same
       /// string width.
       /// </summary>
       [DllImport("netapi32.dll", CharSet = CharSet.Auto)]
       private static extern Int32 DsGetSiteName(string ComputerName, out IntPtr SiteName);

        /// <summary>
        /// Deletes the value under both registry views: the first call passes no view switch to
        /// reg.exe and the second adds /reg:64. Each call only launches reg.exe without waiting, so
        /// both deletions may still be running when this returns, and a missing value is not
        /// reported.
        /// </summary>
        public static void RemoveRegValue(string path, string value)
        {
            RemoveRegValue(path, value, false);
            RemoveRegValue(path, value, true);
        }

        /// <summary>
        /// With a name, the identity comes from the WindowsIdentity constructor that takes a user
        /// principal name; without one, the token of the running process is used. IsInRole looks at
        /// the groups enabled in that token, so under UAC an administrator's process started
        /// without elevation returns false.
        /// </summary>
        public static bool IsAdministrator(string username = null)
        { 
            WindowsIdentity identity;
            if (username != null)
            {
                identity = new WindowsIdentity(username);
            }
            else
            {
                identity = WindowsIdentity.GetCurrent();
            }

            WindowsPrincipal principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        public static void RemoveRegValue(string path, string value, bool reg64)
        {
            // Builds e.g. delete "HKLM\Software\Example" /v "Setting" /f /reg:64; with reg64 false
            // the last placeholder is an empty string and only a trailing space remains.
            string args = string.Format("delete {0} /v {1} /f {2}", QuoteArgument(path), QuoteArgument(value), reg64 ? "/reg:64" : "");


            try
            {
                using var p = new Process { StartInfo = new ProcessStartInfo
                {
                    WindowStyle = ProcessWindowStyle.Hidden,
                    FileName = "reg.exe",
                    Arguments = args }
                };

                // The process is started and left to run; any exception from launching it is
                // caught and ignored.
                p.Start();

            } catch
            {
            }
        }

        /// <summary>
        /// Wraps an argument in double quotes for the Windows command-line parser after dropping
        /// any embedded double quotes. Trailing backslashes are doubled so the closing quote is not
        /// read as escaped: C:\Temp\ has one trailing backslash and becomes "C:\Temp\\". A null or
        /// empty argument yields just two quote characters.
        /// </summary>
        static string QuoteArgument(string argument)
        {
            string cleaned = (argument ?? "").Replace("\"", "");
            int trailingBackslashes = cleaned.Length - cleaned.TrimEnd('\\').Length;
            return "\"" + cleaned + new string('\\', trailingBackslashes) + "\"";
        }

        /// <summary>
        /// Exceptions from ServiceController.Start or Stop, for example for an unknown service
        /// name, reach the caller; otherwise the call returns after the bounded wait in
        /// WaitForServiceState.
        /// </summary>
        public static void SetServiceState(string serviceName, bool started)
        {
            if (started)
                StartService(serviceName);
            else
                StopService(serviceName);
        }

        /// <summary>
        /// Polls at most 10 times, one second apart, so it gives up after about 10 seconds and
        /// returns with no sign of whether the state was reached. A service already in the
        /// requested state returns at once.
        /// </summary>
        public static void WaitForServiceState(string serviceName, ServiceControllerStatus status)
        {
            ServiceController sc = new ServiceController(serviceName);

            var attempts = 10;
            while (sc.Status != status && attempts > 0)
            {
                Thread.Sleep(1000); 
                // Status is cached until refreshed.
                sc.Refresh();
                attempts--;
            }

        }


        public static void StopService(string serviceName)
        {
            ServiceController sc = new ServiceController(serviceName);
            // Stop only sends the request; the wait below lets the service reach Stopped before
            // the caller goes on.
            sc.Stop();
            WaitForServiceState(serviceName, ServiceControllerStatus.Stopped);
        }

        public static void StartService(string serviceName)
        {
            ServiceController sc = new ServiceController(serviceName);
            // Start only sends the request; the wait below lets the service reach Running before
            // the caller goes on.
            sc.Start();
            WaitForServiceState(serviceName, ServiceControllerStatus.Running);
        }

        /// <summary>
        /// Imports the script module and calls funcName with the parameters joined by spaces, with
        /// no quoting. It returns the started Process without waiting, so the caller reading its
        /// redirected stdout to the end keeps a large output from filling the pipe.
        /// </summary>
        public static Process RunPsFunc(string funcName, params string[] parameters)
        {
            string joinedParameters = parameters == null ? "" : string.Join(" ", parameters);
            // For funcName Test-Setup and parameters -Port and 443 the command ends with ";
            // Test-Setup -Port 443"; -Force re-imports the module on every call.
            string psCommand = $"Import-Module -Force -DisableNameChecking -Name {SysInfo.GetPowershellScriptPath()}; {funcName} {joinedParameters}";

            Process powershell = new Process();
            powershell.StartInfo.FileName = SysInfo.PowershellPath;
            powershell.StartInfo.UseShellExecute = false;
            powershell.StartInfo.RedirectStandardOutput = true;
            powershell.StartInfo.Arguments = psCommand;
            powershell.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

            powershell.Start();

            return powershell;
        }

        public static TimeSpan GetSystemUptime()
        {
            using (var uptime = new PerformanceCounter("System", "System Up Time"))
            {
                // The first NextValue on this counter only sets a starting sample and can return
                // 0; the second gives seconds since boot, e.g. 90061 becomes 1 day, 1 hour, 1
                // minute and 1 second.
                uptime.NextValue();
                return TimeSpan.FromSeconds(uptime.NextValue());
            }
        }

        public static string GetRandomFileName(string suffix)
        {
            // Produces <TEMP>\<guid>.txt for suffix txt; a fresh GUID keeps repeated calls from
            // colliding, and the file itself is not created here. If TEMP is unset, the null
            // concatenates as empty and the path starts with a backslash.
            return GetEnvVar("temp") + @"\" + Guid.NewGuid().ToString() + "." + suffix;
        }

        public static string GetEnvVar(string name)
        {
            return Environment.GetEnvironmentVariable(name);
        }

        public static UserDetails getUserDetails(){
            string WIN_AUTH_USERNAME = WindowsIdentity.GetCurrent().Name;               
            string[] WIN_AUTH_USERNAME_PARTS = WIN_AUTH_USERNAME.Split('\\');
            
            if (WIN_AUTH_USERNAME_PARTS.Length == 1)
              return new UserDetails(WIN_AUTH_USERNAME_PARTS[0], null, WIN_AUTH_USERNAME);
            else
               return new UserDetails(WIN_AUTH_USERNAME_PARTS[1], WIN_AUTH_USERNAME_PARTS[0], WIN_AUTH_USERNAME);
        }


        public static bool IsTcpPortOpen(string host, int port, TimeSpan timeout)
        {
           try
           {
                using (var client = new System.Net.Sockets.TcpClient())
                {
                    var result = client.BeginConnect(host, port, null, null);
                    // WaitOne returns false on timeout, and the attempt is then dropped. One that
                    // completed in time makes EndConnect throw on a refused connection, and any
                    // exception is reported as closed.
                    var success = result.AsyncWaitHandle.WaitOne(timeout);
                    if (success)
                        client.EndConnect(result);

                    return success;
                }
            }
            catch {
                return false;
            }
        }

        /// <summary>
        /// Any WMI failure becomes null, while an empty result set comes back from GetWmiValue as
        /// an empty string.
        /// </summary>
        public static string GetUUID()
        {
            try
            {
                return GetWmiValue("Win32_ComputerSystemProduct", "UUID");
            }
            catch
            {
                return null;
            }

        }

    
        public static bool IsLocalAdministrator(string userName)
        {
            bool isAdmin = false;

            using PrincipalContext ctx = new PrincipalContext(ContextType.Machine);
            try
            {
                // Direct approach
                using (var wi = new WindowsIdentity(userName.Split('\\')[1]))
                {
                    var wp = new WindowsPrincipal(wi);
                    isAdmin = wp.IsInRole(WindowsBuiltInRole.Administrator);
                    Console.Write(" [DirectLocalAdmin = {0}] ", isAdmin);
                }

                if (isAdmin == false)
                {
                    using (var domainContext = new PrincipalContext(ContextType.Domain, Environment.UserDomainName))
                    using (UserPrincipal user = UserPrincipal.FindByIdentity(domainContext, IdentityType.SamAccountName, userName))
                    {
                        using (var groups = user.GetGroups())
                        {
                            // A single group whose SID matches any of the four listed well-known
                            // administrator SIDs makes the user count as an administrator.
                            isAdmin = groups.Any(principal =>
                                principal.Sid.IsWellKnown(WellKnownSidType.BuiltinAdministratorsSid) ||
                                principal.Sid.IsWellKnown(WellKnownSidType.AccountDomainAdminsSid) ||
                                principal.Sid.IsWellKnown(WellKnownSidType.AccountAdministratorSid) ||
                                principal.Sid.IsWellKnown(WellKnownSidType.AccountEnterpriseAdminsSid));
                        }
                    }
                    Console.Write(" [IndirectLocalAdmin = {0}] ", isAdmin);
                }
            }
            catch
            {
                isAdmin = false;
            }

            return isAdmin;
        }

        /// <summary>
        /// Reads the accounts LSA lists for the named privilege and matches fullUserName
        /// case-insensitively, so DOMAIN\svc matches domain\SVC. With no direct entry, a user who
        /// counts as a local administrator still gets true when BUILTIN\Administrators holds the
        /// privilege.
        /// </summary>
        public static bool HasPrivilege(string fullUserName, string privilege)
        {
            bool hasPrivilege = false;
            using (LsaWrapper lsa = new LsaWrapper())
            {
                var usersWithPrivilege = lsa.ReadPrivilege(privilege);
                hasPrivilege = usersWithPrivilege.FindIndex(x => x.Equals(fullUserName, StringComparison.OrdinalIgnoreCase)) != -1;
                if (!hasPrivilege && IsLocalAdministrator(fullUserName))
                {
                    hasPrivilege = usersWithPrivilege.FindIndex(x => x.Equals("BUILTIN\\Administrators", StringComparison.OrdinalIgnoreCase)) != -1;
                }
            }

            return hasPrivilege;
        }

        /// <summary>
        /// Builds e.g. SELECT UUID FROM Win32_ComputerSystemProduct and appends WHERE plus Filter
        /// when one is given. With several matching objects the last one's value wins; with none
        /// the result stays an empty string. A null property value makes ToString throw.
        /// </summary>
        public static string GetWmiValue(string ClassName, string PropertyName, string Filter = null)
        {
            string Result = string.Empty;
            string Query = String.Format(
            "SELECT {0} FROM {1}",
            PropertyName, ClassName);

            if (!string.IsNullOrEmpty(Filter))
            {
                Query += String.Format(" WHERE {0}", Filter);
            }

            ManagementObjectSearcher Searcher =
            new ManagementObjectSearcher("root\\CIMV2",Query);

            foreach (ManagementObject WmiObject in Searcher.Get())
            {
                Result = WmiObject[PropertyName].ToString();
            }

            return Result;
        }


        public static ManagementObjectCollection QueryWMI(string query)
        {
            return new ManagementObjectSearcher("root\\CIMV2", query).Get();
        }

        public static List<string> GetInstalledWindowsFeatures()
        {
            List<string> result = new List<string>();

            foreach (ManagementBaseObject mo in QueryWMI("Select * from Win32_ServerFeature"))
            {
                // Each Win32_ServerFeature instance adds its Name; a null Name would make ToString
                // throw.
                string propVal = mo.GetPropertyValue("Name").ToString();
                result.Add(propVal);
            }

            return result;
        }


        /// <summary>
        /// Appends each object's string form plus a newline, so two objects give "a\nb\n" and an
        /// empty collection gives an empty string.
        /// </summary>
        public static string ParsePowershellOutput(System.Collections.ObjectModel.Collection<PSObject> response)
        {
            string result = "";
            foreach (PSObject objResult in response)
                result += objResult.ToString() + "\n";

            return result;
        }


        /// <summary>
        /// Finds this machine's site, then asks the current domain for a controller in that site
        /// and returns its string form. Any failure, such as a machine not joined to a domain,
        /// gives null.
        /// </summary>
        public static string GetDcInSite()
        {
            try
            {
                var site = GetSite();
                DomainController controller;
                using (Domain domain = Domain.GetCurrentDomain())
                {
                    controller = domain.FindDomainController(site);
                }

                Console.Write(" [DC={0}] ", controller);

                return controller.ToString();
            }
            catch
            {
                return null; 
            }
        }

        public static string GetSite()
        {
          string site = string.Empty;

          IntPtr siteName;
          // The site stays an empty string unless DsGetSiteName returns ERROR_SUCCESS; on success
          // the native string is copied before its buffer is released.
          if (DsGetSiteName(string.Empty, out siteName) == ERROR_SUCCESS)
          {
            site = Marshal.PtrToStringAuto(siteName);
            NetApiBufferFree(siteName);
                Console.Write(" [SiteName={0}] ", site);
            }

            return site;
        }

        /// <summary>
        /// Probes ports one after another with a 500 ms limit each, so four silent ports take about
        /// two seconds. The result is true only when every port connects; an empty array counts as
        /// all open and a null array ends in false.
        /// </summary>
        public static bool TestRemoteComputerConnectivityTCP(string ComputerName, int[] ports)
        {
            try
            {
                int successful = 0;

                // Create a timeout of 500 milliseconds
                var timeout = new TimeSpan(0, 0, 0, 0, 500);
                for (int i = 0; i < ports.Length; ++i)
                {
                    if (IsTcpPortOpen(ComputerName, ports[i], timeout))
                        ++successful;
                }

                return successful == ports.Length;
            }
            catch
            {
                return false;
            }

        }

      // NOTE: This is a best effort scan
      // The remote service may have an exclusively opened port that will be "blocked" (by the firewall) 
      // and thus this method would fail.

      public static bool IsUdpPortOpen(string host, int port, TimeSpan timeout)
      {
            // UDP has no handshake, so silence until the receive timeout counts as open. Only
            // ConnectionReset, which Windows raises on receive after an ICMP port-unreachable
            // reply, counts as closed; a timeout arrives as a SocketException with TimedOut and
            // returns true like other socket errors, while non-socket exceptions return false.
            try
            { 
               // The local socket takes any free port, so a port in use locally does not matter.
               using(System.Net.Sockets.UdpClient udpClient = new System.Net.Sockets.UdpClient())
               { 
                  System.Net.Sockets.Socket socketInstance = udpClient.Client;
                  socketInstance.ReceiveTimeout = (int)timeout.TotalMilliseconds;
                  socketInstance.Connect(host, port);
                  udpClient.Connect(host, port);
                  // Starts as any address on the probed port; Receive overwrites it with the
                  // sender of a reply.
                  System.Net.IPEndPoint remoteEndPoint = new System.Net.IPEndPoint(System.Net.IPAddress.Any, port);

                  // Create a string data for the remote side to recieve
                  Byte[] buffer = System.Text.Encoding.ASCII.GetBytes("?");

                  // One "?" byte gives the target a datagram to answer or reject.
                  udpClient.Send(buffer, buffer.Length);
                  udpClient.Receive(ref remoteEndPoint);

                  return true;
               }
            }
            catch (System.TimeoutException)
            {
               return true;
            }
            catch (System.Net.Sockets.SocketException ex)
            {
               if (ex.SocketErrorCode == System.Net.Sockets.SocketError.ConnectionReset) return false;
               return true;
            }
            catch
            {
               return false;
            }
      }  

      /// <summary>
      /// Applies the all-ports rule of the TCP variant with 500 ms per port, and prints each port's
      /// outcome to the console as it goes.
      /// </summary>
      public static bool TestRemoteComputerConnectivityUDP(string ComputerName,int[] ports)
      {
         try
         {  
            int successful = 0;
            
            // Create a timeout of 500 milliseconds
            TimeSpan timeout = new TimeSpan(0, 0, 0, 0, 500);
            for (int i = 0; i < ports.Length; ++i)
            {
               if (IsUdpPortOpen(ComputerName, ports[i], timeout))
               {
                  Console.Write(" [PortOK={0}] ", ports[i]);
                  ++successful;
               }
               else
               {
                  Console.Write(" [PortBAD={0}] ", ports[i]);
               }
            }

            return successful == ports.Length;
         }
         catch
         {
            return false;
         }

      }



      /// <summary>
      /// The module name is single-quoted with inner single quotes doubled for PowerShell, and
      /// double quotes are dropped. A failed import stops PowerShell with a nonzero exit code,
      /// which is treated as the module not being available.
      /// </summary>
      public static bool IsPowershellModuleEnabled(string moduleName)
        { 
            // A name like Ops'Tools becomes 'Ops''Tools', which PowerShell reads back as the
            // literal Ops'Tools; a null name becomes ''.
            string quotedModuleName = "'" + (moduleName ?? "").Replace("\"", "").Replace("'", "''") + "'";
            string psCommand = $"Import-Module -Force -DisableNameChecking -ErrorAction Stop -Name {quotedModuleName}; Get-Module {quotedModuleName}";

             Process powershell = new Process();
            powershell.StartInfo.FileName = SysInfo.PowershellPath;
            powershell.StartInfo.UseShellExecute = false;
            powershell.StartInfo.RedirectStandardOutput = true;
            powershell.StartInfo.Arguments = psCommand;
            powershell.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

            powershell.Start();

            powershell.WaitForExit();

            return powershell.ExitCode == 0;
        }


        /// <summary>
        /// Adds NumberOfCores across all Win32_Processor instances, so two 8-core processors give
        /// 16; hyper-threaded logical processors are not counted.
        /// </summary>
        public static int GetCores()
        {
            ManagementObjectSearcher myProcessorObject = new ManagementObjectSearcher("Select * from Win32_Processor");

            int result = 0;
            foreach (ManagementObject obj in myProcessorObject.Get())
            {
                result += int.Parse(obj["NumberOfCores"].ToString());
            }

            return result;
        }

        /// <summary>
        /// Returns the text between the first CN= in the signing certificate's subject and the next
        /// comma: CN=Example Ltd, O=Example Ltd, C=US gives Example Ltd. A subject with no CN gives
        /// an empty string, and an unsigned file makes CreateFromSignedFile throw.
        /// </summary>
        public static string FindFileSigner(string path)
        {

            Regex certSubjectRegex = new Regex(@"CN=([^,]*).*");
            var cert = X509Certificate.CreateFromSignedFile(path);

            return certSubjectRegex.Match(cert.Subject).Groups[1].Value;
        }

        public static string FindFileVersion(string path)
        {
            // FileVersion is null when the file carries no version resource.
            return FileVersionInfo.GetVersionInfo(path).FileVersion; 
        }

        /// <summary>
        /// Reads the whole file into memory and returns the hash as 32 uppercase hex characters,
        /// two per byte through X2, e.g. byte 0x0a becomes 0A.
        /// </summary>
        public static string CalcFileMd5(string path)
        {
            using (var md5 = MD5.Create())
            {
                byte[] fileContent = File.ReadAllBytes(path);
                byte[] hash = md5.ComputeHash(fileContent);

                var sb = new System.Text.StringBuilder();

                for (int i = 0; i < hash.Length; i++)
                {
                    sb.Append(hash[i].ToString("X2"));
                }

                return sb.ToString();
            }
        }

    }

    /// <summary>
    /// Holds the parts getUserDetails splits out; domain is null when the account name has no
    /// backslash.
    /// </summary>
    public class UserDetails {
        public string username;
        public string domain;
        public string fullUsername;

        public UserDetails(string username, string domain, string fullUsername) {
            this.username = username;
            this.domain = domain;
            this.fullUsername = fullUsername;
        }
    }
}
