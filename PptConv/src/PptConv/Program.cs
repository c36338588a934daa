/*
 * Converts a presentation to a video by driving an installed PowerPoint over COM. Main parses the
 * arguments, then ConvertMain starts PowerPoint, opens the source read-only without a window,
 * requests the export and polls its status until it finishes. The exit code reports the outcome: 0
 * for success, 1 for an open failure or an export that did not finish as Done, 2 when PowerPoint
 * cannot be started, 10 for bad arguments, and 255 for an exception during conversion.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Core;

namespace PptConv
{
    class Program
    {
        static int Main(string[] args)
        {
            Console.WriteLine("PptConv Ver.1.0.0 Copyright(C)2015 by Example Works, Inc.");
            Console.WriteLine("This module is part of Media Transporter SDK");

            // Parse fails on too few arguments, an unknown or malformed switch, or a non-numeric
            // switch value, and Main then returns 10.
            PptConvOption option = new PptConvOption();

            /* parse argument */
            if(option.Parse(args) == false)
            {
                /* return code 10 for help */
                return 10;
            }

            /* convert process */
            return ConvertMain(option);
        }


        static int ConvertMain(PptConvOption option)
        {
            // Declared outside the try blocks so the second block can use the instance the first
            // block created.
            Microsoft.Office.Interop.PowerPoint.Application pptApp;
            Presentation pptPres;

            pptApp = null;
            pptPres = null;

            /* connect to PowerPoint */
            try
            {
                Type pptType;
                Guid pptLocalGuid;

                /* Powerpoint CLSID = 91493441-5a91-11cf-8700-00aa0060263b */
                pptLocalGuid = new Guid(0x91493441, 0x5a91, 0x11cf, 0x87, 0x00, 0x00, 0xaa, 0x00, 0x60, 0x26, 0x3b);
                // If the class cannot be resolved or activated, the exception is caught below and
                // the run ends with exit code 2.
                pptType = Type.GetTypeFromCLSID(pptLocalGuid);
                pptApp = (Microsoft.Office.Interop.PowerPoint.Application)Activator.CreateInstance(pptType);
                Console.WriteLine("PowerPoint API initialized. Version ID: {0}", pptApp.Version);
            }
            catch (Exception ex)
            {
                Console.WriteLine("PowerPoint 2010 (or later) is not installed on your computer.");
                Console.WriteLine("{0}", ex.Message);
                /* must install PowerPoint 2010 or later */
                return 2;
            }

            /* try create PPT COM Interface */
            try
            {
                /* open the source PPT file */
                pptPres = pptApp.Presentations.Open(option.SourceFilename, MsoTriState.msoTrue, MsoTriState.msoFalse, MsoTriState.msoFalse);
                // The source is opened read-only and without a window, and a null result is
                // reported as exit code 1.
                if(pptPres == null)
                {
                    Console.WriteLine("Could not open source file: {0}", option.SourceFilename);
                    return 1;
                }
                Console.WriteLine("Source file {0} opened.", option.SourceFilename);

                /* Parameters: 
                 *  FileName , useTimeingsAndNarration, DefaultSlideDuration, VertResolution, FramesPerSecond, Quality */
                Console.WriteLine("Requesting to create WMV file to {0}...", option.OutputFilename);
                ((_Presentation)pptPres).CreateVideo(option.OutputFilename, true, option.DefaultSilideChangeTime, option.PixelHight, 30, 85);


                Console.WriteLine("PowerPoint is creating video file. Please wait..");
                // Polls once a second; Queued and InProgress keep waiting, while Done or Failed
                // ends the loop.
                do
                {
                    System.Threading.Thread.Sleep(1000);
                } while (pptPres.CreateVideoStatus == PpMediaTaskStatus.ppMediaTaskStatusInProgress
                      || pptPres.CreateVideoStatus == PpMediaTaskStatus.ppMediaTaskStatusQueued);

                /* close source PPT file */
                PpMediaTaskStatus result = pptPres.CreateVideoStatus;
                // The final status is captured before Close ends the presentation.
                pptPres.Close();
                Console.WriteLine("Convert done with status={0}", result.ToString());

                /* PpMediaTaskStatus.ppMediaTaskStatusDone means success */
                if (result == PpMediaTaskStatus.ppMediaTaskStatusDone)
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from Open, CreateVideo or the status reads end the run with exit code
                // 255.
                Console.WriteLine(ex.Message);
                return 255;
            }
            // Reached when the export ended in any status other than Done, such as Failed.
            return 1;
        }
    }
}
