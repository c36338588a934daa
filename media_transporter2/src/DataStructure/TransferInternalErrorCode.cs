/*
 * Gives internal error codes with explicit numbers: None at 0 and four failure codes at 1 to 4.
 */
namespace media_transporter2.DataStructure {
    using System.Diagnostics.CodeAnalysis;
    using System.Xml.Serialization;

    public enum TransferInternalErrorCode {
        None = 0,
        ConvertFailed = 1,
        ExportPackageFailed = 2,
        CalcHashFailed = 3,
        StorageFull = 4
    }
}
