using System;
using System.Runtime.InteropServices;

namespace COMInterop
{
    /// <summary>
    /// COM's IClassFactory, through which the COM runtime creates the objects of a registered class.
    /// </summary>
    [ComImport]
    [Guid("00000001-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IClassFactory
    {
        void CreateInstance(IntPtr unkOuter, ref Guid riid, out IntPtr ppvObject);

        void LockServer(bool lockParameter);
    }

    /// <summary>
    /// COM's ICreateTypeLib; only SaveAllChanges is called, the slots before it keep the vtable order.
    /// </summary>
    [ComImport]
    [Guid("00020406-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface ICreateITypeLib
    {
        IntPtr CreateTypeInfo([MarshalAs(UnmanagedType.LPWStr)] string name, int kind);

        void SetName([MarshalAs(UnmanagedType.LPWStr)] string name);

        void SetVersion(short majorVersion, short minorVersion);

        void SetGuid(ref Guid guid);

        void SetDocString([MarshalAs(UnmanagedType.LPWStr)] string doc);

        void SetHelpFileName([MarshalAs(UnmanagedType.LPWStr)] string helpFileName);

        void SetHelpContext(int helpContext);

        void SetLcid(int lcid);

        void SetLibFlags(uint libFlags);

        void SaveAllChanges();
    }
}
