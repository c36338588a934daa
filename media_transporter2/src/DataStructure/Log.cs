/*
 * Writes a line-oriented UTF-8 text log through one StreamWriter, creating the target directory if
 * needed. A failure during construction is swallowed and leaves the writer null, after which
 * WriteLog only prints a console message. Each write is locked and flushed immediately, so lines
 * from several threads do not interleave.
 */
using System;
using System.Text;
using System.IO;

namespace media_transporter2.DataStructure
{
    public class Log
    {
        private StreamWriter _writer;
        private object _lockObj;

        public Log(string fileName, bool overWrite)
        {
            _lockObj = new object();

            try
            {
                string directry = Path.GetDirectoryName(fileName);
                if (!Directory.Exists(directry))
                {
                    Directory.CreateDirectory(directry);
                }
                // The append flag is the negation of overWrite: true truncates the file, and false
                // appends to it.
                _writer = new StreamWriter(fileName, !overWrite, Encoding.UTF8);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// ファイルを解放する
        /// </summary>
        public void Dispose()
        {
            if (_writer != null)
            {
                _writer.Close();
                _writer = null;
            }
        }

        /// <summary>
        /// ログを書く
        /// </summary>
        /// <param name="str">書き込む文字列</param>
        public void WriteLog(string str)
        {
            if (_writer == null)
            {
                Console.WriteLine("Writer is null");
                return;
            }

            try
            {
                // Flushing after each line keeps the file current even if Dispose is never called.
                lock (_lockObj)
                {
                    Console.WriteLine("Writer Writeline");
                    _writer.WriteLine(str);
                    _writer.Flush();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }
}
