/*
 * DeepCopy writes an object to memory with DataContractSerializer and reads it back as a new
 * object graph; for data contract types only data members carry over, and serializer errors are
 * rethrown.
 */
using System;
using System.IO;

using System.Runtime.Serialization;

namespace media_transporter2.DataStructure
{
	/// <summary>
	/// データ構造体のコピー手段のサポート集
	/// </summary>
	public class DataOperator
	{
		public static T DeepCopy<T>(T source) where T : class
		{
			T ret = null;
			try
			{
				DataContractSerializer ser = new DataContractSerializer(typeof(T));

				// 直列化
				using (MemoryStream ms = new MemoryStream())
				{
					ser.WriteObject(ms, source);
					ms.Position = 0;
					ret = ser.ReadObject(ms) as T;
				}
			}
			catch (Exception)
			{
				throw;
			}

			return ret;
		}

	}
}
