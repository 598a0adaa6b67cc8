using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Principal;

/// <summary>
/// Opens the local LSA policy for reading which accounts hold a user right; Dispose closes it.
/// </summary>
internal sealed class LsaWrapper : IDisposable
{
    const int POLICY_VIEW_LOCAL_INFORMATION = 0x00000001;
    const int POLICY_LOOKUP_NAMES = 0x00000800;
    const uint STATUS_NO_MORE_ENTRIES = 0x8000001A;

    [DllImport("advapi32.dll")]
    static extern uint LsaOpenPolicy(IntPtr SystemName, ref LSA_OBJECT_ATTRIBUTES ObjectAttributes, int DesiredAccess, out IntPtr PolicyHandle);

    [DllImport("advapi32.dll")]
    static extern uint LsaEnumerateAccountsWithUserRight(IntPtr PolicyHandle, LSA_UNICODE_STRING[] UserRight, out IntPtr Buffer, out int CountReturned);

    [DllImport("advapi32.dll")]
    static extern uint LsaFreeMemory(IntPtr Buffer);

    [DllImport("advapi32.dll")]
    static extern uint LsaClose(IntPtr PolicyHandle);

    [DllImport("advapi32.dll")]
    static extern int LsaNtStatusToWinError(uint Status);

    IntPtr policyHandle;

    public LsaWrapper()
    {
        var attributes = new LSA_OBJECT_ATTRIBUTES { Length = Marshal.SizeOf(typeof(LSA_OBJECT_ATTRIBUTES)) };
        // A null system name opens the policy of the local machine.
        ThrowOnFailure(LsaOpenPolicy(IntPtr.Zero, ref attributes, POLICY_VIEW_LOCAL_INFORMATION | POLICY_LOOKUP_NAMES, out policyHandle));
    }

    /// <summary>
    /// Returns the accounts holding the right as DOMAIN\name; a SID that no longer maps to an
    /// account is returned as the SID string.
    /// </summary>
    public List<string> ReadPrivilege(string privilege)
    {
        var userRight = new LSA_UNICODE_STRING
        {
            Buffer = privilege,
            Length = (ushort)(privilege.Length * 2),
            MaximumLength = (ushort)((privilege.Length + 1) * 2)
        };
        var accounts = new List<string>();
        uint status = LsaEnumerateAccountsWithUserRight(policyHandle, new[] { userRight }, out IntPtr buffer, out int count);
        // No account holding the right is reported as this status rather than as an empty list.
        if (status == STATUS_NO_MORE_ENTRIES)
        {
            return accounts;
        }
        ThrowOnFailure(status);

        try
        {
            int entrySize = Marshal.SizeOf(typeof(LSA_ENUMERATION_INFORMATION));
            for (int i = 0; i < count; i++)
            {
                var entry = (LSA_ENUMERATION_INFORMATION)Marshal.PtrToStructure(buffer + i * entrySize, typeof(LSA_ENUMERATION_INFORMATION));
                var sid = new SecurityIdentifier(entry.PSid);
                try
                {
                    accounts.Add(sid.Translate(typeof(NTAccount)).Value);
                }
                catch (IdentityNotMappedException)
                {
                    accounts.Add(sid.Value);
                }
            }
        }
        finally
        {
            LsaFreeMemory(buffer);
        }
        return accounts;
    }

    public void Dispose()
    {
        if (policyHandle != IntPtr.Zero)
        {
            LsaClose(policyHandle);
            policyHandle = IntPtr.Zero;
        }
    }

    static void ThrowOnFailure(uint status)
    {
        if (status != 0)
        {
            throw new Win32Exception(LsaNtStatusToWinError(status));
        }
    }
}
