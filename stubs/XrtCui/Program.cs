/*
 * Stand-in for the maker's encoder XrtCui.exe, which is not here. It is a plain stand-in: it reads
 * the source for real and writes the .x5c container that the program's own readers
 * (GUI/x5cHeader.cs, GUI/x5cThumbnail.cs, Converter/x5cFileController.cs) read back, but it does
 * not transcode: no video or audio codec and no renderer is rebuilt here.
 *  - A picture is fitted to the asked size (-s<W>:<H>,F|A), turned (-rL/-rR) and kept as one PNG
 *    frame (a picture without -s keeps its size).
 *  - A scroll (-l<W>:<H>,L,<pixels per frame>,<fps>) is drawn as one PNG frame per second of the
 *    picture's run from the right edge to the left, on the --telop-envelope-color (default black).
 *  - Video and audio bytes are carried unchanged, spread over the seconds that the container's
 *    own header gives (MP4/MOV/M4A, AVI, WAV; one second otherwise).
 * Progress goes to standard output, one line per block: "Progress: 45.7% DstTime=00:00:12".
 * "<file> -c" checks a file: exit 0 for a picture that System.Drawing opens or a file whose leading
 * bytes are a media container the program takes. "-v" prints the version.
 * The exit code is the encoder's result code that ConvertContentsFileManager maps to a state; on
 * Linux a process keeps only the low byte of it, so under Mono every failure reads as Failed.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;

namespace XrtCui
{
    class Program
    {
        // Result codes, with the state ConvertContentsFileManager.ConvertEncodeStateFromSdkResult gives.
        const uint Done = 0;
        const uint NotSupported = 0xA0000103;   // NotSupport
        const uint FileNotFound = 0x80070002;   // AccessError
        const uint PathNotFound = 0x80070003;   // AccessError
        const uint AccessDenied = 0x80070005;   // AccessError
        const uint BadArguments = 0x80070057;   // Failed
        const uint Failure = 0x80004005;        // Failed

        const string Usage =
            "usage: XrtCui <source> <output.x5c> [-t<threads>] [--flush-message] [-o<type>] [-q<quality>] [-rL|-rR]\n" +
            "              [-s<W>:<H>[,F|A]] [-l<W>:<H>,L,<pixels per frame>,<fps> [--telop-envelope-color <RRGGBB>]]\n" +
            "       XrtCui <file> -c\n" +
            "       XrtCui -v";

        static int Main(string[] args)
        {
            uint result;
            try
            {
                result = Run(args);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                if (e is FileNotFoundException)
                    result = FileNotFound;
                else if (e is DirectoryNotFoundException)
                    result = PathNotFound;
                else if (e is UnauthorizedAccessException)
                    result = AccessDenied;
                else if (e is IOException && (uint)e.HResult >> 16 == 0x8007)
                    result = (uint)e.HResult;   // a Windows error such as 0x80070070, disk full
                else
                    result = Failure;
            }
            return unchecked((int)result);
        }

        static uint Run(string[] args)
        {
            Options o = Options.Parse(args);
            if (o == null)
            {
                Console.Error.WriteLine(Usage);
                return BadArguments;
            }
            if (o.Version)
            {
                Console.WriteLine("XrtCui 1.0.0 (stand-in: writes the .x5c container, no codec)");
                return Done;
            }
            if (!File.Exists(o.Source))
                return FileNotFound;

            long durationMs;
            bool media = ReadMediaHeader(o.Source, out durationMs);
            Bitmap picture = media ? null : OpenPicture(o.Source);
            if ((!media && picture == null) || (media && o.ScrollFps > 0))
                return NotSupported;

            if (o.Check)
            {
                if (picture != null)
                    picture.Dispose();
                return Done;
            }

            if (picture == null)
            {
                WriteMedia(o, durationMs);
                return Done;
            }
            using (picture)
            {
                if (o.ScrollFps > 0)
                    WriteScroll(picture, o);
                else
                    WritePicture(picture, o);
            }
            return Done;
        }

        static void WritePicture(Bitmap picture, Options o)
        {
            int w = o.Width > 0 ? o.Width : picture.Width;
            int h = o.Height > 0 ? o.Height : picture.Height;
            Rectangle place = new Rectangle(0, 0, w, h);
            if (o.KeepAspect)
            {
                double scale = Math.Min((double)w / picture.Width, (double)h / picture.Height);
                int pw = (int)Math.Round(picture.Width * scale), ph = (int)Math.Round(picture.Height * scale);
                place = new Rectangle((w - pw) / 2, (h - ph) / 2, pw, ph);
            }

            using (X5cWriter x5c = new X5cWriter(o.Output, 1))
            {
                using (Bitmap frame = Draw(picture, w, h, place, o.Envelope))
                    x5c.Frame(frame, o.Turn);
                Progress(1, 1000);
                x5c.Finish(Path.GetFileName(o.Source), 1000, 30);
            }
        }

        static void WriteScroll(Bitmap picture, Options o)
        {
            int w = o.Width, h = o.Height;
            int stripWidth = Math.Max(1, (int)Math.Round((double)picture.Width * h / picture.Height));
            // The strip enters at the right edge and moves left by ScrollPixels a frame until it
            // has left at the left edge.
            long frames = (stripWidth + w + o.ScrollPixels - 1) / o.ScrollPixels;
            int seconds = (int)((frames + o.ScrollFps - 1) / o.ScrollFps);

            using (X5cWriter x5c = new X5cWriter(o.Output, seconds))
            {
                for (int s = 0; s < seconds; s++)
                {
                    int x = (int)(w - (long)s * o.ScrollFps * o.ScrollPixels);
                    x5c.StartSecond(s);
                    using (Bitmap frame = Draw(picture, w, h, new Rectangle(x, 0, stripWidth, h), o.Envelope))
                        x5c.Frame(frame, o.Turn);
                    Progress((s + 1.0) / seconds, (s + 1) * 1000L);
                }
                x5c.Finish(Path.GetFileName(o.Source), (uint)(frames * 1000 / o.ScrollFps), o.ScrollFps);
            }
        }

        static void WriteMedia(Options o, long durationMs)
        {
            // An audio conversion asks for no picture size; its bytes go in audio blocks.
            bool audio = o.Width == 0;
            int seconds = (int)Math.Max(1, (durationMs + 999) / 1000);
            int lead = audio ? 0 : X5cWriter.FrameLead;

            using (FileStream source = File.OpenRead(o.Source))
            using (X5cWriter x5c = new X5cWriter(o.Output, seconds))
            {
                byte[] buffer = new byte[lead + (1 << 20)];
                long length = source.Length;
                for (int s = 0; s < seconds; s++)
                {
                    x5c.StartSecond(s);
                    long end = length * (s + 1) / seconds;
                    while (source.Position < end)
                    {
                        int count = source.Read(buffer, lead, (int)Math.Min(buffer.Length - lead, end - source.Position));
                        x5c.Block(audio ? X5cWriter.Audio : X5cWriter.Video, buffer, lead + count);
                        Progress((double)source.Position / length, durationMs * source.Position / length);
                    }
                }
                x5c.Finish(Path.GetFileName(o.Source), (uint)durationMs, 30);
            }
        }

        static Bitmap Draw(Bitmap picture, int w, int h, Rectangle place, Color background)
        {
            Bitmap frame = new Bitmap(w, h);
            using (Graphics g = Graphics.FromImage(frame))
            {
                g.Clear(background);
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(picture, place);
            }
            return frame;
        }

        static void Progress(double done, long dstMs)
        {
            // The program reads the percent as digits, a dot and digits before "%".
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
                "Progress: {0:0.0}% DstTime={1:hh\\:mm\\:ss}", done * 100, TimeSpan.FromMilliseconds(dstMs)));
        }

        static Bitmap OpenPicture(string path)
        {
            try
            {
                using (Image image = Image.FromFile(path))
                    return new Bitmap(image);
            }
            catch (Exception e) when (!(e is IOException || e is UnauthorizedAccessException))
            {
                // Not a picture that GDI+ reads.
                return null;
            }
        }

        /// <summary>
        /// True for a file whose leading bytes are a media container that the program takes:
        /// MP4/MOV/M4A, AVI, WAV, WMV/WMA, MP3, AAC. durationMs is what the container's header
        /// says, 0 where it is not read.
        /// </summary>
        static bool ReadMediaHeader(string path, out long durationMs)
        {
            durationMs = 0;
            using (FileStream s = File.OpenRead(path))
            {
                byte[] h = new byte[52];
                s.Read(h, 0, h.Length);
                string box = Ascii(h, 4), riff = Ascii(h, 0), form = Ascii(h, 8);

                if (box == "ftyp" || box == "moov" || box == "mdat" || box == "wide" || box == "free")
                {
                    durationMs = Mp4Duration(s, 0, s.Length);
                    return true;
                }
                if (riff == "RIFF" && form == "AVI ")
                {
                    // hdrl's first chunk avih: microseconds per frame and the frame count.
                    if (Ascii(h, 24) == "avih")
                        durationMs = (long)LE32(h, 32) * LE32(h, 48) / 1000;
                    return true;
                }
                if (riff == "RIFF" && form == "WAVE")
                {
                    durationMs = WavDuration(s);
                    return true;
                }
                return h[0] == 0x30 && h[1] == 0x26 && h[2] == 0xB2 && h[3] == 0x75   // ASF (WMV, WMA)
                    || Ascii(h, 0).StartsWith("ID3")                                  // MP3 with a tag
                    || h[0] == 0xFF && (h[1] & 0xE0) == 0xE0;                         // MP3 or AAC frame
            }
        }

        /// <summary>Reads the movie header (moov/mvhd) among the boxes between from and to.</summary>
        static long Mp4Duration(Stream s, long from, long to)
        {
            byte[] b = new byte[32];
            for (long pos = from; pos + 8 <= to; )
            {
                s.Position = pos;
                s.Read(b, 0, 16);
                long size = BE32(b, 0);
                int head = 8;
                if (size == 1)
                {
                    size = BE32(b, 8) << 32 | BE32(b, 12);
                    head = 16;
                }
                else if (size == 0)
                {
                    size = to - pos;
                }
                string type = Ascii(b, 4);
                if (type == "moov")
                    return Mp4Duration(s, pos + head, pos + size);
                if (type == "mvhd")
                {
                    s.Position = pos + head;
                    s.Read(b, 0, 32);
                    // Version 0 holds 32-bit times, version 1 64-bit ones.
                    long timescale = b[0] == 1 ? BE32(b, 20) : BE32(b, 12);
                    long duration = b[0] == 1 ? BE32(b, 24) << 32 | BE32(b, 28) : BE32(b, 16);
                    return timescale > 0 ? duration * 1000 / timescale : 0;
                }
                if (size < head)
                    break;
                pos += size;
            }
            return 0;
        }

        static long WavDuration(Stream s)
        {
            byte[] c = new byte[16];
            long byteRate = 0;
            s.Position = 12;
            while (s.Read(c, 0, 8) == 8)
            {
                long size = LE32(c, 4);
                string id = Ascii(c, 0);
                if (id == "data")
                    return byteRate > 0 ? size * 1000 / byteRate : 0;
                if (id == "fmt " && size >= 16)
                {
                    s.Read(c, 0, 16);
                    byteRate = LE32(c, 8);
                    size -= 16;
                }
                s.Position += size + (size & 1);
            }
            return 0;
        }

        static string Ascii(byte[] b, int at)
        {
            return Encoding.ASCII.GetString(b, at, 4);
        }

        static long BE32(byte[] b, int at)
        {
            return (long)b[at] << 24 | (long)b[at + 1] << 16 | (long)b[at + 2] << 8 | b[at + 3];
        }

        static long LE32(byte[] b, int at)
        {
            return (long)b[at + 3] << 24 | (long)b[at + 2] << 16 | (long)b[at + 1] << 8 | b[at];
        }
    }

    class Options
    {
        public string Source, Output;
        public bool Check, Version, KeepAspect;
        public int Width, Height, ScrollPixels, ScrollFps;
        public RotateFlipType Turn = RotateFlipType.RotateNoneFlipNone;
        public Color Envelope = Color.Black;

        /// <summary>Null when an argument is not understood or the source or output is missing.</summary>
        public static Options Parse(string[] args)
        {
            Options o = new Options();
            for (int i = 0; i < args.Length; i++)
            {
                string a = args[i];
                string v = a.Length > 2 ? a.Substring(2) : "";
                string[] p = v.Split(',');
                int n;
                if (a == "-v")
                    o.Version = true;
                else if (a == "-c")
                    o.Check = true;
                else if (a == "--flush-message")
                    continue;   // every line is flushed anyway
                else if (a == "--telop-envelope-color" && i + 1 < args.Length
                    && int.TryParse(args[i + 1], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out n))
                {
                    o.Envelope = Color.FromArgb(255, Color.FromArgb(n));
                    i++;
                }
                else if ((a.StartsWith("-t") || a.StartsWith("-o") || a.StartsWith("-q")) && int.TryParse(v, out n))
                    continue;   // threads, message type, quality: there is no codec to tune
                else if (a == "-rL")
                    o.Turn = RotateFlipType.Rotate270FlipNone;
                else if (a == "-rR")
                    o.Turn = RotateFlipType.Rotate90FlipNone;
                else if (a.StartsWith("-s") && p.Length <= 2 && o.SetSize(p[0]) && (p.Length == 1 || p[1] == "F" || p[1] == "A"))
                    o.KeepAspect = p.Length == 2 && p[1] == "A";
                else if (a.StartsWith("-l") && p.Length == 4 && o.SetSize(p[0]) && p[1] == "L"
                    && int.TryParse(p[2], out o.ScrollPixels) && int.TryParse(p[3], out o.ScrollFps)
                    && o.ScrollPixels > 0 && o.ScrollFps > 0)
                    continue;
                else if (!a.StartsWith("-") && o.Source == null)
                    o.Source = a;
                else if (!a.StartsWith("-") && o.Output == null)
                    o.Output = a;
                else
                    return null;
            }
            return o.Version || o.Source != null && (o.Check || o.Output != null) ? o : null;
        }

        /// <summary>Takes "W:H" or "WxH".</summary>
        bool SetSize(string size)
        {
            string[] wh = size.Split(':', 'x');
            return wh.Length == 2 && int.TryParse(wh[0], out Width) && int.TryParse(wh[1], out Height)
                && Width > 0 && Height > 0;
        }
    }

    /// <summary>
    /// Writes the .x5c container as the program's readers walk it: a header of at least 512 bytes
    /// with big-endian fields (GUI/x5cHeader.cs) and, from offset 256, one 8-byte index entry per
    /// second (its time in ms, then the offset of its first block); then content blocks, each an
    /// 8-byte block header (content type at byte 1, body length at bytes 4 to 7) and its body, ending
    /// with an end-of-file block. The offsets are 32 bits, so output that would pass 4 GiB goes on in
    /// parts NAME-001.x5c, NAME-002.x5c and so on (Converter/x5cFileController.cs gathers them).
    /// Output of a run that does not finish is deleted.
    /// </summary>
    class X5cWriter : IDisposable
    {
        // Content types as GUI/ContentTypeId.cs numbers them.
        public const byte Video = 123, Audio = 124, WdpHeader = 129, EndOfFile = 254;
        // A video block starts with 128 bytes that GUI/x5cThumbnail.cs skips before the picture data.
        public const int FrameLead = 128;
        const ulong Identifier = 0x53494C4558415643;   // the signature GUI/x5cHeader.cs checks
        const long PartLimit = uint.MaxValue;

        readonly string _path;
        readonly byte[] _header;
        readonly FileStream _main;
        FileStream _file;
        int _parts, _second = -1;
        long _partsLength;
        ulong _contentMap;
        bool _finished;

        public X5cWriter(string path, int seconds)
        {
            _path = path;
            for (int i = 1; File.Exists(PartName(i)); i++)
                File.Delete(PartName(i));   // parts of an earlier, longer output
            _header = new byte[Math.Max(512, (256 + 8 * seconds + 511) / 512 * 512)];
            Put(_header, 32, (ulong)seconds, 4);   // number of index entries
            _main = _file = new FileStream(path, FileMode.Create, FileAccess.Write);
            _main.Write(_header, 0, _header.Length);
            StartSecond(0);
        }

        string PartName(int i)
        {
            return Path.Combine(Path.GetDirectoryName(Path.GetFullPath(_path)),
                Path.GetFileNameWithoutExtension(_path) + "-" + i.ToString("000") + Path.GetExtension(_path));
        }

        /// <summary>Second n starts with the next block.</summary>
        public void StartSecond(int n)
        {
            if (_second >= 0 && _second != n)
                Mark();   // a second with no block of its own starts where the next one does
            _second = n;
        }

        void Mark()
        {
            Put(_header, 256 + 8 * _second, (ulong)_second * 1000, 4);
            Put(_header, 260 + 8 * _second, (ulong)_file.Position, 4);
            _second = -1;
        }

        public void Block(byte type, byte[] body, int count)
        {
            if (type == Video && (_contentMap & 1) == 0)
            {
                // There is no WDP codec here, so the picture header block that readers look for
                // before the video blocks is empty.
                _contentMap |= 1;
                Block(WdpHeader, body, 0);
            }
            if (type == Audio)
                _contentMap |= 2;

            if (_file.Position + 8 + count > PartLimit)
            {
                if (_file != _main)
                {
                    _partsLength += _file.Length;
                    _file.Dispose();
                }
                _file = new FileStream(PartName(++_parts), FileMode.Create, FileAccess.Write);
            }
            if (_second >= 0)
                Mark();
            byte[] head = new byte[8];
            head[1] = type;
            Put(head, 4, (ulong)count, 4);
            _file.Write(head, 0, 8);
            _file.Write(body, 0, count);
        }

        /// <summary>One picture frame: a video block holding the frame as PNG.</summary>
        public void Frame(Bitmap frame, RotateFlipType turn)
        {
            frame.RotateFlip(turn);
            using (MemoryStream data = new MemoryStream())
            {
                data.Write(new byte[FrameLead], 0, FrameLead);
                frame.Save(data, ImageFormat.Png);
                Block(Video, data.GetBuffer(), (int)data.Length);
            }
        }

        public void Finish(string title, uint durationMs, int fps)
        {
            Block(EndOfFile, _header, 0);
            Put(_header, 0, Identifier, 8);
            Put(_header, 8, 1, 4);                          // file version
            Put(_header, 12, (ulong)_header.Length, 4);     // header length
            Put(_header, 16, 1000, 4);                      // time base: milliseconds
            Put(_header, 20, (ulong)(1000 / fps), 4);       // frame interval
            _header[24] = (byte)fps;                        // frames per second, whole part
            Put(_header, 28, durationMs, 4);                // content length (ms)
            Put(_header, 36, 1000, 4);                      // index interval (ms)
            Put(_header, 40, _contentMap, 8);               // 1 video, 2 audio
            while (Encoding.UTF8.GetByteCount(title) > 128)
                title = title.Substring(0, title.Length - 1);
            Encoding.UTF8.GetBytes(title, 0, title.Length, _header, 48);
            Encoding.ASCII.GetBytes("XrtCui stand-in 1.0.0", 0, 21, _header, 176);
            Put(_header, 208, (ulong)_parts, 4);            // number of extension files
            long total = _main.Length + _partsLength + (_file != _main ? _file.Length : 0);
            Put(_header, 216, (ulong)total, 8);             // total length of all parts
            Put(_header, 224, (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 8);
            _main.Position = 0;
            _main.Write(_header, 0, _header.Length);
            _finished = true;
        }

        public void Dispose()
        {
            if (_file != _main)
                _file.Dispose();
            _main.Dispose();
            if (_finished)
                return;
            File.Delete(_path);
            for (int i = 1; i <= _parts; i++)
                File.Delete(PartName(i));
        }

        static void Put(byte[] b, int at, ulong value, int size)
        {
            for (int i = size - 1; i >= 0; i--, value >>= 8)
                b[at + i] = (byte)value;
        }
    }
}
