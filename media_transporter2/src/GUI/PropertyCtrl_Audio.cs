namespace media_transporter2.GUI
{
    #region 使用するクラスの定義
    using media_transporter2.DataStructure;
    #endregion

    #region クラスの定義
    ///----------------------------------------------------------------------
    /// <summary>
    ///		プロパティビューの音声設定のユーザーコントロールの実装クラスです。
    ///		Audio takes the same setting as video (a fixed play time, multi-layer projects
    ///		only), so the video control is reused; Dialog_FileProperty tells the two apart by
    ///		their exact type.
    /// </summary>
    ///----------------------------------------------------------------------
    public class PropertyCtrl_Audio : PropertyCtrl_Video
    {
        #region 構築
        public PropertyCtrl_Audio( ContentsMap contents, bool multiLayer )
            : base( contents, multiLayer )
        {
        }
        #endregion
    }
    #endregion
}
