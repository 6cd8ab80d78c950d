namespace nms_usercontrol_libs.src
{
    /// <summary>
    /// 資料顯示區
    /// </summary>
    public enum DataGridCommand : int
    {
        /// <summary>
        /// Zero is the default for an unset field of this enum, so None marks no command.
        /// </summary>
        None = 0,
        /// <summary>
        /// 設定指令
        /// </summary>
        Setting = 1,
        /// <summary>
        /// 查詢指令
        /// </summary>
        Query = 2,
        /// <summary>
        /// 逾時指令
        /// </summary>
        Timeout = 3,
        /// <summary>
        /// 告警指令
        /// </summary>
        Alarm = 4,
        /// <summary>
        /// 未知
        /// </summary>
        Unknow = 5,
        /// <summary>
        /// Names used by the program: Set is a set (Setting) and Alter a query (Query), so the
        /// commands that the grid raises are the ones the program sends.
        /// </summary>
        Set = Setting,
        Alter = Query,
        Get = 6,
        Notify = 7,
        DataGridRequest = 8
    }

    /// <summary>
    /// Tags of the debug tools' requests, sent as the element's moid.
    /// </summary>
    public enum DataGridTag : ushort
    {
        NMSLIB_GET_SYSCONFIG_RESPONSE = 1
    }

    /// <summary>
    /// These numbers may be stored or compared, so keep each existing value unchanged; Count is the
    /// last value.
    /// </summary>
    public enum DataGridCellStatus : int
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0,
        /// <summary>
        /// 失敗
        /// </summary>
        Failure = 1,
        /// <summary>
        /// 請求
        /// </summary>
        Request = 2,
        /// <summary>
        /// 處理中
        /// </summary>
        Process = 3,
        /// <summary>
        /// 逾時
        /// </summary>
        Timeout = 4,
        /// <summary>
        /// 錯誤
        /// </summary>
        Error = 5,
        /// <summary>
        /// 沒有資料
        /// </summary>
        None = 6,
        /// <summary>
        /// 數量
        /// </summary>
        Count = 7
    }
}
