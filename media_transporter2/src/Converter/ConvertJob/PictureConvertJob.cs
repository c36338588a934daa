/*
 * Encoder job for still pictures. The source path goes to the encoder unchanged, and the arguments
 * add picture quality, a rotation flag, and the target size with its resize mode.
 */
using media_transporter2.DataStructure;

namespace media_transporter2.Converter.ConvertJob
{
    public class PictureConvertJob : ConvertJob
    {
        public PictureConvertJob(SourceFile source, ContentsFile contents, 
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

            // Direction.Right is sent as -rL and Left as -rR; any other direction adds no rotation
            // flag.
            if (_contentsFile.Direction == Direction.Right)
            {
                str += "-rL ";
            }
            else if (_contentsFile.Direction == Direction.Left)
            {
                str += "-rR ";
            }

            // For example, 1280x720 with KeepAspect gives "-s1280:720,A".
            str += string.Format("-s{0},{1}", SizeString, ResizeString);

            return str;
        }
    }
}
