/*
 * Declares partial views of the Shell32 Folder and FolderItem COM interfaces, for reading a
 * folder's title, finding an item by name and reading its detail columns.
 */
namespace Shell32 {
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// TypeIdentifier with ComImport makes this interface match the Shell32 interface that has this
    /// Guid, so the Guid must stay unchanged.
    /// </summary>
    [Guid("BBCBDE60-C3FF-11CE-8350-444553540000"), TypeIdentifier]
    [DefaultMember("Title")]
    [ComImport]
    public interface Folder {
        [DispId(0x00000000)]
        string Title {
            [DispId(0x00000000), MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        /// <summary>
        /// Reserves four vtable slots for undeclared members so that ParseName sits at its real COM
        /// slot; changing the count would send every later call to the wrong method.
        /// </summary>
        void _VtblGap1_4();
        [DispId(0x60020005), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        FolderItem ParseName([In, MarshalAs(UnmanagedType.BStr)] string bName);
        /// <summary>
        /// Reserves three more slots so that GetDetailsOf lines up.
        /// </summary>
        void _VtblGap2_3();
        /// <summary>
        /// vItem is marshaled as a VARIANT, iColumn selects the detail column and the result comes
        /// back as a BSTR.
        /// </summary>
        [DispId(0x60020009), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetDetailsOf([In, MarshalAs(UnmanagedType.Struct)] object vItem, [In] int iColumn);
    }

    [Guid("FAC32C80-CBE4-11CE-8350-444553540000"), TypeIdentifier]
    [DefaultMember("Name")]
    [ComImport]
    public interface FolderItem {
        [DispId(0x00000000)]
        string Name {
            [DispId(0x00000000), MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(0x00000000), MethodImpl(MethodImplOptions.InternalCall)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }
}
