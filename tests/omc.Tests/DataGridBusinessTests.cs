/*
 * Database-backed tests of DataGridBusiness. Each test creates a uniquely numbered site with its
 * own MOID table and starts a UDP Repeater for it. Packets pass through a CommunicateBase UDP
 * server, and Exchange sends one request, waits for the answer, unpacks it and requires an answer
 * flag. The tests cover MOID list pages saved into the site table, query answers turned into grid
 * elements, and alarm reports stored and raised. OmcExeResolver installs an assembly-resolution
 * fallback that loads a missing assembly from an .exe of the same name beside the tests.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using CmccLib.Cmcc;
using nms_comm_lib;
using nms_database_lib;
using nms_usercontrol_libs.src;
using RepeaterStandIn;
using Xunit;

namespace omc.Tests
{
    /// <summary>
    /// The program is built as omc.exe, while the test's deps file names omc.dll: load it from the
    /// .exe beside the tests.
    /// </summary>
    internal static class OmcExeResolver
    {
        /// <summary>
        /// A module initializer runs before any other code in the test assembly, so the handler is
        /// in place before any program type is loaded.
        /// </summary>
        [ModuleInitializer]
        internal static void Install()
        {
            // Resolving fires only after normal probing fails; returning null leaves the failure
            // as it was.
            AssemblyLoadContext.Default.Resolving += (context, name) =>
            {
                string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".exe");
                return File.Exists(path) ? context.LoadFromAssemblyPath(path) : null;
            };
        }
    }

    /// <summary>
    /// Test classes in one collection share the database fixture and do not run in parallel with
    /// each other.
    /// </summary>
    [Collection("MariaDB")]
    public class DataGridBusinessTests : IDisposable
    {
        /// <summary>
        /// Site ids start above this value. Interlocked.Increment gives each NewSite call its own
        /// id, starting at 8100001.
        /// </summary>
        private static int _next = 8100000;

        private readonly CommunicateBase _comm = new CommunicateBase();
        private readonly BlockingCollection<CommuEventArgs> _received = new BlockingCollection<CommuEventArgs>();
        private Repeater _repeater;
        private IPEndPoint _repeaterEndPoint;

        public DataGridBusinessTests(MariaDbFixture db)
        {
            _comm.CommunDataReceiveCompleted += (s, e) => _received.Add(e);
            // Port 0 lets the operating system pick the UDP port; the repeater answers to whatever
            // address the request came from.
            Assert.True(_comm.CreateUDPServer(0));
        }

        public void Dispose()
        {
            _comm.Stop();
            // The alarm test never starts a repeater, so _repeater can still be null here.
            if (_repeater != null)
                _repeater.Stop();
        }

        private void StartRepeater(Site site, int pageSize, params KeyValuePair<ushort, byte[]>[] table)
        {
            _repeater = new Repeater(site.SiteId, site.SubId, 7, table, pageSize);
            _repeater.StartUdp(0);
            _repeaterEndPoint = new IPEndPoint(IPAddress.Loopback, _repeater.Port);
        }

        // Sends a request as main's SendTo does for a UDP site and unpacks the answer.
        private void Exchange(byte[] request, out APLayer ap, out NPLayer np, out MapLayer map)
        {
            // A null request here means packing failed, and that is reported before any send.
            Assert.NotNull(request);
            Assert.True(_comm.Send(request, new CommuEventArgs(request, _repeaterEndPoint)));
            CommuEventArgs e;
            // The answer is taken from the received queue, with a five-second limit.
            Assert.True(_received.TryTake(out e, 5000), "no answer");
            ap = new APLayer();
            np = new NPLayer();
            map = new MapLayer();
            Assert.Equal(CmccUnpacketResult.Success, CmccModule.Unpacket(e.Data, ref ap, ref np, ref map));
            // Every answer must carry ackFlag 0x00; the unpacked layers replace the caller's.
            Assert.Equal((byte)0x00, map.ackFlag);
        }

        private static KeyValuePair<ushort, byte[]> Param(ushort moid, params byte[] value)
        {
            return new KeyValuePair<ushort, byte[]>(moid, value);
        }

        private static Site NewSite(int areaId)
        {
            Site site = new Site();
            site.SiteId = (uint)System.Threading.Interlocked.Increment(ref _next);
            site.SubId = 0x01;
            site.AreaID = areaId;
            site.SiteName = "Dgb " + site.SiteId;
            site.IPAddress = "127.0.0.1";
            // The table name adds the site id and the current tick count in hex, so repeated runs
            // do not collide with tables left by earlier ones.
            site.TableName = "dgb" + site.SiteId + "_" + DateTime.Now.Ticks.ToString("X");
            Assert.True(Database.CreateSiteMoidTable(site.TableName));
            Assert.True(Database.SiteInsert(site));
            return site;
        }

        private static void MasterMoid(ushort oid, int level, int length, string name)
        {
            // The master MOID row is inserted only when absent, so repeated runs reuse it.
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
        public void MoidListPagesFromTheRepeaterFillTheSiteTable()
        {
            Site site = NewSite(0);
            ushort[] moids = { 0x04E1, 0x04E2, 0x04E3, 0x04E4, 0x04E5 };
            foreach (ushort moid in moids)
                MasterMoid(moid, 0, 1, "Dgb Param " + moid);
            // A row of an earlier list is gone once the new list is saved.
            Assert.True(Database.InsertSiteMoidItem(site.TableName, new SiteMoid(0, 1, false, 0x0003, "", "UINT", "Device Type", "", "")));
            // A page size of 2 makes the five MOIDs arrive in three pages, each parameter set to
            // 0x01.
            StartRepeater(site, 2, moids.Select(m => Param(m, 0x01)).ToArray());

            DataGridBusiness business = new DataGridBusiness();
            APLayer ap;
            NPLayer np;
            MapLayer map;
            business.CmccClassInformationInit(site.SiteId, site.SubId, (byte)NMS_OPS_TYPE.OPTIONS, (byte)CmccSocketType.Udp, out ap, out np, out map);
            // The first request asks for page 1 of 1 with packet id 1; the answer reveals the real
            // page count.
            byte[] request = business.GetMoidListPacket(1, 1, 1, ap, np, map);
            int pages = 0;
            while (true)
            {
                Exchange(request, out ap, out np, out map);
                pages++;
                byte total = map.objects[0].Data[0];
                byte index = map.objects[0].Data[1];
                // GatherMoidListPage saves the list only when the page index equals the page
                // count, and returns true only then.
                bool saved = business.GatherMoidListPage(site, map);
                Assert.Equal(index == total, saved);
                if (saved)
                    break;
                // The next page, as main asks for it.
                np.packetId++;
                np.npFlag = 0x80;
                map.ackFlag = 0xFF;
                request = business.GetMoidListPacket(np.packetId, total, (byte)(index + 1), ap, np, map);
            }

            Assert.Equal(3, pages);
            // After saving, the table holds exactly the five listed MOIDs; the 0x0003 row inserted
            // beforehand is gone.
            Assert.Equal(moids, Database.GetSiteMoidAll(site.TableName).Select(m => m.Oid).OrderBy(m => m));
        }

        [Fact]
        public void QueryRequestGetsItsValuesBackAsGridElements()
        {
            Site site = NewSite(0);
            StartRepeater(site, 100, Param(0x0101, 0x11, 0x22), Param(0x0401, 1, 2, 3, 4));

            DataGridBusiness business = new DataGridBusiness();
            APLayer ap;
            NPLayer np;
            MapLayer map;
            business.CmccClassInformationInit(site.SiteId, site.SubId, (byte)NMS_OPS_TYPE.ALTER, (byte)CmccSocketType.Udp, out ap, out np, out map);
            map.objects = new[] { Obj(0x0101, 0, 0), Obj(0x0401, 0, 0, 0, 0) };
            // Packet id 40 identifies this request when its layers are fed back on timeout.
            np.packetId = 40;
            byte[] request = CmccModule.Packet(ap, np, map);

            // A request fed back on timeout gives its own rows, marked Timeout.
            List<DataGridElement> timeout = business.RepeaterParamInformationProcess(np, map, DataGridCommand.Timeout);
            Assert.Equal(new[] { DataGridCellStatus.Timeout, DataGridCellStatus.Timeout }, timeout.Select(t => t.Status));

            // Exchange replaces np and map with the answer's layers.
            Exchange(request, out ap, out np, out map);
            Assert.Equal((byte)0x02, map.commandId);
            List<DataGridElement> elements = business.RepeaterParamInformationProcess(np, map, DataGridCommand.Alter);

            Assert.Equal(new ushort[] { 0x0101, 0x0401 }, elements.Select(e => e.Moid));
            Assert.Equal(new byte[] { 0x11, 0x22 }, elements[0].Data);
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, elements[1].Data);
            // Length is each value's byte count: 2 for 0x0101 and 4 for 0x0401.
            Assert.Equal(new[] { 2, 4 }, elements.Select(e => e.Length));
            Assert.All(elements, e => Assert.Equal(DataGridCellStatus.Success, e.Status));
        }

        [Fact]
        public void AlarmReportIsStoredAndRaisedOncePerAlarmState()
        {
            // The area is read back by name to get the ID the database gave it.
            Assert.True(Database.InsertArea(new Area(81, 0, "Dgb Area", DateTime.Now.ToString())));
            Area area = Database.GetAreaByName("Dgb Area");
            Site site = NewSite(area.ID);
            // The alarm levels differ: 3 for 0x03E1, 1 for 0x03E2 and 0 for 0x03E3. The level-0
            // MOID is expected never to be raised.
            MasterMoid(0x03E1, 3, 1, "Dgb Power Alarm");
            MasterMoid(0x03E2, 1, 1, "Dgb Door Alarm");
            MasterMoid(0x03E3, 0, 1, "Dgb No Level");

            DataGridBusiness business = new DataGridBusiness();
            List<Alarm> raised = new List<Alarm>();
            // Every alarm the business raises is collected in order.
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

            // Changing the 0x0141 value from 3 to 1 makes the same states an alarm report.
            map.objects[0] = Obj(0x0141, 0x01);
            business.AlarmInformationProcess(np, map);

            // 0x03E1 at 1 is raised as Major and 0x03E2 at 0 as Clear, while 0x03E3 is skipped;
            // each alarm is raised once.
            Assert.Equal(new[] { "Dgb Power Alarm/Major", "Dgb Door Alarm/Clear" }, raised.Select(a => a.AlarmName + "/" + a.AlarmLevel));
            // GetAlarmAll returns alarms of every site, so rows are filtered by this site's id as
            // text.
            List<Alarm> stored = Database.GetAlarmAll().Where(a => a.SiteId == site.SiteId.ToString()).ToList();
            Assert.Equal(raised.Select(a => a.AlarmName + "/" + a.AlarmLevel), stored.Select(a => a.AlarmName + "/" + a.AlarmLevel));
            Assert.All(stored, a => Assert.Equal(site.SubId.ToString(), a.SubId));
            Assert.All(stored, a => Assert.Equal(site.SiteName, a.SiteName));
            Assert.All(stored, a => Assert.Equal("Dgb Area", a.AlarmArea));
        }
    }
}
