namespace media_transporter2.Converter
{
    /// <summary>
    /// Output format of the encoder, passed to it as -o&lt;n&gt;; the file check of Dialog_Regist
    /// passes the same value (-o2).
    /// </summary>
    public enum x5cOutputType
    {
        XML = 2,
    }
}
