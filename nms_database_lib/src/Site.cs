/*
 * Holds one site's twenty values as plain settable properties, with no checks on any of them. The
 * full constructor sets thirteen of them, leaving SiteType, CommMode, CreateDate, sProtocol,
 * SiteName, sAddress and sFactory at zero or null until assigned. Copy overwrites every property
 * from another Site, and Clone builds an empty Site and copies this one into it.
 */
using System;

namespace nms_database_lib
{
    /// <summary>
    /// 站点(直放站)信息, one row of the Site table (SiteColumn order).
    /// </summary>
    public class Site
    {
        public int ID { get; set; }
        public int PID { get; set; }
        public int AreaID { get; set; }
        public int SiteIndex { get; set; }
        public uint SiteId { get; set; }
        public byte SubId { get; set; }
        public byte DeviceType { get; set; }
        public byte SiteType { get; set; }
        public byte CommMode { get; set; }
        public string ModelNumber { get; set; }
        public string CommName { get; set; }
        public string CreateDate { get; set; }
        public string Telphone { get; set; }
        public string sProtocol { get; set; }
        public string SiteName { get; set; }
        public string sAddress { get; set; }
        public string sFactory { get; set; }
        public string IPAddress { get; set; }
        public ushort Port { get; set; }
        public string TableName { get; set; }

        /// <summary>
        /// Leaves every property at its default, so numbers are 0 and strings null; Clone starts
        /// from this before copying.
        /// </summary>
        public Site()
        { }

        /// <summary>
        /// Parameter order differs from property order: ipAddress and port come right after
        /// deviceType, ahead of modelNumber, telphone and commName, so positional calls must follow
        /// this list.
        /// </summary>
        public Site(int id, int pid, int areaId, int siteIndex, uint siteId, byte subId, byte deviceType,
            string ipAddress, ushort port, string modelNumber, string telphone, string commName, string tableName)
        {
            ID = id;
            PID = pid;
            AreaID = areaId;
            SiteIndex = siteIndex;
            SiteId = siteId;
            SubId = subId;
            DeviceType = deviceType;
            IPAddress = ipAddress;
            Port = port;
            ModelNumber = modelNumber;
            Telphone = telphone;
            CommName = commName;
            TableName = tableName;
        }

        /// <summary>
        /// 复制函数
        /// </summary>
        public void Copy(Site other)
        {
            // Assigns all twenty properties one by one; a property later added to Site is lost by
            // Copy and Clone unless assigned here too. A null other throws NullReferenceException
            // on this first read, before anything changes.
            ID = other.ID;
            PID = other.PID;
            AreaID = other.AreaID;
            SiteIndex = other.SiteIndex;
            SiteId = other.SiteId;
            SubId = other.SubId;
            DeviceType = other.DeviceType;
            SiteType = other.SiteType;
            CommMode = other.CommMode;
            ModelNumber = other.ModelNumber;
            CommName = other.CommName;
            CreateDate = other.CreateDate;
            Telphone = other.Telphone;
            sProtocol = other.sProtocol;
            SiteName = other.SiteName;
            sAddress = other.sAddress;
            sFactory = other.sFactory;
            IPAddress = other.IPAddress;
            Port = other.Port;
            TableName = other.TableName;
        }

        /// <summary>
        /// 克隆函数
        /// </summary>
        public Site Clone()
        {
            // The result equals this Site value for value but is a separate object, so setting a
            // property on either leaves the other unchanged.
            Site site = new Site();
            site.Copy(this);
            return site;
        }
    }
}
