/*
 * Runs PowerShell in this process against the Active Directory of the machine's own domain, whose
 * distinguished name is built from the network domain name. Both queries throw the first error
 * record's exception when the pipeline reported any error; otherwise they return each output
 * object as a string.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Net.NetworkInformation;
using System.Security.Principal;

namespace dordaNix.Utils
{
    public class ActiveDirectoryUtils
    {
        public static readonly Dictionary<string, string> MANAGE_GROUP_POLICY_LINKS_DESCRIPTORS = new Dictionary<string, string>
        {
            { "f30e3bbe-9ff0-11d1-b603-0000f80367c1", "Manage Group Policy links" },
            { "f30e3bbf-9ff0-11d1-b603-0000f80367c1", "Manage Group Policy links" }
        };
        public static readonly Dictionary<string, string> GENERATE_RESULTANT_SET_OF_POLICY_PLANNING_DESCRIPTORS = new Dictionary<string, string>
        {
                {"b7b1b3dd-ab09-4242-9e30-9980e5d322f7", "Generate Resultant Set of Policy (Planning)"}
        };
        public static readonly Dictionary<string, string> GENERATE_RESULTANT_SET_OF_POLICY_LOGGING_DESCRIPTORS = new Dictionary<string, string>
        {
                {"b7b1b3de-ab09-4242-9e30-9980e5d322f7", "Generate Resultant Set of Policy (Logging)"}
        };

     
        public static string[] GetUserPermissionsInCurrentDomain(string username)
        {
            using (var powerShell = PowerShell.Create())
            {
                // A null name becomes empty, and single quotes are doubled so the name stays
                // inside the single-quoted literal; -like still treats * and ? in it as wildcards.
                string escapedUsername = (username ?? "").Replace("'", "''");
                // Reads the access rules of the domain root object and keeps the ObjectType of
                // each rule whose identity matches the name.
                string script = "Import-Module ActiveDirectory; (Get-Acl \"AD:" + GetDomainDCSyntax() + "\").access | Where-Object {$_.IdentityReference -like '" + escapedUsername + "'} | % { $_.ObjectType }";
                powerShell.AddScript(script);
                Collection<PSObject> PSOutput = powerShell.Invoke();
                if (powerShell.HadErrors)
                    throw powerShell.Streams.Error[0].Exception;
                return PSOutput.Select(value => value.ToString()).ToArray();
            }
        }

        public static string GetDomainDCSyntax()
        {
            IPGlobalProperties computerProperties = IPGlobalProperties.GetIPGlobalProperties();
            // Turns each label into a DC component, so corp.example.com becomes
            // DC=corp,DC=example,DC=com; an empty domain name yields DC= alone.
            var convertedNamesArr = computerProperties.DomainName.Split('.').Select(name => "DC=" + name).ToArray();
            return string.Join(",", convertedNamesArr);
        }

        /// <summary>
        /// Returns one string per OU whose ACL passes the script's AreAccessRulesProtected filter;
        /// an empty array means no OU matched. An error of the query, such as a missing directory
        /// module, is thrown.
        /// </summary>
        public static string[] GetAllDomainOUsWithDisabledInheritance()
        {
            // Lists organizational units below the domain root and keeps those whose Get-Acl
            // result on the AD drive passes the comparison of AreAccessRulesProtected with the
            // string False.
            string powershellScript = "Get-ADObject -SearchBase \"" + GetDomainDCSyntax() + "\" -Filter {ObjectClass -eq \"organizationalUnit\"} | ?{(Get-Acl -Path \"AD:$_\").psbase.AreAccessRulesProtected -eq \"False\"}";
            using (var powerShell = PowerShell.Create())
            {
                powerShell.AddScript(powershellScript);
                // Output is collected before HadErrors is checked, so objects returned alongside a
                // non-terminating error are dropped when the first error is thrown.
                var ouNames = powerShell.Invoke().Select(line => line.ToString()).ToArray();
                if (powerShell.HadErrors)
                    throw powerShell.Streams.Error[0].Exception;
                return ouNames;
            }
        }
    }
}
