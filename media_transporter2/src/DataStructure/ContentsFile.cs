/*
 * Holds one record tying a converted output file to its source through SourceFileId. It keeps the
 * encode state, output size, resize mode, last result code and screen orientation, and serializes
 * them as a data contract together with the fields inherited from RecordBase. The state changes
 * only through SetEncodeState, which calls the inherited OnModified only when a conversion reaches
 * Encoded. IsEncodeRequired and IsErrorState sort the current state into "needs encoding" and
 * "failed". Direction merges the older Vertical flag with the newer ScreenDirection value.
 */
using System;
using System.Runtime.Serialization;

namespace media_transporter2.DataStructure
{
    /// <summary>
    /// ファイル情報（変換待ちなど）を管理するためのクラス
    /// </summary>
    [DataContract]
    public class ContentsFile : RecordBase
    {
        [DataMember(Order = 10)]
        public int SourceFileId;

        /// <summary>
        /// Serialized under the name State, matching the read-only State property. Within this
        /// class only the constructor and SetEncodeState assign it.
        /// </summary>
        [DataMember(Order = 11, Name = "State")]
        protected EncodeState state;
        [DataMember(Order = 13)]
        public int Width;
        [DataMember(Order = 14)]
        public int Height;
        [DataMember(Order = 15)]
        public ResizeMode ResizeMode;
        [DataMember(Order = 16)]
        public uint EncodeResult;
        [DataMember(Order = 16)]
        public bool Vertical;
        [DataMember(Order = 17)]
        public Direction ScreenDirection;

        /// <summary>
        /// 転送時のファイル名を取得します
        /// </summary>
        public string Filename
        {
            get
            {
                // The id is zero-padded to six digits, so id 42 gives "000042.x5c". A negative id
                // keeps its sign, so the default -1 gives "-000001.x5c".
                return string.Format("{0:D6}.x5c", id);
            }
        }
        /// <summary>
        /// contentの状態を取得します
        /// </summary>
        [IgnoreDataMember]
        public EncodeState State
        {
            get
            {
                return state;
            }
        }
        /// <summary>
        /// LastModifiedと同等。エンコード活動時間の記録。
        /// </summary>
        [IgnoreDataMember]
        public DateTime EncodeTimestamp
        {
            get
            {
                // Reads and writes the inherited lastModified field directly, so no separate
                // encode time is stored and setting one changes the other.
                return lastModified;
            }
            set
            {
                lastModified = value;
            }
        }

        public ContentsFile()
        {
            // An id of -1 and a MinValue timestamp are the defaults until an id or an encode time
            // is assigned.
            id = -1;
            state = EncodeState.None;
            Width = 0;
            Height = 0;
            lastModified = DateTime.MinValue;
            Vertical = false;
            ScreenDirection = Direction.None;
        }

        /// <summary>
        /// contentの状態を変更します
        /// </summary>
        /// <param name="newState"></param>
        public void SetEncodeState(EncodeState newState, uint resultCode)
        {
            state = newState;
            // Only a change to Encoded calls OnModified. Failed, canceled and all other states do
            // not call it.
            if (newState == EncodeState.Encoded)
            {
                OnModified();
            }

            // The result code is stored for every new state, after OnModified has run in the
            // Encoded case.
            EncodeResult = resultCode;
        }

        /// <summary>
        /// エンコードが必要な状態かを取得します
        /// </summary>
        public bool IsEncodeRequired
        {
            get
            {
                // WebCaptureFail counts both as needing encoding and as an error state, so a
                // failed capture stays in the encode set. A stopped conversion (Canceled) waits
                // for the next one.
                switch (state)
                {
                    case EncodeState.None:
                    case EncodeState.SourceUpdated:
                    case EncodeState.Canceled:
                    case EncodeState.WebCaptureFail:
                        return true;
                    // Every other state returns false, including Encoded and every error state
                    // except WebCaptureFail, so those records are not picked up for encoding.
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// エラー状態かを取得します
        /// </summary>
        public bool IsErrorState
        {
            get
            {
                // WebCaptureFail is the only state that also appears in IsEncodeRequired. Canceled
                // is not treated as an error.
                switch (state)
                {
                    case EncodeState.Failed:
                    case EncodeState.VideoNotSupport:
                    case EncodeState.VideoFpsOver:
                    case EncodeState.AudioNsSampleRate:
                    case EncodeState.AudioNsSampleBits:
                    case EncodeState.AudioNsChannels:
                    case EncodeState.DRMError:
                    case EncodeState.Timeout:
                    case EncodeState.FileSizeOver:
                    case EncodeState.SourceFileLost:
                    case EncodeState.DiskFull:
                    case EncodeState.AccessError:
                    case EncodeState.NotSupport:
                    case EncodeState.WebCaptureFail:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// 画面の向きを返す
        /// </summary>
        public Direction Direction
        {
            get
            {
                // None means ScreenDirection was never set, as in records that carry only the
                // Vertical flag. In that case Vertical true maps to Right and false maps to
                // Normal.
                if (ScreenDirection == Direction.None)
                {
                    // Vertical from version 6.0
                    return Vertical ? Direction.Right : Direction.Normal;
                }
                else
                {
                    // From version 6.1 - 
                    return ScreenDirection;
                }
            }
        }

        public override string ToString()
        {
            return string.Format("Contents[{0}] -> Src[#{1}] State={2}", id, SourceFileId, state);
        }

        /// <summary>
        /// i-16機器に転送する際のファイル名を取得する
        /// </summary>
        /// <param name="prefix"></param>
        /// <returns></returns>
        public string GetFilenameWithPrefix(string prefix)
        {
            // With prefix "A" and id 7 this returns "A-000007.x5c".
            return prefix + "-" + Filename;
        }

    }
}
