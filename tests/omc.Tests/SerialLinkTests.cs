using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CmccLib.Cmcc;
using ModemStandIn;
using nms_comm_lib;
using RepeaterStandIn;
using Xunit;

namespace omc.Tests
{
    // CommunicateBase's serial links (RS232, SMS modem, CSD) on a socat pty pair, with the modem
    // stand-in and the repeater stand-in on the other end.
    public class SerialLinkTests : IDisposable
    {
        const uint Site = 77;
        const byte Sub = 1;
        const string Number = "13800000001";
        /// <summary>
        /// Timeout in milliseconds for each queue take and for socat to exit.
        /// </summary>
        const int Wait = 5000;

        readonly string dir = Path.Combine(Path.GetTempPath(), "omc-pty-" + Guid.NewGuid().ToString("N"));
        readonly Process socat;
        readonly string omcPort, devicePort;
        readonly CommunicateBase comm = new CommunicateBase();
        readonly BlockingCollection<CommuEventArgs> received = new BlockingCollection<CommuEventArgs>();
        readonly BlockingCollection<CsdEnumStep> steps = new BlockingCollection<CsdEnumStep>();
        readonly BlockingCollection<string> atResults = new BlockingCollection<string>();
        /// <summary>
        /// The AnswerTo check expects 34 12, the value for 0x0101; the alarm test reports 0x0301.
        /// </summary>
        readonly Repeater repeater = new Repeater(Site, Sub, 3, new[]
        {
            new KeyValuePair<ushort, byte[]>(0x0101, new byte[] { 0x34, 0x12 }),
            new KeyValuePair<ushort, byte[]>(0x0301, new byte[] { 0x00 }),
        });
        /// <summary>
        /// Set only by StartModem, so Dispose checks it for null.
        /// </summary>
        Modem modem;

        public SerialLinkTests()
        {
            Directory.CreateDirectory(this.dir);
            this.omcPort = Path.Combine(this.dir, "omc");
            this.devicePort = Path.Combine(this.dir, "dev");
            this.socat = Process.Start(new ProcessStartInfo("socat",
                String.Format("pty,raw,echo=0,link={0} pty,raw,echo=0,link={1}", this.omcPort, this.devicePort)));
            // Polls up to 100 times at 50 ms, about five seconds, until socat has created both
            // link paths.
            for (int i = 0; i < 100 && !(File.Exists(this.omcPort) && File.Exists(this.devicePort)); i++)
                Thread.Sleep(50);

            // Events may be raised on other threads; the blocking queues hand their data to the
            // test thread.
            this.comm.CommunDataReceiveCompleted += (s, e) => this.received.Add(e);
            this.comm.CommunCsdOpsReceiveCompleted += (s, e) => this.steps.Add(e.Step);
            this.comm.CommunSmsAtInitResultHandler += (text) => this.atResults.Add(text);
        }

        public void Dispose()
        {
            this.comm.Stop();
            this.comm.DisponseCsdServer(Site, Sub);
            if (this.modem != null)
                this.modem.Stop();
            this.socat.Kill();
            this.socat.WaitForExit(Wait);
            Directory.Delete(this.dir, true);
        }

        void StartModem(bool direct)
        {
            // In direct mode the modem talks straight to the repeater; otherwise it reaches it by
            // the phone number Number, which the SMS and CSD tests address.
            this.modem = direct ? new Modem(this.devicePort, this.repeater)
                : new Modem(this.devicePort, new Dictionary<string, Repeater> { { Number, this.repeater } });
            this.modem.Start();
        }

        static byte[] Query(CmccSocketType type, ushort packetId)
        {
            // Command 0x02 with npFlag 0x80 and ackFlag 0xFF asks for object 0x0101; the two zero
            // data bytes are where the answer is expected to put 34 12.
            return CmccModule.Packet(new APLayer { socketType = type },
                new NPLayer { siteId = Site, subId = Sub, packetId = packetId, npFlag = 0x80 },
                new MapLayer { commandId = 0x02, ackFlag = 0xFF, objects = new[] { new MonitorObject { Moid = 0x0101, Data = new byte[2] } } });
        }

        // The next received frame that unpacks; checks it answers packetId with the table's value.
        CommuEventArgs AnswerTo(ushort packetId, CommunicateMode mode)
        {
            CommuEventArgs e;
            // Each take waits up to Wait on its own, so the loop ends only after that long with
            // nothing arriving; frames that do not unpack are skipped.
            while (this.received.TryTake(out e, Wait))
            {
                APLayer ap = new APLayer(); NPLayer np = new NPLayer(); MapLayer map = new MapLayer();
                if (CmccModule.Unpacket(e.Data, ref ap, ref np, ref map) != CmccUnpacketResult.Success)
                    continue;
                Assert.Equal(mode, e.Mode);
                Assert.Equal(packetId, np.packetId);
                Assert.Equal((byte)0x00, np.npFlag);
                Assert.Equal(new byte[] { 0x34, 0x12 }, map.objects[0].Data);
                return e;
            }
            // Assert.Fail throws, so the return is never reached.
            Assert.Fail("no answer");
            return null;
        }

