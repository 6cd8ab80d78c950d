// STAND-IN, not part of the product: a small repeater (the radio device the OMC monitors) for
// tests and trials on 127.0.0.1. It speaks the repeater protocol through CmccLib, keeps a
// parameter table (moid, value; the length is the value's) given at its start, and answers from
// it: the paged moid list (object 0x0009), the device type (0x0003), queries (0x02) and sets
// (0x03, stored and echoed). On request it sends an alarm report (0x01) and checks the
// acknowledgement. Its links: a UDP port or a TCP connection to the OMC (logged in with a 0x0141 =
// 0x06 report); another stand-in (a modem) can hand it frames through Process and take its reports
// through Output.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CmccLib.Cmcc;

namespace RepeaterStandIn
{
    public class Repeater
    {
        public const ushort MoidList = 0x0009;
        public const ushort MoidDeviceType = 0x0003;
        public const ushort MoidReport = 0x0141;

        private readonly uint _siteId;
        private readonly byte _subId;
        private readonly byte _deviceType;
        private readonly int _pageSize;
        private readonly List<ushort> _moids = new List<ushort>();
        private readonly Dictionary<ushort, byte[]> _table = new Dictionary<ushort, byte[]>();
        private readonly HashSet<ushort> _acks = new HashSet<ushort>();
        private readonly object _sync = new object();
        private ushort _packetId = 0x8000;

        private UdpClient _udp;
        private IPEndPoint _omc;
        private TcpClient _tcp;
        private volatile bool _stopped = false;

        /// <summary>
        /// Where reports go (set by StartUdp/StartTcp, or by a stand-in that carries the frames).
        /// </summary>
        public Func<byte[], bool> Output;

        /// <summary>
        /// The bearer its reports are encoded for (Sms gives the ASCII form).
        /// </summary>
        public CmccSocketType SocketType = CmccSocketType.Udp;

        public Repeater(uint siteId, byte subId, byte deviceType, IEnumerable<KeyValuePair<ushort, byte[]>> parameters, int pageSize = 100)
        {
            this._siteId = siteId;
            this._subId = subId;
            this._deviceType = deviceType;
            this._pageSize = pageSize;
            foreach (KeyValuePair<ushort, byte[]> p in parameters)
            {
                this._moids.Add(p.Key);
                this._table[p.Key] = (byte[])p.Value.Clone();
            }
        }

        /// <summary>
        /// The UDP port it listens on (after StartUdp).
        /// </summary>
        public int Port
        {
            get { return ((IPEndPoint)this._udp.Client.LocalEndPoint).Port; }
        }

        public byte[] GetValue(ushort moid)
        {
            lock (this._sync)
            {
                byte[] value;
                return this._table.TryGetValue(moid, out value) ? (byte[])value.Clone() : null;
            }
        }

        #region links

