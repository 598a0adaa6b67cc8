/*
 * User-facing English text, kept as compile-time constants. C# copies const values into each call
 * site when building, so any project using them must be rebuilt after a change. Values containing
 * braced numbers are composite format templates meant for string.Format or a similar call. Such a
 * call throws FormatException when it gets fewer arguments than the highest index needs. Templates
 * carry the TPL_ prefix only in part: several unprefixed names take arguments too. Plain values
 * are shown as they stand, as ResultLine does with the domain admin message.
 */
namespace dordaNix.i18n
{
    public class English
    {
        public const string FOLLOWING_PREREQ_FAILED = "The following pre-installation tests have failed";
        public const string RUN_FAILURE = "Failed to check";
        public const string ERRORS = "Errors";
        public const string WARNINGS = "Warnings";
        public const string PASSED = "Passed";
        public const string CONTINUE_ANYWAY = "Continue anyway?";
        /// <summary>
        /// Template despite the missing TPL_ prefix. {0} takes the user name, for example u1 gives
        /// "User u1 is active".
        /// </summary>
        public const string USER_IS_ACTIVE = "User {0} is active";
        public const string USER_IS_LOCKED_OUT = "User {0} is locked out";
        /// <summary>
        /// Two arguments: {0} is the user and {1} the group. The escaped quotes print around the
        /// group, as in User u1 is member of group "Domain Admins".
        /// </summary>
        public const string USER_IS_MEMBER_OF = "User {0} is member of group \"{1}\"";
        public const string USER_NOT_MEMBER_OF_GROUP = "User is not a member of the group";
        /// <summary>
        /// Needs three arguments, indexes 0 to 2. Passing only two throws FormatException.
        /// </summary>
        public const string USER_SHOULD_HAVE_PRIVILEGE = "User {0} should have the privilege {1} ({2})";
        public const string PRIVILEGE_NOT_GRANTED = "Privilege not granted";
        /// <summary>
        /// Here {0} is the privilege and {1} the user, the reverse of the order in
        /// USER_SHOULD_HAVE_PRIVILEGE.
        /// </summary>
        public const string CHECK_PRIVILEGE_GRANTED = "Privilege {0} granted to user {1}";
        public const string CHECK_RAM_MINIMAL_GB = "Check RAM minimal GiB";
        public const string CHECK_MIN_DISK_GB = "Check minimal free disk space (GiB)";
        public const string CHECK_COMPATIBLE_DOTNET_VER = "Check installation of compatible .NET version";
        /// <summary>
        /// Two arguments, for example 4.8 and 528040 give ".Net framework version 4.8 (528040)".
        /// </summary>
        public const string TPL_DOTNET_VERSION = ".Net framework version {0} ({1})";
        public const string CHECK_POWERSHELL_VERSION = "Check PowerShell version";
        /// <summary>
        /// Example: 5.1 gives "5.1 and above".
        /// </summary>
        public const string TPL_VALUE_AND_ABOVE = "{0} and above";
        public const string CHECK_POWERSHELL_SECURITY_POLICY = "Check powershell execution policy";
        public const string CHECK_REQUIRED_WINDOWS_FEATURES = "Check required Windows features";
        public const string MISSING = "Missing";
        public const string CHECK_POWERSHELL_LOCKDOWN_POLICY = "Check powershell Lockdown policy";
        /// <summary>
        /// Takes a single argument, so a list of values must be joined into one string before
        /// formatting.
        /// </summary>
        public const string TPL_FORBIDDEN_VALUES = "Forbidden values: {0}";
        /// <summary>
        /// The escaped quotes surround the module name in the output.
        /// </summary>
        public const string TPL_CHECK_POWERSHELL_MODULE = "Check PowerShell has \"{0}\" module";
        public const string TPL_MODULE_INSTALLED = "Module {0} installed";
        public const string TPL_MODULE_MISSING = "Module {0} missing";
        public const string CHECK_TELEMETRY_SUBSCRIPTION = "Check telemetry subscription";
        public const string AVAILABLE = "Available";
        public const string UNAVAILABLE = "Unavailable";
        public const string CHECK_INTERNET_CONNECTION = "Check internet connection (Make http request)";
        /// <summary>
        /// Template without the TPL_ prefix. {0} holds the record being checked.
        /// </summary>
        public const string CHECK_CNAME = "Check DNS CName Record({0})";
        public const string RECORD_SET = "Record set";
        public const string NOT_FOUND = "Not found";
        public const string CHECK_OPEN_PORTS = "Check open ports";
        public const string CHECK_PORTS_NOT_OCCUPIED = "Make sure that the ports are not occupied";
        /// <summary>
        /// One argument, so the ports must be joined into one string first.
        /// </summary>
        public const string TPL_PORTS_NOT_OPEN = "The following ports are not open: {0}";
        public const string THE_SPECIFIED_PORTS_ARE_OPEN = "The specified ports are open";
        public const string CHECK_PDC_TCP = "Check PDC availability - TCP";
        public const string CHECK_PDC_UDP = "Check PDC availability - UDP";
        public const string CHECK_DC_TCP = "Check DC in site TCP Connectivity";
        public const string CHECK_DC_UDP = "Check DC in site UDP Connectivity";
        public const string CHECK_GPO_RETRIEVAL = "Check GPO retrieval";
        public const string CHECK_USER_IN_AD = "Check user in Active Directory";
        public const string ENABLED = "Enabled";
        public const string DISABLED = "Disabled";
        public const string ASSURE_IPV6_DISABLED = "Assure IPv6 is disabled";
        public const string ALLOW_STORAGE_PWD_AND_CREDS = "Allow storage of passwords and credentials";
        public const string CHECK_SUPPORTED_OS_VERSION = "Supported OS version";
        public const string CHECK_OU_INHERITANCE = "Check all ActiveDirectory OUs allow inheritance";
        public const string CHECK_AD_DELEGATION = "Check Active Directory delegation of control to selrevo's user";
        public const string CHECK_64BIT = "Check OS is 64 bit";
        public const string CHECK_LOCAL_ADMIN = "Check local administrator";
        public const string CHECK_ACCOUNT_ACTIVE = "Check if account is active";
        /// <summary>
        /// Single quotes around {0} are literal text in the output.
        /// </summary>
        public const string TPL_CHECK_GROUP_MEMBERSHIP = "Group Membership of '{0}'";
        public const string CHECK_MIN_CPU = "Check minimal CPU cores";
        public const string NOT_RESTRICTED = "Not restricted";
        /// <summary>
        /// ResultLine's tooltip writes its own literal labels, so editing EXPECTED, ACTUAL, FIX_TIP
        /// or ERROR does not change that tooltip.
        /// </summary>
        public const string EXPECTED = "Expected";
        public const string ACTUAL = "Actual";
        public const string FIX_TIP = "Fix tip:";
        public const string ERROR = "Error";
        /// <summary>
        /// Example: 72 gives "Max 72 hours".
        /// </summary>
        public const string TPL_MAX_HOURS = "Max {0} hours";
        public const string TPL_HOURS = "{0} hours";
        public const string CHECK_SYSTEM_UPTIME = "Check system uptime";
        public const string TPL_MIN_CORES = "Min {0} cores";
        /// <summary>
        /// Example: 8 gives "Min 8 GiB".
        /// </summary>
        public const string TPL_MIN_RAM_GIB = "Min {0} GiB";
        /// <summary>
        /// ResultLine shows this when the Fix button is clicked by a user who fails the Domain
        /// Admins check.
        /// </summary>
        public const string ERROR_NOT_RUN_BY_DOMAIN_ADMIN = "Fixes are only available when this tool is run by a member of the Domain Admins group";
        /// <summary>
        /// The \n escapes split the message box text into three lines.
        /// </summary>
        public const string PRE_FIX_ALL_WARNING = "This may take a few mins. Please don't stop this tool during the process.\nWhen done, the status will be checked again\nContinue?";
        public const string TITLE_FIX_ALL = "Fix all";
        public const string MUST_DOMAIN_USER = "This app must be run using a domain user";
        public const string MUST_RUN_AS_ADMIN = "This app must be run as Administrator";
        /// <summary>
        /// {0} takes the exception detail text.
        /// </summary>
        public const string TPL_UNEXPECTED_EXCEPTION = "Unexpected exception occurred: {0}";
        public const string REALLY_EXIT = "Are you sure you want to close this tool?";
        public const string SELREVO_PREREQ_TOOL = "Selrevo prerequisite tool";
        public const string DOWNLOAD = "Download";
        public const string CANCEL = "Cancel";
        public const string READY_TO_START_DOWNLOAD = "Ready to start download";
        /// <summary>
        /// The literal percent sign follows the number, so 42 gives "Downloading 42%".
        /// </summary>
        public const string TPL_DOWNLOADING = "Downloading {0}%";
        public const string CANCELING = "Canceling...";
        public const string DOWNLOAD_COMPLETE = "Download complete";
        public const string DOWNLOAD_FAILED = "Download failed";
        public const string UNKNOWN = "Unknown";
        public const string NO_NEXT_PLEASE_RUN_CHECK = "Please run an initial check in order to continue";
        public const string NO_NEXT_HAS_ERRORS = "Please fix the errors to continue";
        public const string AAD_AUTH_FAILED = "Azure AD authentication failed, please fix the problem or clear the AAD user to continue";
        /// <summary>
        /// No space follows the colon, so the error text is joined directly to "Error:".
        /// </summary>
        public const string TPL_AAD_VALIDATION_FAILED_ERROR = "Azure AD credential validation failed. Error:{0}";
    }
}
