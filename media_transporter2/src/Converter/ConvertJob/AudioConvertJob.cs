/*
 * Encoder job for audio sources. The source path goes to the encoder unchanged, and only the
 * common options are built: input, output, thread count, --flush-message and output type. No
 * quality, rotation or size flags are added.
 */
using media_transporter2.DataStructure;

namespace media_transporter2.Converter.ConvertJob
{
    public class AudioConvertJob : ConvertJob
    {
        public AudioConvertJob(SourceFile source, ContentsFile contents, 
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

            return str;
        }
    }
}