        /// <summary>
        /// Listens on 127.0.0.1:port (0 = any free port) and answers each request to its source.
        /// Reports go to omc, or else to the source of the last request.
        /// </summary>
        public void StartUdp(int port, IPEndPoint omc = null)
        {
            this.SocketType = CmccSocketType.Udp;
            this._omc = omc;
            this._udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
            this.Output = (frame) =>
            {
                IPEndPoint to = this._omc;
                if (to == null)
                    return false;
                return this._udp.Send(frame, frame.Length, to) == frame.Length;
            };
            Thread thread = new Thread(() =>
            {
                // Stop closes the socket under the loop at any point; a stopped loop ends quietly.
                try
                {
                    while (!this._stopped)
                    {
                        IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
                        byte[] data;
                        try
                        {
                            data = this._udp.Receive(ref remote);
                        }
                        catch (SocketException)
                        {
                            continue;
                        }
                        byte[] answer = this.Process(data);
                        if (answer != null)
                        {
                            this._omc = remote;
                            this._udp.Send(answer, answer.Length, remote);
                        }
                    }
                }
                catch (Exception) when (this._stopped)
                {
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Connects to the OMC's TCP port on 127.0.0.1, logs in (report 0x0141 = 0x06) and answers
        /// the requests that come on that connection.
        /// </summary>
        public void StartTcp(int omcPort)
        {
            this.SocketType = CmccSocketType.Tcp;
            this._tcp = new TcpClient();
            this._tcp.Connect(IPAddress.Loopback, omcPort);
            NetworkStream stream = this._tcp.GetStream();
            object writeLock = new object();
            this.Output = (frame) =>
            {
                try
                {
                    lock (writeLock)
                    {
                        stream.Write(frame, 0, frame.Length);
                    }
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            };

            Thread thread = new Thread(() =>
            {
                List<byte> frame = new List<byte>();
                byte[] buffer = new byte[4096];
                try
                {
                    int count;
                    while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            // Whole frames 7E .. 7E; a 7E right after a start flag starts again.
                            if (frame.Count == 0 && buffer[i] != 0x7E)
                                continue;
                            if (frame.Count == 1 && buffer[i] == 0x7E)
                                continue;
                            frame.Add(buffer[i]);
                            if (frame.Count > 1 && buffer[i] == 0x7E)
                            {
                                byte[] answer = this.Process(frame.ToArray());
                                frame.Clear();
                                if (answer != null)
                                    this.Output(answer);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            });
            thread.IsBackground = true;
            thread.Start();

            this.Output(this.Report(new MonitorObject[] { new MonitorObject { Moid = MoidReport, Data = new byte[] { 0x06 } } }));
        }

        public void Stop()
        {
            this._stopped = true;
            if (this._udp != null)
                this._udp.Close();
            if (this._tcp != null)
                this._tcp.Close();
        }

        #endregion

        #region protocol

        private byte[] Report(MonitorObject[] objects)
        {
            ushort packetId;
            lock (this._sync)
            {
                packetId = this._packetId++;
            }
            NPLayer np = new NPLayer { siteId = this._siteId, subId = this._subId, packetId = packetId, npFlag = 0x80 };
            MapLayer map = new MapLayer { commandId = 0x01, ackFlag = 0xFF, objects = objects };
            return CmccModule.Packet(new APLayer { socketType = this.SocketType }, np, map);
        }

        /// <summary>
        /// Sends an alarm report {0x0141 = 0x01, moid = status} (the status is also stored if the
        /// moid is in the table) and waits for its acknowledgement: same packet id, npFlag 0x00,
        /// ackFlag 0x00. True if it came within timeout ms.
        /// </summary>
        public bool SendAlarm(ushort moid, byte[] status, int timeout)
        {
            lock (this._sync)
            {
                if (this._table.ContainsKey(moid) && this._table[moid].Length == status.Length)
                    this._table[moid] = (byte[])status.Clone();
            }

            byte[] frame = this.Report(new MonitorObject[]
            {
                new MonitorObject { Moid = MoidReport, Data = new byte[] { 0x01 } },
                new MonitorObject { Moid = moid, Data = (byte[])status.Clone() }
            });
            APLayer ap = new APLayer();
            NPLayer np = new NPLayer();
            MapLayer map = new MapLayer();
            CmccModule.Unpacket(frame, ref ap, ref np, ref map);

            if (this.Output == null || !this.Output(frame))
                return false;

            DateTime end = DateTime.Now.AddMilliseconds(timeout);
            lock (this._sync)
            {
                while (!this._acks.Remove(np.packetId))
                {
                    int left = (int)(end - DateTime.Now).TotalMilliseconds;
                    if (left <= 0)
                        return false;
                    Monitor.Wait(this._sync, left);
                }
            }
            return true;
        }

        /// <summary>
        /// Takes one frame (binary, or the SMS form inside modem text) and returns the answer
        /// frame, or null when there is none (not for this device, an acknowledgement, not a
        /// frame).
        /// </summary>
        public byte[] Process(byte[] data)
        {
            APLayer ap = new APLayer();
            NPLayer np = new NPLayer();
            MapLayer map = new MapLayer();
            if (CmccModule.Unpacket(data, ref ap, ref np, ref map) != CmccUnpacketResult.Success)
                return null;
            if (np.siteId != this._siteId || np.subId != this._subId)
                return null;

            if (map.commandId == 0x01)
            {
                if (np.npFlag == 0x00 && map.ackFlag == 0x00)
                {
                    lock (this._sync)
                    {
                        this._acks.Add(np.packetId);
                        Monitor.PulseAll(this._sync);
                    }
                }
                return null;
            }

            if (np.npFlag != 0x80 || (map.commandId != 0x02 && map.commandId != 0x03))
                return null;

            byte ackFlag = 0x00;
            List<MonitorObject> objects = new List<MonitorObject>();
            lock (this._sync)
            {
                foreach (MonitorObject obj in map.objects)
                {
                    byte[] request = obj.Data ?? new byte[0];
                    byte[] answer = null;
                    byte[] value;
                    if (map.commandId == 0x02 && obj.Moid == MoidList)
                    {
                        answer = this.MoidListPage(request.Length >= 2 ? request[1] : (byte)1);
                    }
                    else if (map.commandId == 0x02 && obj.Moid == MoidDeviceType)
                    {
                        answer = new byte[] { this._deviceType };
                    }
                    else if (this._table.TryGetValue(obj.Moid, out value))
                    {
                        if (map.commandId == 0x02)
                        {
                            answer = (byte[])value.Clone();
                        }
                        else if (request.Length == value.Length)
                        {
                            this._table[obj.Moid] = (byte[])request.Clone();
                            answer = (byte[])request.Clone();
                        }
                    }

                    if (answer == null)
                    {
                        // Unknown object, a set of the wrong length or a page that does not
                        // exist: echoed as it came, and the answer flags a partial error.
                        ackFlag = 0x01;
                        answer = (byte[])request.Clone();
                    }
                    objects.Add(new MonitorObject { Moid = obj.Moid, Data = answer });
                }
            }

            np.npFlag = 0x00;
            map.ackFlag = ackFlag;
            map.objects = objects.ToArray();
            return CmccModule.Packet(ap, np, map);
        }

        // Page index (1-based) of the moid list: total pages, index, then the moids (2 bytes LE).
        private byte[] MoidListPage(byte index)
        {
            int total = Math.Max(1, (this._moids.Count + this._pageSize - 1) / this._pageSize);
            if (index < 1 || index > total)
                return null;
            int first = (index - 1) * this._pageSize;
            int count = Math.Min(this._pageSize, this._moids.Count - first);
            byte[] page = new byte[2 + count * 2];
            page[0] = (byte)total;
            page[1] = index;
            for (int i = 0; i < count; i++)
            {
                page[2 + i * 2] = (byte)this._moids[first + i];
                page[3 + i * 2] = (byte)(this._moids[first + i] >> 8);
            }
            return page;
        }

        #endregion
    }
}
