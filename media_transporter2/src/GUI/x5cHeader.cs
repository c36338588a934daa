using System;
using System.Linq;
using System.Text;
using System.IO;

using MvdsRpc;

namespace media_transporter2.GUI
{
    /// <summary>
    /// MVDSx5c ContentBlock Header
    /// </summary>
    public class ContentBlockHeader
    {
        /// <summary>
        /// block length
        /// </summary>
        public UInt32 BlockLength;

        /// <summary>
        /// MVDSx5c ContentType Identifier
        /// </summary>
        /// 
        public ContentTypeId ContentType;

        /// <summary>
        /// constructor
        /// </summary>
        public ContentBlockHeader()
        {
            // Zero length and None mark a header that has not been read yet.
            BlockLength = 0;
            ContentType = ContentTypeId.None;
        }

        /// <summary>
        /// read content block header from buffer
        /// </summary>
        /// <param name="bhData"></param>
        /// <returns></returns>
        public bool ReadFromBuffer(byte[] bhData)
        {
            return ReadFromBuffer(new BinaryDataset(bhData));
        }

        /// <summary>
        /// read content block header from binary dataset
        /// </summary>
        /// <param name="blockHeader"></param>
        /// <returns></returns>
        public bool ReadFromBuffer(BinaryDataset blockHeader)
        {
            //fill header variables
            BlockLength = blockHeader.GetDwordBE(4);
            // The content type is the single byte at offset 1 of the 8-byte block header, and the
            // body length is the big-endian dword at offset 4.
            ContentType = (ContentTypeId)blockHeader.GetByte(1);

            return true;
        }

        /// <summary>
        /// read content block header from stream at stream position
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public bool ReadFromStream(Stream s)
        {
            // A block header is always 8 bytes. ReadFromBuffer reads offsets 1 and 4 to 7 of it.
            BinaryDataset bhData = new BinaryDataset(8);  //set buffer

            s.Read(bhData.ByteArray, 0, 8);
            return ReadFromBuffer(bhData);
        }
    }

    /// <summary>
    /// MVDSx5c File I/O
    /// </summary>
    class x5cFile
    {
        /// <summary>
        /// file stream
        /// </summary>
        protected FileStream fs;

        public x5cHeader MasterHeader;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="filename">file name</param>
        public x5cFile(string filename)
        {
            // The master header is parsed as soon as the file is opened. A file with the wrong
            // signature makes this constructor throw InvalidDataException.
            fs = new FileStream(filename, FileMode.Open, FileAccess.Read);  //open file
            MasterHeader = new x5cHeader(fs);
        }

        /// <summary>
        /// Destructor  Close the file when object disposed
        /// </summary>
        ~x5cFile()
        {
            Close();
        }

        /// <summary>
        /// Close the stream
        /// </summary>
        public void Close()
        {
            // Setting fs to null makes repeated calls a no-op. This covers an explicit Close
            // followed by the finalizer.
            if (fs != null)
            {
                fs.Close();
                fs = null;
            }
        }

        /// <summary>
        /// Seek to first content block
        /// </summary>
        /// <returns></returns>
        public Int64 SeekToFirstContent()
        {
            // Positions the stream at the first content block header. That header starts at the
            // offset stored in the master header, not directly after the 512-byte header.
            return SeekToOffset(MasterHeader.IndexFirstOffset);
        }


        /// <summary>
        /// Seek to specified offset
        /// </summary>
        /// <param name="offset"></param>
        /// <returns></returns>
        public Int64 SeekToOffset(long offset)
        {
            return fs.Seek(offset, SeekOrigin.Begin);
        }

        /// <summary>
        /// skip next content
        /// </summary>
        /// <param name="header"></param>
        /// <returns></returns>
        public Int64 SkipNextContentBlock(ContentBlockHeader header)
        {
            // Assumes the stream sits just after this block's header. BlockLength counts only the
            // body, so the seek lands on the next header.
            return fs.Seek(header.BlockLength, SeekOrigin.Current);
        }

        /// <summary>
        /// Read next content block header
        /// </summary>
        public ContentBlockHeader ReadNextContentHeader()
        {
            ContentBlockHeader header = new ContentBlockHeader();

            header.ReadFromStream(fs);   //read from stream at seek position
            return header;
        }

        /// <summary>
        /// read next content
        /// </summary>
        /// <param name="header"></param>
        /// <returns></returns>
        public byte[] ReadNextContentBlock(ContentBlockHeader header)
        {

            // Refuses a length larger than the bytes left in the file before allocating, so a
            // corrupt header cannot request a huge array.
            if (header.BlockLength > fs.Length - fs.Position)
                throw new InvalidDataException("ERROR");

            byte[] result = new byte[header.BlockLength];

            //read from file
            fs.Read(result, 0, (int)header.BlockLength);

            return result;
        }

        /// <summary>
        /// find the first block, which have specified ContentType Id (search forward)
        /// </summary>
        /// <param name="contentId"></param>
        /// <returns>found header or null</returns>
        public ContentBlockHeader FindNextContentById(ContentTypeId contentId, int maxBlocks)
        {
            //search for first content 
            for (; maxBlocks > 0; maxBlocks--)
            {
                // Each call reads 8 header bytes and moves the stream past them. A match returns
                // with the stream at the start of that block's body, ready for
                // ReadNextContentBlock. A miss skips the body so the next loop pass lands on the
                // next header.
                ContentBlockHeader h = ReadNextContentHeader();

                if (h.ContentType == contentId)
                {
                    return h;
                }
                else
                {
                    //failed, skip this
                    SkipNextContentBlock(h);
                }
            }

            //failed
            return null;
        }

