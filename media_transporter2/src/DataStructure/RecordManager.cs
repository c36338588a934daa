/*
 * Base record shared by the data managers: a write-once id and name, a reference counter and a
 * last-modified stamp, all serialized, plus two exception types for unreadable project files.
 * Managers use the counter to refuse removing records still in use and OnModified to stamp each
 * change.
 */
using System;
using System.Runtime.Serialization;

namespace media_transporter2.DataStructure
{
    /// <summary>
    /// プロジェクトファイルのフォーマットに対する例外
    /// </summary>
    /// <remarks>プロジェクトファイルが読み込めない理由を説明するために投げられる例外</remarks>
    public class InvalidProjectFileFormatException : System.Exception
    {
    }

    /// <summary>
    /// サポートしていないプロジェクトファイルバージョンに対する例外
    /// </summary>
    /// <remarks>プロジェクトファイルのバージョンが入力可能範囲に無いことを説明するために投げられる例外</remarks>
    public class UnsupportedProjectFileVersion : System.Exception
    {
    }

    /// <summary>
    /// レコード情報基底クラス
    /// </summary>
    [DataContract]
    public abstract class RecordBase
    {
        #region property
        /// <summary>
        /// The Id setter succeeds only while this is -1, but this constructor leaves it at 0, so a
        /// derived constructor must set -1 itself, as ContentsProgram does.
        /// </summary>
        [DataMember( Order = 1 )] protected int id;
        [DataMember( Order = 2 )] protected string name;

        /// <summary>
        /// レコードは現在どこかから参照されているかを示すカウンター
        /// </summary>
        [DataMember( Order = 3 )] protected int ReferenceCounter;
        [DataMember( Order = 4 )] protected DateTime lastModified;
        #endregion

        #region Managed Interface
        public virtual int Id
        {
            get { return id; }
            set
            {
                if( id != -1 ) {
                    throw new System.Exception( "ID has already set. This field is write once only." );
                }
                id = value;
            }
        }

        public virtual string Name
        {
            get { return name; }
            set
            {
                // Setting is allowed while the name is null or empty; once it is non-empty, any
                // later set throws.
                if( string.IsNullOrEmpty( name ) == false ) {
                    throw new System.Exception( "Name has already set. This field is write once only." );
                }
                name = value;
            }
        }
        #endregion



        public RecordBase ()
        {
            ReferenceCounter = 0;
            // MinValue means the record has not yet been stamped by OnModified.
            lastModified = DateTime.MinValue;
        }

        /// <summary>
        /// 自身への参照カウンタを加算する
        /// </summary>
        /// <returns>参照カウント結果</returns>
        public int AddReference ()
        {
            return ++ReferenceCounter;
        }

        /// <summary>
        /// Save uses this to carry a count across replacing a record; negative values throw, and
        /// the new count is returned.
        /// </summary>
        public int SetReference ( int count )
        {
            if( count < 0 ) {
                throw new InvalidOperationException( string.Format(
                    "Reference Counter tryed to set {1}. must 0 or higher.\r\n{0}",
                    this.ToString(), count ) );
            }
            return ReferenceCounter = count;
        }

        /// <summary>
        /// 自身への参照カウンタを減算する
        /// </summary>
        /// <returns>参照カウント結果</returns>
        public int RemoveReference ()
        {
            // Keeps the counter from going below zero; a call at zero throws instead of
            // decrementing.
            if( ReferenceCounter <= 0 ) {
                throw new InvalidOperationException( string.Format(
                    "Reference Counter is already Zero.\r\n{0}", this.ToString() ) );
            }
            return --ReferenceCounter;
        }


        /// <summary>
        /// 参照カウンタを参照する
        /// </summary>
        /// <returns>参照カウント</returns>
        public int QueryReference ()
        {
            return ReferenceCounter;
        }

        /// <summary>
        /// 最終更新日時を返す
        /// </summary>
        public virtual DateTime LastModified
        {
            get { return lastModified; }
        }


        /// <summary>
        /// 更新時点日時を記憶する
        /// </summary>
        public virtual void OnModified ()
        {
            // Local time, not UTC.
            lastModified = DateTime.Now;
        }


        /// <summary>
        /// デバッグ情報出力用オブジェクト文字列を返す
        /// </summary>
        /// <returns>オブジェクト情報文字列</returns>
        public override string ToString ()
        {

            return string.Format( "ID={0} Name={1}", this.id, this.name );
        }
    }
}
