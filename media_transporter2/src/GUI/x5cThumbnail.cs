/*
 * Cuts thumbnail images out of an x5c file. The constructor opens the file and keeps its WDP
 * header block, and GetDuration reads a big-endian value near the start of the content.
 * GetThumbnailImage uses a per-second offset table to reach a video block, puts the saved header
 * in front of the block's payload, and decodes the result with WPF's WmpBitmapDecoder. It then
 * converts the image to a System.Drawing bitmap through an in-memory BMP. The x5cFile stays open
 * across calls until Dispose or the finalizer closes it.
 */
using System;
using System.Windows.Media.Imaging;
using System.IO;

namespace media_transporter2.GUI
{
    /// <summary>
    /// x5cファイルからサムネイル画像を切り出す
    /// </summary>
    class x5cThumbnail
    {
        /// <summary>
        /// x5cファイルのインスタンス
        /// </summary>
        private x5cFile x5cf;

        /// <summary>
        /// Wdp形式のヘッダデータ
        /// </summary>
        private byte[] wmpHeaderBinary;

        /// <summary>
        /// x5cファイルからサムネイル画像を切り出す
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        public x5cThumbnail(string fileName)
        {
            // If no WDP header block is found, the file stays open but the header stays null, so
            // every later GetThumbnailImage call returns null.
            loadWdpHeader(fileName);
        }
        
        /// <summary>
        /// デストラクタ
        /// </summary>
        ~x5cThumbnail()
        {
            // Closes the file when the object is collected without an explicit Dispose call.
            Dispose();
        }

        /// <summary>
        /// 破棄する
        /// </summary>
        public void Dispose()
        {
            if (x5cf != null)
            {
                x5cf.Close();
            }
        }

        /// <summary>
        /// Wdp形式のヘッダデータをロードする
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        private void loadWdpHeader(string fileName)
        {
            x5cf = new x5cFile(fileName);

            // Wdpヘッダのコンテンツを見つける
            x5cf.SeekToFirstContent();
            // Searches forward from the first content for a block tagged WdpHeader, passing 16 as
            // the second argument. The block bytes are reused for every thumbnail.
            ContentBlockHeader cbh = x5cf.FindNextContentById(ContentTypeId.WdpHeader, 16);
            if (cbh == null)
            {
                return;
            }
            wmpHeaderBinary = x5cf.ReadNextContentBlock(cbh);
        }

        /// <summary>
        /// 再生時間を求める
        /// </summary>
        /// <returns>再生時間(ms)</returns>
        public long GetDuration()
        {
            if (x5cf == null)
            {
                return 0;
            }

            // 再生時間を取得
            x5cf.SeekToFirstContent();
            // After seeking to the first content, reads the four bytes at offset 0x1c and decodes
            // them big-endian as the duration.
            x5cf.SeekToOffset(0x1c);

            byte[] buff = new byte[4];
            x5cf.ReadBinary(buff, 4);
            return MvdsRpc.BinaryDataset.Byte2DwordBE(buff, 0);
        }

        /// <summary>
        /// ターゲットとなる秒のデータ部分に移動する
        /// </summary>
        /// <param name="sec">秒</param>
        private void SeekTargetContents(int sec)
        {
            x5cf.SeekToFirstContent();
            // Each second has an 8-byte entry in a table that starts at 256, and the block offset
            // sits in the entry's last 4 bytes. For sec 3 the read position is 256 + 24 + 4 = 284.
            int sum = 256;
            sum += sec * 8;
            sum += 4;	// シーケンス番号の分


            long offset;

            // 番目秒のアドレスを取得
            x5cf.SeekToOffset(sum);  
            byte[] buff = new byte[4];
            x5cf.ReadBinary(buff, 4);
            offset = MvdsRpc.BinaryDataset.Byte2DwordBE(buff,0);

            // 該当アドレスに移動
            x5cf.SeekToOffset(offset);
        }

        /// <summary>
        /// サムネイル画像を切り出す
        /// </summary>
        /// <param name="targetSec">取得したい時間の位置</param>
        /// <returns>サムネイル画像</returns>
        public System.Drawing.Image GetThumbnailImage(int targetSec)
        {
            System.Drawing.Image ret = null;

            // Wdpメモリストリーム
            MemoryStream wdpMS = new MemoryStream(1024 * 1024 * 2);

            // Bmpメモリストリーム
            MemoryStream bmpMS = new MemoryStream(1024 * 1024 * 10);
            
            // Wdp用メモリストリーム初期化
            wdpMS.Seek(0, SeekOrigin.Begin);
            wdpMS.SetLength(0);

            // Wdpヘッダ書き出し
            if (wmpHeaderBinary == null)
            {
                wdpMS.Dispose();
                bmpMS.Dispose();
                return null;
            }
            wdpMS.Write(wmpHeaderBinary, 0, wmpHeaderBinary.Length);

            try
            {
                // 少しでもサムネイルを見つけやすく。見つからなかったら遡ると見つかる可能性があるので
                ContentBlockHeader cbh = null;
                // Steps back one second at a time until a video block follows the seek position. A
                // negative targetSec skips the loop and yields null.
                for (; targetSec >= 0; targetSec -= 1)
                {
                    // ファイル位置を移動
                    SeekTargetContents(targetSec);

                    // 一番目の映像ブロックを取ってくる
                    cbh = x5cf.FindNextContentById(ContentTypeId.Video, 16);
                    if (cbh != null)
                    {
                        // 画像ブロックを見つけたら抜ける
                        break;
                    }
                }
                if (cbh == null)
                {
                    return null;
                }
                byte[] data = x5cf.ReadNextContentBlock(cbh);
                if (data == null)
                {
                    return null;
                }

                // WDPイメージ読み込み
                wdpMS.Seek(wmpHeaderBinary.Length, SeekOrigin.Begin);
                wdpMS.SetLength(wmpHeaderBinary.Length);

                // The first 128 bytes of the video block are dropped before the payload is
                // appended after the header. A block shorter than 128 bytes makes Write throw, and
                // the catch turns that into a null result.
                wdpMS.Write(data, 128, data.Length - 128);

                // ストリームの位置を戻しておく//
                wdpMS.Seek(0, SeekOrigin.Begin);

                var decoder = new System.Windows.Media.Imaging.WmpBitmapDecoder(wdpMS, System.Windows.Media.Imaging.BitmapCreateOptions.None, System.Windows.Media.Imaging.BitmapCacheOption.Default);

                var src = decoder.Frames[0];

                // Bitmap変換
                BmpBitmapEncoder encoder = new System.Windows.Media.Imaging.BmpBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(src));
                
                // Bmpメモリストリーム初期化
                bmpMS.Seek(0, SeekOrigin.Begin);
                bmpMS.SetLength(0);
                encoder.Save(bmpMS);

                // バッファを参照するImageオブジェクトを作成//
                bmpMS.Seek(0, SeekOrigin.Begin);
                // A Bitmap built from a stream needs that stream to stay open, so it is copied
                // into a new Bitmap, which lets bmpMS be disposed in the finally block.
                using (var tmp = new System.Drawing.Bitmap(bmpMS))
                {
                    ret = new System.Drawing.Bitmap(tmp);
                }
            }
            catch (Exception)
            {
                // Do Nothing
            }
            finally
            {
                wdpMS.Dispose();
                bmpMS.Dispose();
            }
    
            // Any exception during seeking, decoding or conversion leaves ret null.
            return ret;
        }
    }
}