        /// <summary>
        /// ファイルから指定した長さ分をbuf配列の先頭に書き込む
        /// </summary>
        /// <param name="buf">配列</param>
        /// <param name="length">書き込む長さ</param>
        public void ReadBinary(byte[] buf, long length)
        {
            // Copies length bytes from the current position into the start of buf, so buf must
            // hold at least length bytes.
            fs.Read(buf, 0, (int)length);
        }
    }

    /// <summary>
    /// MVDSx5c File Header
    /// </summary>
    class x5cHeader
    {
        /// <summary>
        /// ファイル識別子
        /// </summary>
        public UInt64 Identifier;

        /// <summary>
        /// ファイルバージョン
        /// </summary>
        public uint FileVersion;
        
        /// <summary>
        /// ヘッダー長
        /// </summary>
        public uint HeaderLength;

        /// <summary>
        /// タイムベースコード
        /// </summary>
        public uint TimebaseCode;
        
        /// <summary>
        /// フレーム間隔
        /// </summary>
        public uint FrameInterval;
        
        /// <summary>
        /// 秒あたりフレーム数
        /// </summary>
        public double FramePerSecond;
        
        /// <summary>
        /// コンテンツ長
        /// </summary>
        public uint ContentLength;
        
        /// <summary>
        /// インデックス個数
        /// </summary>
        public uint NumberOfIndex;
        
        /// <summary>
        /// インデックス間隔
        /// </summary>
        public uint IndexInterval;
        
        /// <summary>
        /// コンテンツマップ
        /// </summary>
        public UInt64 ContentMap;
        
        /// <summary>
        /// コンテンツタイトル
        /// </summary>
        public string ContentTitle;
        
        /// <summary>
        /// エンコーダ識別子
        /// </summary>
        public string EndoderSoftware;

        /// <summary>
        /// 拡張ファイル数
        /// </summary>
        public uint NumberOfExtendFiles;
        
        /// <summary>
        /// 先頭インデックスのアクト時刻
        /// </summary>
        public uint IndexFirstActTime;
        
        /// <summary>
        /// 先頭インデックスのオフセット
        /// </summary>
        public uint IndexFirstOffset;
        
        /// <summary>
        /// ファイル全体の長さ
        /// </summary>
        public UInt64 TotalFileLength;

        /// <summary>
        /// ファイル作成日時
        /// </summary>
        public DateTime FileCreateTimestamp;

        /// <summary>
        /// 10番目のインデックスのアクト時刻
        /// </summary>
        public uint IndexTenthActTime;

        /// <summary>
        /// 10番目のインデックスのオフセット
        /// </summary>
        public uint IndexTenthOffset;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fs">ストリーム</param>
        public x5cHeader(FileStream fs)
        {
            // The header always starts at offset 0, whatever position the stream was left at. A
            // 512-byte buffer covers every field read below, up to offset 343.
            fs.Seek(0, SeekOrigin.Begin);   //先頭にシーク

            //read buffer
            byte[] data = new byte[512];

            //load header into buffer
            fs.Read(data, 0, 512);  //read header

            //バッファデータをバイナリセットに格納
            BinaryDataset binData = new BinaryDataset(data);

            Identifier = binData.GetQwordBE(0);
            // The 8-byte signature is read big-endian and compared as one integer. On a mismatch
            // the constructor throws, and no field after Identifier is set.
            if (Identifier != 0x53494C4558415643)   //Identifierチェック
                throw new InvalidDataException("ERROR");

            FileVersion = binData.GetDwordBE(8);
            HeaderLength = binData.GetDwordBE(12);
            TimebaseCode = binData.GetDwordBE(16);
            FrameInterval = binData.GetDwordBE(20);

            // The frame rate is fixed point: byte 24 is the whole part and bytes 25 to 27 are a
            // 24-bit fraction over 2^24. For example, 29 followed by 0x800000 gives 29 + 0.5 =
            // 29.5.
            uint frate3 = ((uint)(binData.GetByte(25)) << 16) | ((uint)binData.GetByte(26) << 8) | binData.GetByte(27);
            FramePerSecond = (double)frate3;
            FramePerSecond /= (double)(1 << 24);
            FramePerSecond += (double)binData.GetByte(24);

            ContentLength = binData.GetDwordBE(28);
            NumberOfIndex = binData.GetDwordBE(32);
            IndexInterval = binData.GetDwordBE(36);
            ContentMap = binData.GetQwordBE(40);
            
            // The title and encoder fields have a fixed width. Every byte is decoded, so any
            // padding after the text stays in the resulting string.
            ContentTitle = Encoding.UTF8.GetString(binData.ByteArray, 48, 128);
            EndoderSoftware = Encoding.UTF8.GetString(binData.ByteArray, 176, 32);

            NumberOfExtendFiles = binData.GetDwordBE(208);
            TotalFileLength = binData.GetQwordBE(216);
            IndexFirstActTime = binData.GetDwordBE(256);
            IndexFirstOffset = binData.GetDwordBE(260);

            // With fewer than ten index entries, the tenth-entry fields copy the first entry, so
            // callers can read both pairs without checking NumberOfIndex.
            if (NumberOfIndex >= 10)
            {
                IndexTenthActTime = binData.GetDwordBE(336);
                IndexTenthOffset = binData.GetDwordBE(340);
            }
            else
            {
                IndexTenthActTime = IndexFirstActTime;
                IndexTenthOffset = IndexFirstOffset;
            }

            // The value at offset 224 is a count of seconds since the Unix epoch in UTC, so 86400
            // is one day after the epoch. The result keeps DateTimeKind.Utc and is not converted
            // to local time.
            FileCreateTimestamp = (new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).AddSeconds(binData.GetQwordBE(224));
        }
    }
}
