/*
 * Declares a late-bound COM dispatch interface, identified by its GUID and embedded as an interop
 * type, for a Sage workspace. Through it a caller can connect, create named objects and
 * disconnect, with a UI flag as a read-write property.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SageDataObject260
{
    [TypeIdentifier]
    [Guid("7075CC64-F056-11D0-A34B-000000000000")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWorkSpace
    {
        [DispId(8)]
        bool UI { [MethodImpl(MethodImplOptions.InternalCall), DispId(8)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(8)] set; }

        /// <summary>
        /// Every argument is optional, marshalled as a BSTR and defaulting to an empty string; the
        /// outcome comes back as a bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(4)]
        bool Connect([MarshalAs(UnmanagedType.BStr)] [Optional, DefaultParameterValue("")] string Path, [MarshalAs(UnmanagedType.BStr)] [Optional, DefaultParameterValue("")] string Usr, [MarshalAs(UnmanagedType.BStr)] [Optional, DefaultParameterValue("")] string Psw, [MarshalAs(UnmanagedType.BStr)] [Optional, DefaultParameterValue("")] string Unique);

        /// <summary>
        /// Returns the object created under the given Name as an IDispatch reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(5)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object CreateObject([MarshalAs(UnmanagedType.BStr)] string Name);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(6)]
        void Disconnect();
    }
}
