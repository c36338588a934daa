/*
 * Writes a UTF-8 text log file, either appending to it or overwriting it, and creates its folder
 * when needed. Each line is written under a lock and flushed immediately, so concurrent callers do
 * not interleave partial lines.
 */
using System;
using System.IO;
using System.Text;
namespace media_transporter2.DataStructure
{
	public class Log
	{
		private StreamWriter _writer;

		private object _lockObj;

		public Log(string fileName, bool overWrite)
		{
			this._lockObj = new object();
			// Any failure to create the folder or open the file is swallowed. That leaves _writer
			// null, and WriteLog then only reports to the console.
			try
			{
				if (!Directory.Exists(Path.GetDirectoryName(fileName)))
				{
					Directory.CreateDirectory(Path.GetDirectoryName(fileName));
				}
				// The second argument is append mode, so overWrite false keeps existing content.
				this._writer = new StreamWriter(fileName, !overWrite, Encoding.UTF8);
			}
			catch (Exception)
			{
			}
		}

		public void Dispose()
		{
			if (this._writer != null)
			{
				this._writer.Close();
				this._writer = null;
			}
		}

		public void WriteLog(string str)
		{
			if (this._writer == null)
			{
				Console.WriteLine("Writer is null");
				return;
			}
			try
			{
				lock (this._lockObj)
				{
					Console.WriteLine("Writer Writeline");
					this._writer.WriteLine(str);
					// Flushing after every line keeps the file current even if the process ends
					// without Dispose.
					this._writer.Flush();
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}
	}
}
