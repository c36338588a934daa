/*
 * Parses a binary notification: a 12-byte header holding a 16-bit event id at offset 4 and a
 * 32-bit data size at offset 8, followed by that many data bytes, all read with BitConverter in
 * the machine's byte order. Create checks the header and size, copies the data block, and builds
 * the subclass for the event id. DeviceListUpdatedNotification reads an XML document with a
 * TargetPath element from its block. Unknown ids and inconsistent sizes return null, but a
 * DeviceListUpdated block that yields no object throws.
 */
using System;
using System.Xml.Serialization;

namespace media_transporter2.DataStructure
{
    /// <summary>
    /// 通知データの基底クラス。
    /// 送受信のデータ構造を定義する。
    /// </summary>
    public abstract class Notification
    {
        /// <summary>
        /// 最小限のデータサイズ
        /// </summary>
        public const int HeaderLength = 12;
        private const UInt16 MagicNumber = 0x4D54;
        private const int MagicNumberIndex = 0;   // 2byte
        private const int MagicNumberLength = 2;
        private const int EventIdIndex = 4;  // 2byte
        private const int EventIdLength = 2;
        private const int DataSizeIndex = 8;   // 4byte
        private const int DataSizeLength = 4;
        /// <summary>
        /// 発生したEvent Id
        /// </summary>
        public enum EventId : UInt16
        {
            None = 0x0000,
            DeviceListUpdated = 0x0001,
        }

        /// <summary>
        /// Event Idを返します。
        /// </summary>
        public abstract EventId Id { get; }

        /// <summary>
        /// 通知データのサイズを取得する
        /// </summary>
        /// <param name="header">ヘッダデータ</param>
        /// <returns>ヘッダに含まれる通知データのサイズ</returns>
        private static int GetDataSize(byte[] header)
        {
            // A null or short header yields 0, which Create treats as no data block.
            if (header == null || header.Length < HeaderLength)
            {
                return 0;
            }
            return BitConverter.ToInt32(header, DataSizeIndex);
        }
        private static EventId GetEventId(byte[] header)
        {
            const int NeededLength = EventIdIndex + EventIdLength;
            if (header != null && header.Length >= NeededLength)
            {
                var eid = (EventId)BitConverter.ToUInt16(header, EventIdIndex);
                // An id outside the enum maps to None, for which Create returns null.
                if (Enum.IsDefined(typeof(EventId), eid))
                {
                    return eid;
                }
            }
            return EventId.None;
        }

        /// <summary>
        /// 指定したバッファからEvent Idと通知データを解析し、対応したクラスのオブジェクトを作成して返します。
        /// </summary>
        /// <param name="buffer">通知データを格納したバッファ</param>
        /// <returns>生成したオブジェクト</returns>
        public static Notification Create(byte[] buffer)
        {
            if (buffer == null || buffer.Length < HeaderLength)
            {
                return null;
            }
            EventId eventId = GetEventId(buffer);
            int dataSize = GetDataSize(buffer);
            // Rejects a size larger than the bytes after the header, while extra trailing bytes
            // are ignored. For example, a 20-byte buffer allows a size of at most 8.
            if (dataSize > buffer.Length - HeaderLength)
            {
                return null;
            }
            // A size of zero or less gives a null block, which is passed on unchanged to
            // DeviceListUpdatedNotification.
            byte[] datablock = ((dataSize > 0) ? new byte[dataSize] : null);
            if (datablock != null)
            {
                Buffer.BlockCopy(buffer, HeaderLength, datablock, 0, dataSize);
            }
            if (eventId == EventId.DeviceListUpdated)
            {
                return new DeviceListUpdatedNotification(datablock);
            }
            return null;
        }

    }
    /// <summary>
    /// デバイスリストが更新されたことを通知する。
    /// 更新時のファイル名を含む。
    /// </summary>
    public class DeviceListUpdatedNotification : Notification
    {
        /// <summary>
        /// 通知データのXML形式で使用するクラス
        /// </summary>
        [XmlRoot]
        public class DeviceListUpdateInfo
        {
            [XmlElement]
            public string TargetPath { get; set; }
        }
        /// <summary>
        /// このクラスのEvent Idを返します。
        /// </summary>
        public override EventId Id { get { return EventId.DeviceListUpdated; } }
        /// <summary>
        /// 更新中のJSファイル名
        /// </summary>
        public string TargetPath { get; private set; }
        /// <summary>
        /// 引数のブロックからデータを読み込みます。
        /// </summary>
        /// <param name="buffer">通知データを格納したバッファ</param>
        public DeviceListUpdatedNotification(byte[] buffer)
        {
            // A null result from the XML helper is turned into an InvalidCastException. For this
            // id, Create's caller therefore gets an exception rather than null.
            var info = XmlHelper.Deserialize<DeviceListUpdateInfo>(buffer);
            if (info == null)
            {
                throw new InvalidCastException("Unkwnon format Notification.");
            }
            TargetPath = info.TargetPath;
        }
    }
}
