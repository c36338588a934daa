/*
 * Describes one display layer: whether it is on, which content types it accepts, its priority,
 * position, size and resize mode, marked for both binary and data contract serialization. Equality
 * and hashing look only at the enabled flag, size, position and priority.
 */
using System;

using SourceMedia = media_transporter2.SourceMedia;
using System.Runtime.Serialization;

namespace media_transporter2.DataStructure
{
	[Serializable]
	[DataContract]
	public class ContentsLayer : IEquatable<ContentsLayer>
	{
		[DataMember(Order=1)]
		public bool Enabled;

		[DataMember(Order=2)]
		public ContentsLayerTypeFlags SupportedContentsTypes;

		[DataMember(Order=3)]
		public int Priority;

		[DataMember(Order=4)]
		public int StartPosX;
		
		[DataMember(Order=5)]
		public int StartPosY;

		[DataMember(Order=6)]
		public int Width;

		[DataMember(Order=7)]
		public int Height;

		[DataMember(Order=8)]
		public ResizeMode ResizeMode;

		public ContentsLayer()
		{
			this.StartPosX = 0;
			this.StartPosY = 0;
			this.Width = 0;
			this.Height = 0;
			this.Priority = 0;
			this.Enabled = false;
			this.SupportedContentsTypes = ContentsLayerTypeFlags.None;
		}

		public override string ToString()
		{
			if (!this.Enabled)
				return "Disabled";

			return String.Format("X={0} Y={1} W={2} H={3} {4}", StartPosX, StartPosY, Width, Height, ResizeMode.ToString());
		}

		/// <summary>
		/// Two disabled layers are equal whatever their other fields; ResizeMode and
		/// SupportedContentsTypes are never compared.
		/// </summary>
		public bool Equals(ContentsLayer other)
		{
			// Enableが違うなら異なる
			if (Enabled != other.Enabled) return false;

			// 両方とも無効なら NOP
			if (!Enabled) return true;

			// サイズが違うなら異なる
			if ( this.Width != other.Width ) return false;
			if ( this.Height != other.Height ) return false;
			if ( this.StartPosX != other.StartPosX ) return false;
			if ( this.StartPosY != other.StartPosY ) return false;
			if ( this.Priority != other.Priority ) return false;

			// 他は等しい
			return true;
		}

		/// <summary>
		/// Width goes in the upper 16 bits and Height in the lower, e.g. 1920x1080 packs as
		/// 1920&lt;&lt;16|1080; this is XORed with priority and position packed the same way, and
		/// disabled layers hash to 0, matching Equals.
		/// </summary>
		public override int GetHashCode()
		{
			int hash = 0;
			int temp = 0;

			// 無効化されているレイヤはIDはいつでも0
			if (!this.Enabled) return hash;

			// 頂点サイズでビットシフトで上位桁に値に置いて加算
			temp = this.Width << 16 | this.Height;
			hash = temp.GetHashCode();

			temp = this.Priority << 30 | this.StartPosX << 16 | this.StartPosY;
			hash ^= temp.GetHashCode();

			return hash;
		}
	}
}
