/*
 * Lists the video-export states that PowerPoint reports, numbered 0 to 4 in declared order.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Expando;

namespace Microsoft.Office.Interop.PowerPoint
{
    [Guid("B44003E4-31C5-46DA-9FBA-985A62352AFD"), TypeIdentifier("91493440-5a91-11cf-8700-00aa0060263b", "Microsoft.Office.Interop.PowerPoint.PpMediaTaskStatus")]
    public enum PpMediaTaskStatus
    {
        ppMediaTaskStatusNone,
        ppMediaTaskStatusInProgress,
        ppMediaTaskStatusQueued,
        /// <summary>
        /// Program treats only Done as success, and Queued or InProgress keep its polling loop
        /// waiting.
        /// </summary>
        ppMediaTaskStatusDone,
        ppMediaTaskStatusFailed
    }
}
