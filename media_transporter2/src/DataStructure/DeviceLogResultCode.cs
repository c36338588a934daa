/*
 * Pairs an RPC result code with an internal transfer error code. Each constructor sets one and
 * leaves the other at its neutral value, Unknown or None.
 */
namespace media_transporter2.DataStructure
{
	public class DeviceLogResultCode
	{
		public MvdsRpc.SxRpcResultCode SxRpcResultCode
		{
			get;
			set;
		}

		public TransferInternalErrorCode InternalErrorCode
		{
			get;
			set;
		}

		public DeviceLogResultCode(MvdsRpc.SxRpcResultCode code)
		{
			this.SxRpcResultCode = code;
			this.InternalErrorCode = TransferInternalErrorCode.None;
		}

		public DeviceLogResultCode(TransferInternalErrorCode code)
		{
			this.SxRpcResultCode = MvdsRpc.SxRpcResultCode.Unknown;
			this.InternalErrorCode = code;
		}

		public override string ToString()
		{
			// The RPC code wins when it is not Unknown. Otherwise the internal code's name is
			// returned.
			if (this.SxRpcResultCode != MvdsRpc.SxRpcResultCode.Unknown)
			{
				return this.SxRpcResultCode.ToString();
			}
			return this.InternalErrorCode.ToString();
		}
	}
}
