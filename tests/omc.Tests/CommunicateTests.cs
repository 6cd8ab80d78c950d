using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using CmccLib.Cmcc;
using nms_comm_lib;
using RepeaterStandIn;
using Xunit;

namespace omc.Tests
{
    // CommunicateBase (nms_comm_lib) with CmccModule against the repeater stand-in on 127.0.0.1.
    public class CommunicateTests : IDisposable
    {
        /// <summary>
        /// The repeaters are built with this site and sub id, so requests addressed with them are
        /// answered.
        /// </summary>
        const uint Site = 0x01020304;
        const byte Sub = 0xFF;
        /// <summary>
        /// Milliseconds, used both for taking from the queue and as the repeater's wait for an
        /// alarm acknowledgement.
        /// </summary>
        const int Wait = 5000;

        readonly CommunicateBase comm = new CommunicateBase();
        /// <summary>
        /// The sender is kept beside the event args because the TCP test casts it to TcpObject to
        /// bind the connection to a site.
        /// </summary>
        readonly BlockingCollection<Tuple<object, CommuEventArgs>> received = new BlockingCollection<Tuple<object, CommuEventArgs>>();
        /// <summary>
        /// Every repeater made by NewRepeater is recorded so Dispose can stop it.
        /// </summary>
        readonly List<Repeater> repeaters = new List<Repeater>();
        /// <summary>
        /// Incremented per Request, so consecutive requests carry distinct packet ids that Answer
        /// matches replies against.
        /// </summary>
        ushort packetId = 1;

        public CommunicateTests()
        {
            // The handler is attached before any server is created, so no frame can arrive
            // unobserved.
            this.comm.CommunDataReceiveCompleted += (s, e) => this.received.Add(Tuple.Create(s, e));
        }

        public void Dispose()
        {
            this.comm.Stop();
            foreach (Repeater r in this.repeaters)
                r.Stop();
        }

