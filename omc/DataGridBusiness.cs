using System;
using System.Collections.Generic;

using CmccLib.Cmcc;
using nms_database_lib;
using nms_usercontrol_libs.src;
using omc.src;

namespace omc
{
    /// <summary>
    /// Joins the repeater's answers to the parameter grid (RepeaterParaTabs), the database and the
    /// alarm lists, and builds the requests for the moid list and the device type. Main makes a new
    /// instance for each reply, so the moid-list pages gathered so far are kept in a static list
    /// until the last page is in.
    /// </summary>
    public class DataGridBusiness
    {
        /// <summary>
        /// Raised once for each alarm record of a report, after it has been stored.
        /// </summary>
        public event AlarmDataGridBusinessHandler AlarmDataGridEventHandler;

        /// <summary>
        /// Alarm level names by the master moid list's AlarmLevel (0..3). Level 0 raises no alarm;
        /// a status byte of 0 is the clearing of an alarm of the levels 1..3.
        /// </summary>
        private static readonly string[] AlarmLevelNames = { "Clear", "Warning", "Minor", "Major" };

        /// <summary>
        /// Report type (object 0x0141) of an alarm report, and the moid group of the alarm states.
        /// </summary>
        private const byte AlarmReportType = 0x01;
        private const ushort ReportTypeMoid = 0x0141;
        private const int AlarmInfoGroup = 0x300;

        private static List<MonitorObject> mMoidListPages = new List<MonitorObject>();

        private MoidListBusiness mMoidIds = new MoidListBusiness();

        /// <summary>
        /// Fills the three layers of a request to (siteId, subId): the bearer that CmccSocketType
        /// names, npFlag 0x80, the command that NMS_OPS_TYPE names (its values are the command ids)
        /// and ackFlag 0xFF. The caller sets the packet id and the objects.
        /// </summary>
        public void CmccClassInformationInit(uint siteId, byte subId, byte ops, byte socketType, out APLayer ap, out NPLayer np, out MapLayer map)
        {
            ap = new APLayer();
            ap.socketType = (CmccSocketType)socketType;

            np = new NPLayer();
            np.siteId = siteId;
            np.subId = subId;
            np.packetId = 0;
            np.npFlag = 0x80;

            map = new MapLayer();
            map.commandId = ops;
            map.ackFlag = 0xFF;
        }

        /// <summary>
        /// The request for page index of total of the moid list: a query of object 0x0009 whose data
        /// is [total, index]. Returns null when the frame cannot be encoded.
        /// </summary>
        public byte[] GetMoidListPacket(ushort packetId, byte total, byte index, APLayer ap, NPLayer np, MapLayer map)
        {
            MonitorObject listObject = new MonitorObject();
            listObject.Moid = mMoidIds.MoidList;
            listObject.Data = new byte[] { total, index };

            np.packetId = packetId;
            map.commandId = (byte)NMS_OPS_TYPE.OPTIONS;
            map.objects = new MonitorObject[] { listObject };
            return CmccModule.Packet(ap, np, map);
        }

        /// <summary>
        /// The query of the device type, object 0x0003 with one byte (a key into DevType).
        /// </summary>
        public byte[] GetDeviceTypePacket(ushort packetId, APLayer ap, NPLayer np, MapLayer map)
        {
            MonitorObject typeObject = new MonitorObject();
            typeObject.Moid = mMoidIds.MoidType;
            typeObject.Data = new byte[1];

            np.packetId = packetId;
            map.commandId = (byte)NMS_OPS_TYPE.ALTER;
            map.objects = new MonitorObject[] { typeObject };
            return CmccModule.Packet(ap, np, map);
        }

        /// <summary>
        /// Empties the grid and the pages gathered so far, before the first page is requested.
        /// </summary>
        public void CleanMoidListForCmccResponse(RepeaterParaTabs tabs, Site site)
        {
            mMoidListPages.Clear();
            tabs.DataGridViewItemCleanAll();
        }

        /// <summary>
        /// Takes one page of the moid list. After the last page the site's monitor-object table is
        /// saved and shown in the grid.
        /// </summary>
        public void ProcessMoidListForCmccResponse(RepeaterParaTabs tabs, Site site, MapLayer map)
        {
            if (GatherMoidListPage(site, map))
            {
                InitializeDataGridComponentBySite(tabs, site);
            }
        }

