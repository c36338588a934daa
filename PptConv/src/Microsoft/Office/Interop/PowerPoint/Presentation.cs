using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>
    /// Local type-equivalent copy of the Presentation interface; its members come from
    /// _Presentation.
    /// </summary>
    [Guid("9149349D-5A91-11CF-8700-00AA0060263B"), TypeIdentifier, ComImport]
    public interface Presentation : _Presentation
    {
    }
}