        static int FreePort()
        {
            // Port 0 lets the operating system choose an unused port. The listener is stopped at
            // once so CommunicateBase can bind that number itself.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        Repeater NewRepeater(int pageSize = 100)
        {
            // Device type 7 is what the repeater answers for MOID 0x0003. With the default page
            // size of 100, all five MOIDs fit in one list page, and a page size of 2 needs three
            // pages.
            Repeater r = new Repeater(Site, Sub, 7, new[]
            {
                new KeyValuePair<ushort, byte[]>(0x0101, new byte[] { 0x11, 0x22 }),
                new KeyValuePair<ushort, byte[]>(0x0102, new byte[] { 0x05 }),
                new KeyValuePair<ushort, byte[]>(0x0301, new byte[] { 0x00 }),
                new KeyValuePair<ushort, byte[]>(0x0401, new byte[] { 1, 2, 3, 4 }),
                new KeyValuePair<ushort, byte[]>(0x0402, new byte[] { 9 }),
            }, pageSize);
            this.repeaters.Add(r);
            return r;
        }

        static MonitorObject Obj(ushort moid, params byte[] data)
        {
            return new MonitorObject { Moid = moid, Data = data };
        }

        /// <summary>
        /// npFlag 0x80 and ackFlag 0xFF mark the frame as a request. Answer later requires the
        /// reply to carry 0x00 in both.
        /// </summary>
        byte[] Request(CmccSocketType type, byte command, params MonitorObject[] objects)
        {
            return CmccModule.Packet(new APLayer { socketType = type },
                new NPLayer { siteId = Site, subId = Sub, packetId = this.packetId++, npFlag = 0x80 },
                new MapLayer { commandId = command, ackFlag = 0xFF, objects = objects });
        }

        Tuple<object, CommuEventArgs> Next()
        {
            Tuple<object, CommuEventArgs> item;
            // A missing frame fails the test with "nothing received" after Wait instead of
            // blocking forever.
            Assert.True(this.received.TryTake(out item, Wait), "nothing received");
            return item;
        }

        // Takes the next received frame, checks it answers the request and returns its objects.
        MonitorObject[] Answer(byte[] request, byte command, out CommuEventArgs e)
        {
            // The request is unpacked only to learn its packet id. ap is reused for the reply
            // since only its NP and Map layers are checked.
            APLayer ap = new APLayer(); NPLayer rq = new NPLayer(); MapLayer rm = new MapLayer();
            Assert.Equal(CmccUnpacketResult.Success, CmccModule.Unpacket(request, ref ap, ref rq, ref rm));
            e = this.Next().Item2;
            Assert.False(e.IsReceive);
            NPLayer np = new NPLayer(); MapLayer map = new MapLayer();
            Assert.Equal(CmccUnpacketResult.Success, CmccModule.Unpacket(e.Data, ref ap, ref np, ref map));
            // Because the reply must echo the request's packet id, a stale reply from an earlier
            // request fails here.
            Assert.Equal(rq.packetId, np.packetId);
            Assert.Equal((byte)0x00, np.npFlag);
            Assert.Equal((byte)0x00, map.ackFlag);
            Assert.Equal(command, map.commandId);
            return map.objects;
        }

        [Fact]
        public void Udp_QueryAndSet_SetValueIsReadBack()
        {
            // The communicator's UDP server gets a free port. The repeater listens on port 0 and
            // reports its actual port through r.Port.
            Assert.True(this.comm.CreateUDPServer(FreePort()));
            Repeater r = this.NewRepeater();
            r.StartUdp(0);
            IPEndPoint ep = new IPEndPoint(IPAddress.Loopback, r.Port);
            CommuEventArgs e;

            // Each query object carries zero bytes sized to the value's length; the answer
            // replaces them with the stored values 0x11 0x22 and 1 2 3 4.
            byte[] query = this.Request(CmccSocketType.Udp, 0x02, Obj(0x0101, 0, 0), Obj(0x0401, 0, 0, 0, 0));
            Assert.True(this.comm.Send(query, new CommuEventArgs(query, ep)));
            MonitorObject[] objects = this.Answer(query, 0x02, out e);
            Assert.Equal(CommunicateMode.UDP, e.Mode);
            Assert.Equal(new byte[] { 0x11, 0x22 }, objects[0].Data);
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, objects[1].Data);

            // The set answer echoes the new value. The query that follows proves the repeater
            // actually stored it, not just repeated it.
            byte[] set = this.Request(CmccSocketType.Udp, 0x03, Obj(0x0401, 0xA0, 0xB0, 0xC0, 0xD0));
            Assert.True(this.comm.Send(set, new CommuEventArgs(set, ep)));
            Assert.Equal(new byte[] { 0xA0, 0xB0, 0xC0, 0xD0 }, this.Answer(set, 0x03, out e)[0].Data);

            query = this.Request(CmccSocketType.Udp, 0x02, Obj(0x0401, 0, 0, 0, 0));
            Assert.True(this.comm.Send(query, new CommuEventArgs(query, ep)));
            Assert.Equal(new byte[] { 0xA0, 0xB0, 0xC0, 0xD0 }, this.Answer(query, 0x02, out e)[0].Data);
        }

        [Fact]
        public void Udp_MoidListPagesThenDeviceType()
        {
            Assert.True(this.comm.CreateUDPServer(FreePort()));
            // A page size of 2 splits the five MOIDs into pages of 2, 2 and 1, so three pages.
            Repeater r = this.NewRepeater(2);
            r.StartUdp(0);
            IPEndPoint ep = new IPEndPoint(IPAddress.Loopback, r.Port);
            CommuEventArgs e;

            List<ushort> moids = new List<ushort>();
            // total starts at 1 so the loop runs once. Each answer overwrites it with the
            // repeater's page count: after page 1 reports 3, the loop goes on to index 2 and 3.
            byte total = 1;
            for (byte index = 1; index <= total; index++)
            {
                // The request object carries the page count and the index of the page being asked
                // for.
                byte[] request = this.Request(CmccSocketType.Udp, 0x02, Obj(0x0009, total, index));
                Assert.True(this.comm.Send(request, new CommuEventArgs(request, ep)));
                MonitorObject page = Assert.Single(this.Answer(request, 0x02, out e));
                Assert.Equal(0x0009, page.Moid);
                total = page.Data[0];
                Assert.Equal(index, page.Data[1]);
                // After the two count bytes, the page holds MOIDs two bytes each, read with
                // BitConverter in the machine's byte order.
                for (int i = 2; i < page.Data.Length; i += 2)
                    moids.Add(BitConverter.ToUInt16(page.Data, i));
            }
            Assert.Equal(3, total);
            Assert.Equal(new ushort[] { 0x0101, 0x0102, 0x0301, 0x0401, 0x0402 }, moids);

            // Querying 0x0003 returns the device type 7 passed to the repeater.
            byte[] type = this.Request(CmccSocketType.Udp, 0x02, Obj(0x0003, 0));
            Assert.True(this.comm.Send(type, new CommuEventArgs(type, ep)));
            Assert.Equal(new byte[] { 7 }, this.Answer(type, 0x02, out e)[0].Data);
        }

