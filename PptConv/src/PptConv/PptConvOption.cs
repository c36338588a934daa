/*
 * Parses the command line into two positional filenames and then optional -h and -t switches,
 * whose values may be attached to the switch or given as the next argument. Program calls Parse
 * once and then reads the public fields. The defaults of 720 pixels and 10 seconds stay when a
 * switch is absent.
 */
using System;

namespace PptConv
{
    class PptConvOption
    {
        public string SourceFilename;
        public string OutputFilename;
        /// <summary>
        /// Vertical resolution in pixels, handed to CreateVideo.
        /// </summary>
        public int PixelHight;
        /// <summary>
        /// Seconds each slide is shown when it has no timing of its own.
        /// </summary>
        public int DefaultSilideChangeTime;

        public PptConvOption()
        {
            SourceFilename = null;
            OutputFilename = null;
            PixelHight = 720;
            DefaultSilideChangeTime = 10; /* 10 second */
        }


        public bool Parse(string[] args)
        {
            /* first parameter must be input filename */
            if(args.Length < 2)
            {
                return false;
            }
            SourceFilename = args[0];

            /* second parameter must be output filename */
            OutputFilename = args[1];

            /* parse -h option */
            return ParseOptions(args);
        }


        /// <summary>
        /// Returns the value of the option at optnum. For "-h480" it returns "480". For "-h"
        /// followed by "480" it advances optnum past the value, so the caller's loop skips it. It
        /// returns null when no argument follows.
        /// </summary>
        protected string ForwardOptionGetString(string[] args, ref int optnum)
        {
            /* return string directly connected after th option */
            if(args[optnum].Length > 2)
            {
                return args[optnum].Substring(2).Trim();
            }
            if(args.Length <= (optnum +1) )
            {
                return null;
            }
            optnum++;
            return args[optnum];
        }


        private bool ParseOptions(string[] args)
        {
            int Opcnt;
            int i;

            Opcnt = args.Length;
            if(Opcnt <= 2)
            {
                return true;
            }

            /* start from 3rd parameter */
            for(i = 2; i<Opcnt; i++)
            {
                string opt = args[i];
                if(opt.Length < 2 || opt[0] != '-')
                {
                    return false;
                }
                switch(opt[1])
                {
                    case 'h':
                        // A null or non-numeric value makes TryParse fail, which rejects the whole
                        // command line.
                        if(Int32.TryParse(ForwardOptionGetString(args, ref i), out PixelHight) == false)
                        {
                            return false;
                        }
                        break;
                    case 't':
                        if(Int32.TryParse(ForwardOptionGetString(args, ref i), out DefaultSilideChangeTime) == false)
                        {
                            return false;
                        }
                        break;
                    default:
                        return false;
                }
            }
            return true;
        }
    }
}
