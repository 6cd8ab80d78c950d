using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace nms_comm_lib
{
    /// <summary>
    /// The links of the program to its repeaters: a UDP port, a TCP (GPRS) server, direct serial
    /// lines (KZG), SMS modems and CSD dial-up modems. Every received frame or modem text is
    /// raised through CommunDataReceiveCompleted; the events are raised one at a time from one
    /// thread of this object, so a handler may send (and wait for a modem) while the links go on
    /// reading.
    /// </summary>
    public class CommunicateBase
    {
        private const int CsdInitializeTimes = 3;
        private const int CsdCommandTimeout = 2000;
        private const int CsdDailTimeout = 60000;
        private const int CsdGuardTime = 1000;

        private readonly object _sync = new object();
        private readonly List<UdpClient> _udpServers = new List<UdpClient>();
        private readonly List<TcpListener> _tcpServers = new List<TcpListener>();
        private readonly List<TcpObject> _tcpObjects = new List<TcpObject>();
        private readonly Dictionary<string, SerialLink> _rs232Links = new Dictionary<string, SerialLink>();
        private readonly Dictionary<string, SerialLink> _modemLinks = new Dictionary<string, SerialLink>();
        private readonly Dictionary<string, int> _modemTimeouts = new Dictionary<string, int>();
        private readonly Dictionary<string, SerialLink> _csdLinks = new Dictionary<string, SerialLink>();
        private readonly BlockingCollection<Action> _events = new BlockingCollection<Action>();

        private bool _isCommunicateBaseStart = false;

        /// <summary>
        /// A whole frame or a modem text came in on a link.
        /// </summary>
        public event CommunDataReceiveHandler CommunDataReceiveCompleted;

        /// <summary>
        /// A step of a CSD dial-up.
        /// </summary>
        public event SerialCsdOpsReceiveHandler CommunCsdOpsReceiveCompleted;

        /// <summary>
        /// The result of an AT command of an SMS modem's initialisation.
        /// </summary>
        public event CommunSmsAtInitResultHandler CommunSmsAtInitResultHandler;

        public CommunicateBase()
        {
            Thread thread = new Thread(this.EventRoutine);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Set by the program when it has opened (true) or closed (false) its links.
        /// </summary>
        public bool IsCommunicateBaseStart
        {
            get { return this._isCommunicateBaseStart; }
            set { this._isCommunicateBaseStart = value; }
        }

        #region events

        private void EventRoutine()
        {
            foreach (Action action in this._events.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }

        private void RaiseData(object sender, CommuEventArgs e)
        {
            this._events.Add(() =>
            {
                CommunDataReceiveHandler handler = this.CommunDataReceiveCompleted;
                if (handler != null)
                    handler(sender, e);
            });
        }

        private void RaiseCsdStep(SerialLink link, CsdEnumStep step)
        {
            this._events.Add(() =>
            {
                SerialCsdOpsReceiveHandler handler = this.CommunCsdOpsReceiveCompleted;
                if (handler != null)
                    handler(this, new CsdEventArgs(step));
            });
        }

        private void RaiseSmsAtInitResult(string text)
        {
            this._events.Add(() =>
            {
                CommunSmsAtInitResultHandler handler = this.CommunSmsAtInitResultHandler;
                if (handler != null)
                    handler(text);
            });
        }

        #endregion

        #region UDP

        /// <summary>
        /// Binds a local UDP port. Sites are sent to from it, and every datagram received on it is
        /// raised as one frame with the endpoint it came from.
        /// </summary>
        public bool CreateUDPServer(int port)
        {
            UdpClient udp;
            try
            {
                udp = new UdpClient(new IPEndPoint(IPAddress.Any, port));
            }
            catch (SocketException)
            {
                return false;
            }

            lock (this._sync)
            {
                this._udpServers.Add(udp);
            }

            Thread thread = new Thread(() => this.UdpReceiveRoutine(udp));
            thread.IsBackground = true;
            thread.Start();
            return true;
        }

        private void UdpReceiveRoutine(UdpClient udp)
        {
            while (true)
            {
                IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
                byte[] data;
                try
                {
                    data = udp.Receive(ref remote);
                }
                catch (Exception exception)
                {
                    // Stop() takes the client off the list before it closes it, and Receive then
                    // throws whatever it meets: the thread ends. A datagram earlier sent to a closed
                    // port comes back as a SocketException on some systems; the socket is still good.
                    lock (this._sync)
                    {
                        if (!this._udpServers.Contains(udp) || exception is ObjectDisposedException)
                            return;
                    }
                    if (!(exception is SocketException))
                        throw;
                    continue;
                }

                CommuEventArgs e = new CommuEventArgs(data, remote);
                e.Udp = udp;
                this.RaiseData(this, e);
            }
        }

        private bool SendToUdp(byte[] data, CommuEventArgs e)
        {
            if (e.EndPoint == null)
                return false;

            UdpClient udp = e.Udp;
            lock (this._sync)
            {
                if (udp == null && this._udpServers.Count > 0)
                    udp = this._udpServers[0];
            }
            if (udp == null)
                return false;

            try
            {
                return udp.Send(data, data.Length, e.EndPoint) == data.Length;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #region TCP

        /// <summary>
        /// Listens on every address for repeaters that connect in (GPRS). Each connection is a
        /// TcpObject; its stream is split into whole frames, raised with Mode GPRS and the
        /// TcpObject as sender.
        /// </summary>
        public bool CreateTCPServer(int port)
        {
            TcpListener listener = new TcpListener(IPAddress.Any, port);
            try
            {
                listener.Start();
            }
            catch (SocketException)
            {
                return false;
            }

            lock (this._sync)
            {
                this._tcpServers.Add(listener);
            }

            Thread thread = new Thread(() => this.TcpAcceptRoutine(listener));
            thread.IsBackground = true;
            thread.Start();
            return true;
        }

        private void TcpAcceptRoutine(TcpListener listener)
        {
            while (true)
            {
                TcpObject tcpObject;
                try
                {
                    tcpObject = new TcpObject(listener.AcceptTcpClient());
                }
                catch (Exception)
                {
                    return;
                }

                lock (this._sync)
                {
                    this._tcpObjects.Add(tcpObject);
                }

                Thread thread = new Thread(() => this.TcpReceiveRoutine(tcpObject));
                thread.IsBackground = true;
                thread.Start();
            }
        }

        private void TcpReceiveRoutine(TcpObject tcpObject)
        {
            FrameSplitter splitter = new FrameSplitter(
                (frame) => this.RaiseData(tcpObject, new CommuEventArgs(frame, tcpObject)), null);
            byte[] buffer = new byte[4096];
            try
            {
                int count;
                while ((count = tcpObject.Stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    splitter.Feed(buffer, count);
                }
            }
            catch (Exception)
            {
            }
            this.CloseTcpObject(tcpObject);
        }

        private void CloseTcpObject(TcpObject tcpObject)
        {
            lock (this._sync)
            {
                this._tcpObjects.Remove(tcpObject);
            }
            tcpObject.Client.Close();
        }

        private bool SendToTcp(byte[] data, CommuEventArgs e)
        {
            TcpObject tcpObject = e.TcpObject;
            if (tcpObject == null)
            {
                lock (this._sync)
                {
                    foreach (TcpObject item in this._tcpObjects)
                    {
                        if (item.IsBound && item.SiteId == e.SiteId && item.Subid == e.SubId)
                        {
                            tcpObject = item;
                            break;
                        }
                    }
                }
            }
            if (tcpObject == null)
                return false;

            try
            {
                lock (tcpObject.WriteLock)
                {
                    tcpObject.Stream.Write(data, 0, data.Length);
                }
                return true;
            }
            catch (Exception)
            {
                this.CloseTcpObject(tcpObject);
                return false;
            }
        }

        #endregion

        #region RS232 (KZG)

        /// <summary>
        /// Opens a direct serial line to a repeater. Its whole frames are raised with Mode KZG.
        /// </summary>
        public bool CreateRS232Server(string commName, int baudrate, int timeout)
        {
            SerialLink link = SerialLink.Open(commName, baudrate, true,
                (l, frame) => this.RaiseData(this, new CommuEventArgs(frame, l.CommName, CommunicateMode.KZG)),
                (l, line) => this.RaiseData(this, new CommuEventArgs(Encoding.ASCII.GetBytes(line), l.CommName, CommunicateMode.KZG)));
            if (link == null)
                return false;

            lock (this._sync)
            {
                SerialLink old;
                if (this._rs232Links.TryGetValue(commName, out old))
                    old.Close();
                this._rs232Links[commName] = link;
            }
            return true;
        }

        private bool SendToRS232(byte[] data, string commName)
        {
            SerialLink link = null;
            lock (this._sync)
            {
                if (commName != null)
                    this._rs232Links.TryGetValue(commName, out link);
            }
            return link != null && link.Write(data);
        }

        #endregion

        #region SMS modem

        /// <summary>
        /// Opens a GSM modem for SMS and initialises it: AT, ATE0 (no echo), AT+CMGF=1 (text
        /// mode), AT+CNMI=2,2,0,0,0 (a new message comes at once as +CMT:), then lists the unread
        /// messages (+CMGL:). Each result is raised through CommunSmsAtInitResultHandler; each
        /// message is raised as its header line and its text. False if the port does not open or
        /// the modem does not answer.
        /// </summary>
        public bool CreateModemServer(string commName, int baudrate, int timeout)
        {
            SerialLink link = SerialLink.Open(commName, baudrate, false, null, this.OnModemLine);
            if (link == null)
                return false;

            int wait = Math.Max(timeout, 1) * 1000;
            string[] commands = { "AT", "ATE0", "AT+CMGF=1", "AT+CNMI=2,2,0,0,0", "AT+CMGL=\"REC UNREAD\"" };
            foreach (string command in commands)
            {
                string result = link.Command(command + "\r", wait, "OK", "ERROR", "+CMS ERROR", "+CME ERROR");
                this.RaiseSmsAtInitResult(String.Format("{0} {1}", command, result ?? "no answer"));
                if (result == null)
                {
                    link.Close();
                    return false;
                }
            }

            lock (this._sync)
            {
                SerialLink old;
                if (this._modemLinks.TryGetValue(commName, out old))
                    old.Close();
                this._modemLinks[commName] = link;
                this._modemTimeouts[commName] = wait;
            }
            return true;
        }

        private void OnModemLine(SerialLink link, string line)
        {
            if (link.PendingHeader != null)
            {
                string text = link.PendingHeader + "\r\n" + line;
                link.PendingHeader = null;
                this.RaiseData(this, new CommuEventArgs(Encoding.ASCII.GetBytes(text), link.CommName, CommunicateMode.SMS));
                return;
            }

            if (line.StartsWith("+CMT:") || line.StartsWith("+CMGL:"))
            {
                link.PendingHeader = line;
                return;
            }

            if (link.TakeReply(line))
                return;

            this.RaiseData(this, new CommuEventArgs(Encoding.ASCII.GetBytes(line), link.CommName, CommunicateMode.SMS));
        }

        /// <summary>
        /// Sends the frame (SMS text) to telephone: AT+CMGS="telephone", the prompt, the text and
        /// Ctrl-Z, then waits for OK.
        /// </summary>
        private bool SendToSms(byte[] data, CommuEventArgs e)
        {
            string telephone = String.IsNullOrEmpty(e.Telephone) ? e.PhoneText : e.Telephone;
            if (String.IsNullOrEmpty(telephone))
                return false;

            SerialLink link = null;
            int wait = 0;
            lock (this._sync)
            {
                if (e.CommName != null && this._modemLinks.TryGetValue(e.CommName, out link))
                    wait = this._modemTimeouts[e.CommName];
            }
            if (link == null)
                return false;

            string result = link.Command(String.Format("AT+CMGS=\"{0}\"\r", telephone), wait, ">", "ERROR", "+CMS ERROR");
            if (result != ">")
                return false;

            byte[] text = new byte[data.Length + 1];
            Array.Copy(data, text, data.Length);
            text[data.Length] = 0x1A;
            result = link.Command(text, wait, "OK", "ERROR", "+CMS ERROR");
            return result == "OK";
        }

        #endregion

        #region CSD

        private static string CsdKey(uint siteId, byte subId)
        {
            return String.Format("{0}-{1}", siteId, subId);
        }

        /// <summary>
        /// Opens the CSD modem of a site and, on a thread of its own, initialises it (up to three
        /// tries, InitializeRetry after a failed one, then InitializeSuccess) and dials telephone
        /// (Dailing, then Connect or DailFail). Once connected, its whole frames are raised with
        /// Mode CSD, and its text too (a "NO CARRIER" also raises the NoCarrier step). False if
        /// the port does not open.
        /// </summary>
        public bool CreateCSDServer(string commName, int baudrate, uint siteId, byte subId, string telephone)
        {
            SerialLink link = SerialLink.Open(commName, baudrate, true, this.OnCsdFrame, this.OnCsdLine);
            if (link == null)
                return false;
            link.SiteId = siteId;
            link.SubId = subId;

            string key = CsdKey(siteId, subId);
            lock (this._sync)
            {
                SerialLink old;
                if (this._csdLinks.TryGetValue(key, out old))
                    old.Close();
                this._csdLinks[key] = link;
            }

            Thread thread = new Thread(() => this.CsdDailRoutine(link, telephone));
            thread.IsBackground = true;
            thread.Start();
            return true;
        }

        private void CsdDailRoutine(SerialLink link, string telephone)
        {
            bool initialized = false;
            for (int i = 0; i < CsdInitializeTimes && !initialized; i++)
            {
                if (i > 0)
                    this.RaiseCsdStep(link, CsdEnumStep.InitializeRetry);
                initialized = link.Command("AT\r", CsdCommandTimeout, "OK") != null
                    && link.Command("ATE0\r", CsdCommandTimeout, "OK") != null;
                // Released while initialising (the dial was cancelled): no more steps.
                if (!link.IsOpen)
                    return;
            }
            if (!initialized)
            {
                this.RaiseCsdStep(link, CsdEnumStep.DailFail);
                return;
            }
            this.RaiseCsdStep(link, CsdEnumStep.InitializeSuccess);

            this.RaiseCsdStep(link, CsdEnumStep.Dailing);
            string result = link.Command(String.Format("ATD{0}\r", telephone), CsdDailTimeout,
                "CONNECT", "NO CARRIER", "BUSY", "NO ANSWER", "NO DIALTONE", "ERROR");
            if (!link.IsOpen)
                return;
            if (result != null && result.StartsWith("CONNECT"))
            {
                link.Connected = true;
                this.RaiseCsdStep(link, CsdEnumStep.Connect);
            }
            else
            {
                this.RaiseCsdStep(link, CsdEnumStep.DailFail);
            }
        }

        private void OnCsdFrame(SerialLink link, byte[] frame)
        {
            CommuEventArgs e = new CommuEventArgs(frame, link.SiteId, link.SubId);
            e.Mode = CommunicateMode.CSD;
            this.RaiseData(this, e);
        }

        private void OnCsdLine(SerialLink link, string line)
        {
            if (link.TakeReply(line))
                return;

            CommuEventArgs e = new CommuEventArgs(Encoding.ASCII.GetBytes(line), link.SiteId, link.SubId);
            e.Mode = CommunicateMode.CSD;
            this.RaiseData(this, e);

            if (link.Connected && line.ToUpper().IndexOf("NO CARRIER") >= 0)
            {
                link.Connected = false;
                this.RaiseCsdStep(link, CsdEnumStep.NoCarrier);
            }
        }

        private SerialLink GetCsdLink(uint siteId, byte subId, bool remove)
        {
            string key = CsdKey(siteId, subId);
            lock (this._sync)
            {
                SerialLink link;
                if (!this._csdLinks.TryGetValue(key, out link))
                    return null;
                if (remove)
                    this._csdLinks.Remove(key);
                return link;
            }
        }

        /// <summary>
        /// Sends a frame on the CSD call of a site; false if there is no call up.
        /// </summary>
        public bool SendToCsd(byte[] data, uint siteId, byte subId)
        {
            SerialLink link = this.GetCsdLink(siteId, subId, false);
            if (link == null || !link.Connected)
                return false;
            return link.Write(data);
        }

        // A call that is up is ended by command: guard time, "+++" (back to command mode), ATH.
        // A dial still running is aborted by any character.
        private static bool HangupCsd(SerialLink link)
        {
            if (!link.Connected)
            {
                link.Write(new byte[] { (byte)'\r' });
                return false;
            }
            link.Connected = false;
            Thread.Sleep(CsdGuardTime);
            link.Command("+++", CsdGuardTime + CsdCommandTimeout, "OK", "NO CARRIER");
            link.Command("ATH\r", CsdCommandTimeout, "OK", "NO CARRIER");
            return true;
        }

        /// <summary>
        /// Hangs up the CSD call of a site, raises Hangup and releases the port. False if the site
        /// has no CSD port open.
        /// </summary>
        public bool DisponseCSDServer(uint siteId, byte subId)
        {
            SerialLink link = this.GetCsdLink(siteId, subId, true);
            if (link == null)
                return false;

            if (HangupCsd(link))
                this.RaiseCsdStep(link, CsdEnumStep.Hangup);
            link.Close();
            return true;
        }

        /// <summary>
        /// Releases the CSD port of a site (after NO CARRIER, or to cancel a dial), ending a call
        /// or a dial that is still on, without a step event. False if the site has no CSD port
        /// open.
        /// </summary>
        public bool DisponseCsdServer(uint siteId, byte subId)
        {
            SerialLink link = this.GetCsdLink(siteId, subId, true);
            if (link == null)
                return false;
            HangupCsd(link);
            link.Close();
            return true;
        }

        #endregion

        /// <summary>
        /// Sends a frame on the route of e: the TCP connection it came in on or the one bound to
        /// (siteId, subId), the UDP endpoint, the serial line, the modem to the telephone (or
        /// the sender of a received SMS), or the CSD call. False if it was not sent.
        /// </summary>
        public bool Send(byte[] data, CommuEventArgs e)
        {
            if (data == null || e == null)
                return false;

            switch (e.Mode)
            {
                case CommunicateMode.GPRS:
                case CommunicateMode.TCP:
                    return this.SendToTcp(data, e);
                case CommunicateMode.UDP:
                    return this.SendToUdp(data, e);
                case CommunicateMode.KZG:
                    return this.SendToRS232(data, e.CommName);
                case CommunicateMode.SMS:
                    return this.SendToSms(data, e);
                case CommunicateMode.CSD:
                    return this.SendToCsd(data, e.SiteId, e.SubId);
            }
            return false;
        }

        /// <summary>
        /// Closes every link opened by CreateUDPServer, CreateTCPServer, CreateRS232Server and
        /// CreateModemServer, with the connected repeaters. CSD calls are left to their own
        /// hang-up.
        /// </summary>
        public void Stop()
        {
            List<UdpClient> udpServers;
            List<TcpListener> tcpServers;
            List<TcpObject> tcpObjects;
            List<SerialLink> links = new List<SerialLink>();
            lock (this._sync)
            {
                udpServers = new List<UdpClient>(this._udpServers);
                tcpServers = new List<TcpListener>(this._tcpServers);
                tcpObjects = new List<TcpObject>(this._tcpObjects);
                links.AddRange(this._rs232Links.Values);
                links.AddRange(this._modemLinks.Values);
                this._udpServers.Clear();
                this._tcpServers.Clear();
                this._tcpObjects.Clear();
                this._rs232Links.Clear();
                this._modemLinks.Clear();
                this._modemTimeouts.Clear();
            }

            foreach (UdpClient udp in udpServers)
                udp.Close();
            foreach (TcpListener listener in tcpServers)
                listener.Stop();
            foreach (TcpObject tcpObject in tcpObjects)
                tcpObject.Client.Close();
            foreach (SerialLink link in links)
                link.Close();
        }
    }
}
