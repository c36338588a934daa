/*
 * Encoder job for scrolling pictures. The source is passed unchanged. Instead of a -s size flag,
 * the arguments carry an -l option with the size, the pixels moved per frame and the configured
 * scroll frame rate, plus a background colour for --telop-envelope-color.
 */
using media_transporter2.DataStructure;
using media_transporter2.Properties;

namespace media_transporter2.Converter.ConvertJob
{
    public class ScrollPictureConvertJob : ConvertJob
    {
        public ScrollPictureConvertJob(SourceFile source, ContentsFile contents, 
            int priority, Configuration config, string directory)
            : base(source, contents, priority, config, directory)
        {
            SourceFileName = _sourceFile.Name;
        }

        public override string Get_ProcessArg()
        {
            string str = string.Format("{0} {1} -t{2} --flush-message -o{3} ",
                AddDoubleQuote(SourceFileName),
                AddDoubleQuote(_contentsFileName),
                _config.MaxEncodingThreads,
                (int)x5cOutputType.XML);

            str += string.Format("-q{0} ", GetQuality(_config.PictureEncodeQuality));

            if (_contentsFile.Direction == Direction.Right)
            {
                str += "-rL ";
            }
            else if (_contentsFile.Direction == Direction.Left)
            {
                str += "-rR ";
            }

            // The source must be a ScrollPictureSource; any other type makes this cast throw
            // InvalidCastException.
            ScrollPictureSource scrollPictureSource = (ScrollPictureSource)_sourceFile;

            // For example, size 1920:1080, 4 pixels per frame and 30 fps give
            // "-l1920:1080,L,4,30".
            str += string.Format("-l{0},L,{1},{2} --telop-envelope-color {3}",
                SizeString,
                scrollPictureSource.MovingPixelsPerFrame,
                Settings.Default.Scroll_FPS,
                scrollPictureSource.GetBackgroundColorHexString());

            return str;
        }
    }
}
