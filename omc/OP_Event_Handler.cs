namespace omc
{
    /// <summary>
    /// Carries a single Alarm record to a handler.
    /// </summary>
    public delegate void AlarmDataGridBusinessHandler(nms_database_lib.Alarm alarm);
}
