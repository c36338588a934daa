namespace media_transporter2.SourceMedia {

    /// <summary>
    /// 可用性判定用结果
    /// </summary>
    enum PptConv_Availability {
        /// <summary>
        /// 態判定できない
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// 利用可能である
        /// </summary>
        Available = 1,
        /// <summary>
        /// 利用には向かない
        /// </summary>
        NotAvailable = 2,
    } // enum PptConv_Availability
} // namespace media_transporter2.SourceMedia
