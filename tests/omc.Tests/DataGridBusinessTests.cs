using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using CmccLib.Cmcc;
using nms_database_lib;
using nms_usercontrol_libs.src;
using omc;
using Xunit;

namespace omc.Tests
{
    /// <summary>
    /// The program is built as omc.exe, while the test's deps file names omc.dll: load it from the
    /// .exe beside the tests.
    /// </summary>
    internal static class OmcExeResolver
    {
        [ModuleInitializer]
        internal static void Install()
        {
            AssemblyLoadContext.Default.Resolving += (context, name) =>
            {
                string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".exe");
                return File.Exists(path) ? context.LoadFromAssemblyPath(path) : null;
            };
        }
    }

    [Collection("MariaDB")]
    public class DataGridBusinessTests
    {
        private static int _next = 8100000;

        public DataGridBusinessTests(MariaDbFixture db)
        {
        }

        private static Site NewSite(int areaId)
        {
            Site site = new Site();
            site.SiteId = (uint)System.Threading.Interlocked.Increment(ref _next);
            site.SubId = 0x01;
            site.AreaID = areaId;
            site.SiteName = "Dgb " + site.SiteId;
            site.IPAddress = "127.0.0.1";
            site.TableName = "dgb" + site.SiteId + "_" + DateTime.Now.Ticks.ToString("X");
            Assert.True(Database.CreateSiteMoidTable(site.TableName));
            Assert.True(Database.SiteInsert(site));
            return site;
        }

        private static void MasterMoid(ushort oid, int level, int length, string name)
        {
            if (!Database.ExistingMoid(oid))
                Assert.True(Database.InsertMoid(new Moid(0, level, length, false, oid, "", "UINT", name, "", "", "")));
        }

        private static MonitorObject Obj(ushort moid, params byte[] data)
        {
            MonitorObject obj = new MonitorObject();
            obj.Moid = moid;
            obj.Data = data;
            return obj;
        }

        [Fact]
        public void AlarmReportIsStoredAndRaisedOncePerAlarmState()
        {
            Assert.True(Database.InsertArea(new Area(81, 0, "Dgb Area", DateTime.Now.ToString())));
            Area area = Database.GetAreaByName("Dgb Area");
            Site site = NewSite(area.ID);
            MasterMoid(0x03E1, 3, 1, "Dgb Power Alarm");
            MasterMoid(0x03E2, 1, 1, "Dgb Door Alarm");
            MasterMoid(0x03E3, 0, 1, "Dgb No Level");

            DataGridBusiness business = new DataGridBusiness();
            List<Alarm> raised = new List<Alarm>();
            business.AlarmDataGridEventHandler += new AlarmDataGridBusinessHandler(alarm => raised.Add(alarm));

            NPLayer np = new NPLayer();
            np.siteId = site.SiteId;
            np.subId = site.SubId;
            np.npFlag = 0x80;
            MapLayer map = new MapLayer();
            map.commandId = 0x01;
            map.ackFlag = 0xFF;
            // A patrol report (0x0141 = 3) carries the same states but raises nothing.
            map.objects = new[] { Obj(0x0141, 0x03), Obj(0x03E1, 0x01), Obj(0x03E2, 0x00), Obj(0x03E3, 0x01) };
            business.AlarmInformationProcess(np, map);
            Assert.Empty(raised);

            map.objects[0] = Obj(0x0141, 0x01);
            business.AlarmInformationProcess(np, map);

            Assert.Equal(new[] { "Dgb Power Alarm/Major", "Dgb Door Alarm/Clear" }, raised.Select(a => a.AlarmName + "/" + a.AlarmLevel));
            List<Alarm> stored = Database.GetAlarmAll().Where(a => a.SiteId == site.SiteId.ToString()).ToList();
            Assert.Equal(raised.Select(a => a.AlarmName + "/" + a.AlarmLevel), stored.Select(a => a.AlarmName + "/" + a.AlarmLevel));
            Assert.All(stored, a => Assert.Equal(site.SubId.ToString(), a.SubId));
            Assert.All(stored, a => Assert.Equal(site.SiteName, a.SiteName));
            Assert.All(stored, a => Assert.Equal("Dgb Area", a.AlarmArea));
        }
    }
}
