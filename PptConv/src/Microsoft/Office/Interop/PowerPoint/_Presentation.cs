/*
 * Declares the presentation members the converter needs: closing, starting a video export and
 * reading its progress. CreateVideo only starts the export, so Program reads CreateVideoStatus
 * until it leaves Queued or InProgress.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Expando;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    [Guid("9149349D-5A91-11CF-8700-00AA0060263B"), TypeIdentifier, ComImport]
    public interface _Presentation
    {
        [DispId(2039), MethodImpl(MethodImplOptions.InternalCall)]
        void Close();

        [DispId(2122)]
        PpMediaTaskStatus CreateVideoStatus
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(2122)]
            get;
        }

        /// <summary>
        /// Program passes slide duration and resolution from its options but fixes 30 frames per
        /// second and quality 85, matching these defaults.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2123)]
        void CreateVideo([In, MarshalAs(UnmanagedType.BStr)] string FileName, [In] bool UseTimingsAndNarrations = true, [In] int DefaultSlideDuration = 5, [In] int VertResolution = 720, [In] int FramesPerSecond = 30, [In] int Quality = 85);
    }
}