        // As the program does: acknowledge a report (0x01) with its own layers, npFlag and
        // ackFlag 0x00, through Send(ack, e) on the channel it came in on.
        void AcknowledgeNextReport()
        {
            // The next received frame must be a report (command 0x01) carrying exactly two
            // objects.
            CommuEventArgs e = this.Next().Item2;
            APLayer ap = new APLayer(); NPLayer np = new NPLayer(); MapLayer map = new MapLayer();
            Assert.Equal(CmccUnpacketResult.Success, CmccModule.Unpacket(e.Data, ref ap, ref np, ref map));
            Assert.Equal((byte)0x01, map.commandId);
            Assert.Equal(2, map.objects.Length);
            // Only the flags change, so the acknowledgement keeps the report's site, sub and
            // packet ids.
            np.npFlag = 0x00;
            map.ackFlag = 0x00;
            // Passing the received event args back makes Send reply on the channel the report came
            // in on.
            Assert.True(this.comm.Send(CmccModule.Packet(ap, np, map), e));
        }

        [Fact]
        public async Task Udp_AlarmReportIsAcknowledgedOnTheSameChannel()
        {
            // The port is chosen before the server starts so the repeater can be told where to
            // send its alarm.
            int port = FreePort();
            Assert.True(this.comm.CreateUDPServer(port));
            Repeater r = this.NewRepeater();
            r.StartUdp(0, new IPEndPoint(IPAddress.Loopback, port));

            // SendAlarm blocks for up to Wait until it is acknowledged, so it runs on another task
            // while this thread acknowledges; awaiting it then requires true.
            Task<bool> alarm = Task.Run(() => r.SendAlarm(0x0301, new byte[] { 0x01 }, Wait));
            this.AcknowledgeNextReport();
            Assert.True(await alarm);
            // The alarm value is also kept in the repeater's table.
            Assert.Equal(new byte[] { 0x01 }, r.GetValue(0x0301));
        }

        [Fact]
        public async Task Tcp_LoginBindsTheConnection_QueryBySiteAndAlarmAck()
        {
            int port = FreePort();
            Assert.True(this.comm.CreateTCPServer(port));
            Repeater r = this.NewRepeater();
            // The repeater connects to the TCP server; the first frame it delivers is the login
            // report taken below.
            r.StartTcp(port);

            // The login report, bound as the program binds it (main.xaml.cs 816-824).
            Tuple<object, CommuEventArgs> login = this.Next();
            // Frames arriving over TCP are reported as GPRS mode.
            Assert.Equal(CommunicateMode.GPRS, login.Item2.Mode);
            APLayer ap = new APLayer(); NPLayer np = new NPLayer(); MapLayer map = new MapLayer();
            Assert.Equal(CmccUnpacketResult.Success, CmccModule.Unpacket(login.Item2.Data, ref ap, ref np, ref map));
            MonitorObject report = Assert.Single(map.objects);
            Assert.Equal(0x0141, report.Moid);
            Assert.Equal((byte)0x06, report.Data[0]);

            byte[] query = this.Request(CmccSocketType.Tcp, 0x02, Obj(0x0102, 0));
            // Before binding, no connection carries this site and sub id, so a send addressed by
            // site fails.
            Assert.False(this.comm.Send(query, new CommuEventArgs(query, Site, Sub)));
            // Setting SiteId and Subid on the sender of the login frame binds that connection to
            // the site, which the next Send relies on.
            TcpObject tcpObject = (TcpObject)login.Item1;
            tcpObject.Subid = np.subId;
            tcpObject.SiteId = np.siteId;

            CommuEventArgs e;
            Assert.True(this.comm.Send(query, new CommuEventArgs(query, Site, Sub)));
            Assert.Equal(new byte[] { 0x05 }, this.Answer(query, 0x02, out e)[0].Data);
            Assert.Equal(CommunicateMode.GPRS, e.Mode);
            // A different sub id on the same site finds no connection, so the sub id is part of
            // the match.
            Assert.False(this.comm.Send(query, new CommuEventArgs(query, Site, (byte)(Sub - 1))));

            Task<bool> alarm = Task.Run(() => r.SendAlarm(0x0301, new byte[] { 0x02 }, Wait));
            this.AcknowledgeNextReport();
            Assert.True(await alarm);
        }

