using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>
    /// Local type-equivalent copy of the collection base interface of Presentations; this tool
    /// uses none of its members.
    /// </summary>
    [Guid("91493450-5A91-11CF-8700-00AA0060263B"), TypeIdentifier, ComImport]
    public interface Collection : IEnumerable
    {
    }
}
