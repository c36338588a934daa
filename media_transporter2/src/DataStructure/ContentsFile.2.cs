/*
 * Holds one encoded output record made from a source file: its size, resize mode, orientation and
 * encode progress, serialized by data contract. Its id and last-modified time are inherited. The
 * encode state is changed only through SetEncodeState. IsEncodeRequired and IsErrorState classify
 * that state by comparing enum values, so they depend on the order in which EncodeState declares
 * its members. The output file name is built from the id.
 */
using System;
namespace media_transporter2.DataStructure
{
	[System.Runtime.Serialization.DataContract]
	public class ContentsFile : RecordBase
	{
		[System.Runtime.Serialization.DataMember(Order = 10)]
		public int SourceFileId;

		/// <summary>
		/// Serialized under the name State. Outside code reads it through the State property and
		/// changes it only through SetEncodeState.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Order = 11, Name = "State")]
		protected EncodeState state;

		[System.Runtime.Serialization.DataMember(Order = 13)]
		public int Width;

		[System.Runtime.Serialization.DataMember(Order = 14)]
		public int Height;

		[System.Runtime.Serialization.DataMember(Order = 15)]
		public ResizeMode ResizeMode;

		[System.Runtime.Serialization.DataMember(Order = 16)]
		public uint EncodeResult;

		[System.Runtime.Serialization.DataMember(Order = 16)]
		public bool Vertical;

		[System.Runtime.Serialization.DataMember(Order = 17)]
		public Direction ScreenDirection;

		public string Filename
		{
			get
			{
				// The id is zero-padded to six digits, so id 42 gives 000042.x5c.
				return string.Format("{0:D6}.x5c", this.id);
			}
		}

		[System.Runtime.Serialization.IgnoreDataMember]
		public EncodeState State
		{
			get
			{
				return this.state;
			}
		}

		/// <summary>
		/// Reads and writes the inherited lastModified field, so the encode time and the record's
		/// modification time are one value.
		/// </summary>
		[System.Runtime.Serialization.IgnoreDataMember]
		public DateTime EncodeTimestamp
		{
			get
			{
				return this.lastModified;
			}
			set
			{
				this.lastModified = value;
			}
		}

		public ContentsFile()
		{
			// Starts at id -1, the same default SourceFile uses for a new record.
			this.id = -1;
			this.state = EncodeState.None;
			this.Width = 0;
			this.Height = 0;
			this.lastModified = DateTime.MinValue;
			this.Vertical = false;
			this.ScreenDirection = media_transporter2.DataStructure.Direction.None;
		}

		public void SetEncodeState(EncodeState newState, uint resultCode)
		{
			this.state = newState;
			// OnModified runs only for the Encoded state. Every other state just stores the new
			// state and code.
			if (newState == EncodeState.Encoded)
			{
				this.OnModified();
			}
			this.EncodeResult = resultCode;
		}

		public bool IsEncodeRequired
		{
			get
			{
				EncodeState currentState = this.state;
				// Relies on enum order. Every state declared up to and including CompiledFail
				// needs encoding, and so does WebCaptureFail on its own.
				return currentState <= EncodeState.CompiledFail || currentState == EncodeState.WebCaptureFail;
			}
		}

		public bool IsErrorState
		{
			get
			{
				EncodeState currentState = this.state;
				// The unsigned subtraction turns each test into a range check. The first is true
				// for the ten values from Compiling to Compiling+9, the second for the four from
				// AcceptedOnDisk to AcceptedOnDisk+3. A state below the start wraps to a large
				// number and fails.
				return (uint)(currentState - EncodeState.Compiling) <= 9u || (uint)(currentState - EncodeState.AcceptedOnDisk) <= 3u;
			}
		}

		public Direction Direction
		{
			get
			{
				// ScreenDirection takes precedence. When it is None, the Vertical flag decides:
				// Right for vertical, Normal otherwise.
				if (this.ScreenDirection == media_transporter2.DataStructure.Direction.None)
				{
					if (this.Vertical)
					{
						return media_transporter2.DataStructure.Direction.Right;
					}
					return media_transporter2.DataStructure.Direction.Normal;
				}
				else
				{
					return this.ScreenDirection;
				}
			}
		}

		public override string ToString()
		{
			return string.Format("Contents[{0}] -> Src[#{1}] State={2}", this.id, this.SourceFileId, this.state);
		}

		public string GetFilenameWithPrefix(string prefix)
		{
			// For prefix "a" and id 7, the result is a-000007.x5c.
			return prefix + "-" + this.Filename;
		}
	}
}
