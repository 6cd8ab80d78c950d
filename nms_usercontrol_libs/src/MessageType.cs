namespace nms_usercontrol_libs.src
{
    /// <summary>
    /// MessageBox提示類別
    /// </summary>
    public enum MessageType : int
    {
        /// <summary>
        /// Zero is the default for an unset field, so None means no message category; the remaining
        /// values may be compared as integers.
        /// </summary>
        None = 0,
        /// <summary>
        /// 主要
        /// </summary>
        Major = 1,
        /// <summary>
        /// 小心
        /// </summary>
        Minor = 2,
        /// <summary>
        /// 錯誤
        /// </summary>
        Error = 3,
        /// <summary>
        /// 警告
        /// </summary>
        Warning = 4,
        /// <summary>
        /// 信息
        /// </summary>
        Information = 5,
        /// <summary>
        /// 清除
        /// </summary>
        Clear = 6,
        /// <summary>
        /// 傳送
        /// </summary>
        Send = 7,
        /// <summary>
        /// 接收
        /// </summary>
        Receive = 8,
        /// <summary>
        /// Short names used by the program: the same values as above.
        /// </summary>
        INF = Information,
        WAR = Warning,
        ERR = Error,
        SND = Send,
        RCV = Receive,
        Valid = 9,
        Alarm = 10
    }
}
