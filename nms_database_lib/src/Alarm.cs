using System;

namespace nms_database_lib
{
    /// <summary>
    /// One alarm raised by a site or its sub-device. Level, time and area are free strings, so no
    /// ordering or range is enforced here.
    /// </summary>
    public class Alarm
    {
        /// <summary>
        /// 告警ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 站点ID
        /// </summary>
        public String SiteId { get; set; }

        /// <summary>
        /// 终端ID
        /// </summary>
        public String SubId { get; set; }

        /// <summary>
        /// 站点名称
        /// </summary>
        public String SiteName { get; set; }

        /// <summary>
        /// 告警名称
        /// </summary>
        public String AlarmName { get; set; }

        /// <summary>
        /// 告警级别
        /// </summary>
        public String AlarmLevel { get; set; }

        /// <summary>
        /// 告警区域
        /// </summary>
        public String AlarmArea { get; set; }

        /// <summary>
        /// 告警详情
        /// </summary>
        public String AlarmDetail { get; set; }

        /// <summary>
        /// 告警时间
        /// </summary>
        public String AlarmTime { get; set; }

        /// <summary>
        /// 告警构造函数
        /// </summary>
        /// <param name="siteid">站点ID</param>
        /// <param name="subid">子设备ID</param>
        /// <param name="siteName">站点名称</param>
        /// <param name="name">告警名称</param>
        /// <param name="level">告警级别</param>
        /// <param name="area">告警所在区域</param>
        /// <param name="detail">告警详情</param>
        /// <param name="time">告警时间</param>
        public Alarm(String siteid, String subid, String siteName, String name, String level, String area, String detail, String time)
        {
            // ID is not set by this constructor and stays 0 for alarms not yet stored.
            SiteId = siteid;
            SubId = subid;
            AlarmName = name;
            AlarmTime = time;
            AlarmLevel = level;
            AlarmArea = area;
            SiteName = siteName;
            AlarmDetail = detail;
        }

        /// <summary>
        /// 告警构造函数
        /// </summary>
        /// <param name="id">表内ID</param>
        /// <param name="siteid">站点ID</param>
        /// <param name="subid">子设备ID</param>
        /// <param name="siteName">站点名称</param>
        /// <param name="name">告警名称</param>
        /// <param name="level">告警级别</param>
        /// <param name="area">告警所在区域</param>
        /// <param name="detail">告警详情</param>
        /// <param name="time">告警时间</param>
        public Alarm(int id, String siteid, String subid, String siteName, String name, String level, String area, String detail, String time)
        {
            // Constructor for alarms read back from the table, where the ID is known.
            ID = id;
            SiteId = siteid;
            SubId = subid;
            AlarmName = name;
            AlarmTime = time;
            AlarmLevel = level;
            AlarmArea = area;
            SiteName = siteName;
            AlarmDetail = detail;
        }

        /// <summary>
        /// 告惊拷贝
        /// </summary>
        /// <returns>新的克隆体</returns>
        public Alarm Clone()
        {
            // Argument order must match the constructor: ID first, then site, sub-device, site
            // name, name, level, area, detail, time. Swapping two strings would compile silently.
            // Alarm has no Copy method.
            return new Alarm(this.ID, this.SiteId, this.SubId, this.SiteName, this.AlarmName, this.AlarmLevel, this.AlarmArea, this.AlarmDetail, this.AlarmTime);
        }               
    }
}
