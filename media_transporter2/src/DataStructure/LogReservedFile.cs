/*
 * Data types for the device log. LogReservedFile records one file planned for a transfer, whether
 * it was chosen for sending, why, and its result. TransferInternalErrorCode lists failures raised
 * inside the application rather than returned by the RPC. DeviceLogResultCode pairs an RPC result
 * with one of those internal codes.
 */
namespace media_transporter2.DataStructure
{
    using MvdsRpc;

    /// <summary>
    /// ログに残す送信予定ファイクラス
    /// </summary>
    public class LogReservedFile
    {
        /// <summary>
        /// ファイルコピー対象とした理由
        /// </summary>
        public enum TargetReason
        {
            None = 0,           // なし
            NewFile = 1,        // 新規 （デバイス側のファイルが無い）
            DifferentSize = 2,  // ファイルサイズが違う
            DifferentTimestamp = 3, // 更新日時が古い
            DifferentHashValue = 4,
            TextFile = 5,       // テキスト系（容量・日時に関係なく強制転送）
        };

        private string _fileName;           // ファイル名（[nnnnnn].x5c）
        private bool _isTarget;             // 送信対象かどうか
        private TargetReason _reason;       // 送信対象になった理由
        private DeviceLogResultCode _resultCode;        // 送信結果

        /// <summary>
        /// ファイル名
        /// </summary>
        public string FileName { get { return _fileName; } }

        /// <summary>
        /// 送信対象かどうか
        /// </summary>
        public bool IsTarget { get { return _isTarget; } }

        /// <summary>
        /// 対象にした理由
        /// </summary>
        public TargetReason Reason { get { return _reason; } }

        /// <summary>
        /// 送信結果
        /// </summary>
        public DeviceLogResultCode ResultCode { get { return _resultCode; } set { _resultCode = value; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="fileName"></param>
        public LogReservedFile(string fileName, bool isTarget, TargetReason reason)
        {
            _fileName = fileName;
            _isTarget = isTarget;
            _reason = reason;
            // Starts as Failed, so the file is reported OK only after a success code is explicitly
            // set.
            ResultCode = new DeviceLogResultCode(SxRpcResultCode.Failed);
        }
    }

    /// <summary>
    /// i-16機器へのモクサーデータ転送処理の内部エラー用コード
    /// </summary>
    public enum TransferInternalErrorCode
    {
        /// <summary>
        /// The values after None are numbered 1 through 4 in declaration order.
        /// </summary>
        None = 0,           // エラーなし
        ConvertFailed,      // エンコード失敗
        ExportPackageFailed, // パッケージ作成失敗
        CalcHashFailed,      // Hash値検証失敗
        StorageFull,         // Remote上のストレージが容量不足
    };

    public class DeviceLogResultCode
    {
        public SxRpcResultCode SxRpcResultCode { get; set; }
        public TransferInternalErrorCode InternalErrorCode { get; set; }

        /// <summary>
        /// An RPC result carries no internal code.
        /// </summary>
        public DeviceLogResultCode(SxRpcResultCode code)
        {
            SxRpcResultCode = code;
            InternalErrorCode = TransferInternalErrorCode.None;
        }

        public DeviceLogResultCode(TransferInternalErrorCode code)
        {
            // An internal error is always stored with the RPC result Failed. This is what lets
            // DeviceLog tell plain transfer failures, which have None, from internal ones.
            SxRpcResultCode = SxRpcResultCode.Failed;
            InternalErrorCode = code;
        }

        public override string ToString()
        {
            // Cancelled prints "Cancelled". Failed with CalcHashFailed prints "CalcHashFailed",
            // and Failed with None prints "None".
            if (SxRpcResultCode != SxRpcResultCode.Failed) return SxRpcResultCode.ToString();

            return InternalErrorCode.ToString();
        }
    }
}
