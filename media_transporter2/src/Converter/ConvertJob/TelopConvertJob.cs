/*
 * Encoder job for telops. Before encoding, TelopInfo.CreateBitmap is called for the source file,
 * and the encoder then reads a .bmp path derived from the source name. The arguments add telop
 * quality, rotation, and an -l scroll option whose speed comes from a TelopInfo loaded from the
 * source file.
 */
using System.IO;
using media_transporter2.DataStructure;
using media_transporter2.Properties;

namespace media_transporter2.Converter.ConvertJob
{
    public class TelopConvertJob : ConvertJob
    {
        public TelopConvertJob(SourceFile source, ContentsFile contents, 
            int priority, Configuration config, string directory)
            : base(source, contents, priority, config, directory)
        {
            // Path.Combine returns its second argument unchanged when that argument is rooted, so
            // an absolute source name keeps its own directory here.
            SourceFileName =
                Path.Combine(_projectDirectory, System.IO.Path.ChangeExtension(_sourceFile.Name, ".bmp"));
        }

        protected override void EncodeStart(object stateInfo)
        {
            // A missing source, or false from CreateBitmap, ends the job as SourceFileLost without
            // starting the encoder.
            if (!CreateTelopImage())
            {
                Process_Complete(
                    EncodeState.SourceFileLost,
                    0,
                    _contentsFile);
                return;
            }

            base.EncodeStart(stateInfo);
        }

        private bool CreateTelopImage()
        {
            if (!File.Exists(_sourceFile.Name))
                return false;

            bool result = 
                TelopInfo.CreateBitmap(_sourceFile.Name, _contentsFile.Height);

            return result;
        }

        public override string Get_ProcessArg()
        {
            string str = string.Format("{0} {1} -t{2} --flush-message -o{3} ",
                AddDoubleQuote(SourceFileName),
                AddDoubleQuote(_contentsFileName),
                _config.MaxEncodingThreads,
                (int)x5cOutputType.XML);

            str += string.Format("-q{0} ", GetQuality(_config.TelopEncodeQuality));

            if (_contentsFile.Direction == Direction.Right)
            {
                str += "-rL ";
            }
            else if (_contentsFile.Direction == Direction.Left)
            {
                str += "-rR ";
            }

            // A null TelopInfo reports SourceFileLost and returns null, which makes
            // Set_x5cEncodeProcessInfo return false.
            TelopInfo info = TelopInfo.LoadFromFile(_sourceFile.Name);
            if (info == null)
            {
                Process_Complete(
                   EncodeState.SourceFileLost,
                   0,
                   _contentsFile);
                return null;
            }

            str += string.Format("-l{0},L,{1},{2}", SizeString, info.MovingPixelsPerFrame, Settings.Default.Scroll_FPS);

            return str;
        }
    }
}
