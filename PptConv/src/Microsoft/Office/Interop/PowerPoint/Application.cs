using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>
    /// Local type-equivalent copy of the PowerPoint Application interface, with only the two
    /// members this tool uses.
    /// </summary>
    [Guid("91493442-5A91-11CF-8700-00AA0060263B"), TypeIdentifier, ComImport]
    public interface Application
    {
        [DispId(2001)]
        Presentations Presentations
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(2001)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(2016)]
        string Version
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(2016)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }
}
