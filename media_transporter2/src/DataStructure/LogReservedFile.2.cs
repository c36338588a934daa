/*
 * Describes one file planned for a device transfer: its name, whether it is actually sent and why,
 * and the result recorded afterwards.
 */
namespace media_transporter2.DataStructure
{
	public class LogReservedFile
	{
		/// <summary>
		/// Why a file was chosen. DeviceLog prints text for the four difference reasons and nothing
		/// for None or TextFile.
		/// </summary>
		public enum TargetReason
		{
			None,
			NewFile,
			DifferentSize,
			DifferentTimestamp,
			DifferentHashValue,
			TextFile
		}

		private string _fileName;

		private bool _isTarget;

		private LogReservedFile.TargetReason _reason;

		private DeviceLogResultCode _resultCode;

		public string FileName
		{
			get
			{
				return this._fileName;
			}
		}

		public bool IsTarget
		{
			get
			{
				return this._isTarget;
			}
		}

		public LogReservedFile.TargetReason Reason
		{
			get
			{
				return this._reason;
			}
		}

		public DeviceLogResultCode ResultCode
		{
			get
			{
				return this._resultCode;
			}
			set
			{
				this._resultCode = value;
			}
		}

		public LogReservedFile(string fileName, bool isTarget, LogReservedFile.TargetReason reason)
		{
			this._fileName = fileName;
			this._isTarget = isTarget;
			this._reason = reason;
			// Starts as Unknown, which DeviceLog reports as Could not transfer until a real result
			// is set.
			this.ResultCode = new DeviceLogResultCode(MvdsRpc.SxRpcResultCode.Unknown);
		}
	}
}
