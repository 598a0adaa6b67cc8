/*
 * Managed mirrors of Windows LSA structures for platform invoke: a SID-pointer enumeration entry,
 * object attributes, and a counted Unicode string.
 */
using System;
using System.Runtime.InteropServices;

internal struct LSA_ENUMERATION_INFORMATION
{
    internal IntPtr PSid;
}

internal struct LSA_OBJECT_ATTRIBUTES
{
    internal int Length;
    internal IntPtr RootDirectory;
    internal IntPtr ObjectName;
    internal int Attributes;
    internal IntPtr SecurityDescriptor;
    internal IntPtr SecurityQualityOfService;
}

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal struct LSA_UNICODE_STRING
{
    /// <summary>
    /// Counts are bytes, not characters, as Windows expects.
    /// </summary>
    internal ushort Length;
    internal ushort MaximumLength;
    [MarshalAs(UnmanagedType.LPWStr)]
    internal string Buffer;
}
