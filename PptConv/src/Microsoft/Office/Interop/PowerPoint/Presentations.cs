/*
 * Declares the COM collection through which the converter opens its source presentation. Program
 * passes all three tri-state flags explicitly, overriding the ReadOnly and WithWindow defaults.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Expando;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    [Guid("91493462-5A91-11CF-8700-00AA0060263B"), TypeIdentifier, DefaultMember("Item"), ComImport]
    public interface Presentations : Collection
    {
        /// <summary>
        /// DispId 2005 binds this call to PowerPoint's dispatch member, and Program closes the
        /// returned presentation after export.
        /// </summary>
        [DispId(2005), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Presentation Open([In, MarshalAs(UnmanagedType.BStr)] string FileName, [In] MsoTriState ReadOnly = MsoTriState.msoFalse, [In] MsoTriState Untitled = MsoTriState.msoFalse, [In] MsoTriState WithWindow = MsoTriState.msoTrue);
    }
}