        [Fact]
        public void Tcp_StreamIsSplitIntoWholeFrames()
        {
            int port = FreePort();
            Assert.True(this.comm.CreateTCPServer(port));
            // Frame a carries 0x7E in its data, so it travels escaped and its escape bytes must
            // not be mistaken for a boundary.
            byte[] a = this.Request(CmccSocketType.Tcp, 0x02, Obj(0x0101, 0x7E, 0x5E));
            byte[] b = this.Request(CmccSocketType.Tcp, 0x03, Obj(0x0102, 1));
            using (TcpClient client = new TcpClient())
            {
                client.Connect(IPAddress.Loopback, port);
                NetworkStream stream = client.GetStream();
                // Two frames in one write, the second cut in two writes, text between them.
                byte[] first = new byte[a.Length + 3];
                a.CopyTo(first, 0);
                first[a.Length] = (byte)'x';
                Array.Copy(b, 0, first, a.Length + 1, 2);
                stream.Write(first, 0, first.Length);
                stream.Flush();
                // The pause gives the two writes a chance to arrive separately, so the receiver
                // has to hold the partial frame.
                System.Threading.Thread.Sleep(100);
                stream.Write(b, 2, b.Length - 2);

                // Each delivered frame equals one packed frame byte for byte, so the stray 'x' is
                // dropped and b is reassembled.
                Assert.Equal(a, this.Next().Item2.Data);
                Assert.Equal(b, this.Next().Item2.Data);
            }
        }

        [Fact]
        public void Send_WithoutTheLink_ReturnsFalse()
        {
            byte[] query = this.Request(CmccSocketType.Udp, 0x02, Obj(0x0101, 0, 0));
            // No UDP server has been created yet, so the send fails.
            Assert.False(this.comm.Send(query, new CommuEventArgs(query, new IPEndPoint(IPAddress.Loopback, 9))));
            Assert.True(this.comm.CreateTCPServer(FreePort()));
            // The TCP server runs but no client has logged in for this site, and no CSD link was
            // opened in this test.
            Assert.False(this.comm.Send(query, new CommuEventArgs(query, Site, Sub)));
            Assert.False(this.comm.SendToCsd(query, Site, Sub));
        }

        [Fact]
        public void AnsweredPacketLeavesTheSendQueueAndTellsItsView()
        {
            omc.src.SendQueueCollection queue = new omc.src.SendQueueCollection();
            // The handler is attached only after the entry is created, so only the removal is
            // counted.
            queue.CreateGenericSiteModelData(3, 0, 7, CommunicateMode.UDP, new byte[] { 0x7E });
            int changes = 0;
            queue.CollectionChanged += (s, e) => changes++;

            // The entry is found by the packet number 7 given when it was created.
            queue.RemoveGenericSiteModelData(7);

            // Exactly one change notification is expected for the removal, and the entry can no
            // longer be found afterwards.
            Assert.Equal(1, changes);
            Assert.Null(queue.GetGenericSiteModelDataByPacketNumber(7));
        }
    }
}