        /// <summary>
        /// Gathers the moids of one page (object 0x0009: Data[0] total, Data[1] index from 1, then
        /// each moid in 2 bytes, little-endian). When index reaches total, the site's table is made
        /// anew from the gathered moids (DatabaseBusiness.SaveSiteMonitorObjectTable); true then.
        /// </summary>
        internal bool GatherMoidListPage(Site site, MapLayer map)
        {
            try
            {
                MonitorObject page = map.objects[0];
                byte total = page.Data[0];
                byte index = page.Data[1];
                for (int i = 2; i + 1 < page.Data.Length; i += 2)
                {
                    MonitorObject moidObject = new MonitorObject();
                    moidObject.Moid = (ushort)(page.Data[i] | (page.Data[i + 1] << 8));
                    mMoidListPages.Add(moidObject);
                }
                if (index < total)
                    return false;

                MapLayer listMap = new MapLayer();
                listMap.objects = mMoidListPages.ToArray();
                mMoidListPages.Clear();

                DatabaseBusiness dbBusiness = new DatabaseBusiness();
                dbBusiness.CreateSiteMonitorObjectTable(site.TableName);
                return dbBusiness.SaveSiteMonitorObjectTable(site.TableName, listMap);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Shows the site's monitor-object table in the grid. False when the site has no table or
        /// no rows; the grid is emptied in any case.
        /// </summary>
        public bool InitializeDataGridComponentBySite(RepeaterParaTabs tabs, Site site)
        {
            try
            {
                tabs.DataGridViewItemCleanAll();

                DatabaseBusiness dbBusiness = new DatabaseBusiness();
                List<SiteMoid> siteMoids = dbBusiness.GetSiteMoidListByDatabase(site.SiteId, site.SubId);
                if (siteMoids == null || siteMoids.Count <= 0)
                    return false;

                List<DataGridItem> items = new List<DataGridItem>();
                foreach (SiteMoid siteMoid in siteMoids)
                {
                    if (siteMoid == null)
                        continue;
                    items.Add(new DataGridItem(siteMoid.Level, siteMoid.Length, siteMoid.Readonly, siteMoid.Oid, siteMoid.Unit,
                        siteMoid.Type, siteMoid.Enname, siteMoid.CurrentValue, siteMoid.DateValue));
                }
                tabs.AddRepeaterMonitorParamForDataGridView(items);
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// The answer's objects as grid elements: a query or set reply and a report are Success, a
        /// request fed back on timeout is Timeout.
        /// </summary>
        public List<DataGridElement> RepeaterParamInformationProcess(NPLayer np, MapLayer map, DataGridCommand command)
        {
            List<DataGridElement> elements = new List<DataGridElement>();
            if (map == null || map.objects == null)
                return elements;

            DataGridCellStatus status = DataGridCellStatus.None;
            switch (command)
            {
                case DataGridCommand.Set:
                case DataGridCommand.Alter:
                case DataGridCommand.Notify:
                    status = DataGridCellStatus.Success;
                    break;
                case DataGridCommand.Timeout:
                    status = DataGridCellStatus.Timeout;
                    break;
            }

            foreach (MonitorObject monitorObj in map.objects)
            {
                if (monitorObj == null || monitorObj.Data == null)
                    continue;
                elements.Add(new DataGridElement(monitorObj.Moid, monitorObj.Data.Length, 0, status, monitorObj.Data));
            }
            return elements;
        }

        public void RepeaterParamProcessForDataGridView(RepeaterParaTabs tabs, string siteId, string subId, List<DataGridElement> elements)
        {
            tabs.RepeaterParamProcessForDataGridView(siteId, subId, elements);
        }

        /// <summary>
        /// A report's values go to the reporting site's table, which need not be the site shown.
        /// </summary>
        public void RepeaterNotifyProcessForDataGridView(RepeaterParaTabs tabs, uint siteId, byte subId, List<DataGridElement> elements)
        {
            Site site = Database.GetSiteBySiteId(siteId, subId);
            if (site == null)
                return;
            tabs.RepeaterNotifyProcessForDataGridView(site.TableName, siteId, subId, elements);
        }

        /// <summary>
        /// An alarm report (0x0141 = 0x01) becomes one Alarm per alarm-state object (moid group
        /// 0x300) that the master moid list names with a level 1..3: Data[0] 0 clears it, any other
        /// value raises it at its level. Each is stored in the Alarm table and raised once.
        /// </summary>
        public void AlarmInformationProcess(NPLayer np, MapLayer map)
        {
            try
            {
                bool isAlarmReport = false;
                foreach (MonitorObject monitorObj in map.objects)
                {
                    if (monitorObj != null && monitorObj.Moid == ReportTypeMoid && monitorObj.Data != null &&
                        monitorObj.Data.Length > 0 && monitorObj.Data[0] == AlarmReportType)
                        isAlarmReport = true;
                }
                if (!isAlarmReport)
                    return;

                string siteName = string.Empty;
                string areaName = string.Empty;
                Site site = Database.GetSiteBySiteId(np.siteId, np.subId);
                if (site != null)
                {
                    siteName = site.SiteName;
                    Area area = Database.GetAreaByID(site.AreaID);
                    if (area != null)
                        areaName = area.AreaName;
                }

                foreach (MonitorObject monitorObj in map.objects)
                {
                    if (monitorObj == null || monitorObj.Data == null || monitorObj.Data.Length == 0)
                        continue;
                    if ((monitorObj.Moid & 0xF00) != AlarmInfoGroup)
                        continue;
                    Moid moid = Database.GetMoidByMoid(monitorObj.Moid);
                    if (moid == null || moid.Level <= 0 || moid.Level >= AlarmLevelNames.Length)
                        continue;

                    bool isClear = monitorObj.Data[0] == 0;
                    string level = isClear ? AlarmLevelNames[0] : AlarmLevelNames[moid.Level];
                    string detail = string.Format("0x{0:X4} {1}", monitorObj.Moid, isClear ? "Normal" : "Alarm");
                    Alarm alarm = new Alarm(np.siteId.ToString(), np.subId.ToString(), siteName, moid.Enname, level,
                        areaName, detail, DateTime.Now.ToString());

                    Database.InsertAlarm(alarm);
                    if (AlarmDataGridEventHandler != null)
                        AlarmDataGridEventHandler(alarm);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// The entry of the list with that moid, or null.
        /// </summary>
        public Moid FindMoidFromList(List<Moid> list, ushort moid)
        {
            foreach (Moid item in list)
            {
                if (item != null && item.Oid == moid)
                    return item;
            }
            return null;
        }
    }
}