        [Fact]
        public void Rs232_Query()
        {
            this.StartModem(true);
            Assert.True(this.comm.CreateRS232Server(this.omcPort, 9600, 3));
            byte[] query = Query(CmccSocketType.Socket9600, 11);
            // The answer is expected back in the same KZG mode.
            Assert.True(this.comm.Send(query, new CommuEventArgs(query, this.omcPort, CommunicateMode.KZG)));
            this.AnswerTo(11, CommunicateMode.KZG);
        }

        [Fact]
        public async Task Sms_QueryAnsweredBySms_AndReportAcknowledgedToItsSender()
        {
            this.StartModem(false);
            Assert.True(this.comm.CreateModemServer(this.omcPort, 9600, 3));
            // Skips earlier AT init results until the one for AT+CMGF; text mode must then report
            // OK.
            string result;
            do
                Assert.True(this.atResults.TryTake(out result, Wait));
            while (!result.StartsWith("AT+CMGF"));
            Assert.Equal("AT+CMGF=1 OK", result);

            byte[] query = Query(CmccSocketType.Sms, 12);
            // In SMS mode the packet is ASCII text starting with "!".
            Assert.StartsWith("!", Encoding.ASCII.GetString(query));
            Assert.True(this.comm.Send(query, new CommuEventArgs(query, this.omcPort, Number)));
            CommuEventArgs e = this.AnswerTo(12, CommunicateMode.SMS);
            string text = Encoding.ASCII.GetString(e.Data);
            // The received data still holds the +CMT header naming the sender.
            Assert.StartsWith("+CMT: \"" + Number + "\"", text);

            // A report comes as an SMS; the acknowledgement goes back to the sender (PhoneText,
            // as the program sets it from the +CMT: header).
            Task<bool> alarm = System.Threading.Tasks.Task.Run(() => this.repeater.SendAlarm(0x0301, new byte[] { 1 }, 3 * Wait));
            Assert.True(this.received.TryTake(out e, Wait));
            APLayer ap = new APLayer(); NPLayer np = new NPLayer(); MapLayer map = new MapLayer();
            Assert.Equal(CmccUnpacketResult.Success, CmccModule.Unpacket(e.Data, ref ap, ref np, ref map));
            // 0x01 marks a report, as opposed to the 0x02 query sent above.
            Assert.Equal((byte)0x01, map.commandId);
            e.PhoneText = Number;
            // The acknowledgement reuses the report's layers with both flags cleared.
            np.npFlag = 0x00;
            map.ackFlag = 0x00;
            Assert.True(this.comm.Send(CmccModule.Packet(ap, np, map), e));
            Assert.True(await alarm);
        }

        [Fact]
        public void Csd_DialConnectQueryHangup()
        {
            this.StartModem(false);
            Assert.True(this.comm.CreateCSDServer(this.omcPort, 9600, Site, Sub, Number));
            CsdEnumStep step;
            List<CsdEnumStep> seen = new List<CsdEnumStep>();
            // TryTake runs before the count check, so a fourth step arriving within Wait is taken
            // from the queue and not kept.
            while (this.steps.TryTake(out step, Wait) && seen.Count < 3)
                seen.Add(step);
            Assert.Equal(new[] { CsdEnumStep.InitializeSuccess, CsdEnumStep.Dailing, CsdEnumStep.Connect }, seen);

            byte[] query = Query(CmccSocketType.Socket9600, 13);
            Assert.True(this.comm.SendToCsd(query, Site, Sub));
            this.AnswerTo(13, CommunicateMode.CSD);

            // Disposing the link should produce a Hangup step, and sending afterwards must fail.
            Assert.True(this.comm.DisponseCSDServer(Site, Sub));
            Assert.True(this.steps.TryTake(out step, Wait));
            Assert.Equal(CsdEnumStep.Hangup, step);
            Assert.False(this.comm.SendToCsd(query, Site, Sub));
        }

        [Fact]
        public void Csd_DialToANumberThatDoesNotAnswer_ReportsDailFail()
        {
            this.StartModem(false);
            // Only Number is registered with the modem, so this number gets no answer.
            Assert.True(this.comm.CreateCSDServer(this.omcPort, 9600, Site, Sub, "13900000000"));
            // InitializeRetry only serves as a start value that is neither end step; every take
            // inside the loop must succeed within Wait.
            CsdEnumStep step = CsdEnumStep.InitializeRetry;
            while (step != CsdEnumStep.DailFail && step != CsdEnumStep.Connect)
                Assert.True(this.steps.TryTake(out step, Wait));
            Assert.Equal(CsdEnumStep.DailFail, step);
            Assert.False(this.comm.SendToCsd(Query(CmccSocketType.Socket9600, 14), Site, Sub));
        }
    }
}
