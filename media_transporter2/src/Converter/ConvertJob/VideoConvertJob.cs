/*
 * Encodes a video source directly with the external encoder, with no preparatory step; the
 * arguments combine the quoted source and output paths, thread count, video quality, a direction
 * flag and the target size.
 */
using media_transporter2.DataStructure;

namespace media_transporter2.Converter.ConvertJob
{
    public class VideoConvertJob : ConvertJob
    {
        public VideoConvertJob(SourceFile source, ContentsFile contents, 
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

            str += string.Format("-q{0} ", GetQuality(_config.VideoEncodeQuality));

            // Right adds -rL and Left adds -rR; any other direction adds no flag.
            if (_contentsFile.Direction == Direction.Right)
            {
                str += "-rL ";
            }
            else if (_contentsFile.Direction == Direction.Left)
            {
                str += "-rR ";
            }

            // For example, 1920 by 1080 with KeepAspect gives "-s1920:1080,A".
            str += string.Format("-s{0},{1}", SizeString, ResizeString);

            return str;
        }
    }
}
