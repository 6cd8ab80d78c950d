using System;
using System.Collections.Concurrent;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace nms_comm_lib
{
    /// <summary>
    /// One open serial port (direct RS232 line, SMS modem or CSD modem) with its reader thread.
    /// Whole frames and text lines are handed to the owner; while an AT command waits for its
    /// result, the lines go to that command instead.
    /// </summary>
    internal class SerialLink
    {
        private readonly SerialPort _port;
        private readonly FrameSplitter _splitter;
        private readonly BlockingCollection<string> _replies = new BlockingCollection<string>();
        private readonly object _writeLock = new object();
        private readonly object _commandLock = new object();
        private volatile bool _running = false;
        private volatile bool _waiting = false;

        internal readonly string CommName;
        internal Action<SerialLink, byte[]> FrameReceived;
        internal Action<SerialLink, string> LineReceived;

        // CSD: the site it dials, and whether the call is up.
        internal uint SiteId;
        internal byte SubId;
        internal volatile bool Connected = false;

        // SMS: the +CMT:/+CMGL: header whose text line comes next.
        internal string PendingHeader;

        private SerialLink(string commName, int baudrate, bool frameMode)
        {
            this.CommName = commName;
            this._port = new SerialPort(commName, baudrate, Parity.None, 8, StopBits.One);
            this._port.Handshake = Handshake.None;
            this._port.ReadTimeout = 200;
            this._splitter = new FrameSplitter(
                (frame) => { if (this.FrameReceived != null) this.FrameReceived(this, frame); },
                this.OnLine);
            this._splitter.FrameMode = frameMode;
        }

        /// <summary>
        /// Opens the port and starts reading it; null if the port cannot be opened.
        /// </summary>
        internal static SerialLink Open(string commName, int baudrate, bool frameMode,
            Action<SerialLink, byte[]> onFrame, Action<SerialLink, string> onLine)
        {
            if (string.IsNullOrEmpty(commName))
                return null;

            SerialLink link = null;
            try
            {
                link = new SerialLink(commName, baudrate, frameMode);
                link.FrameReceived = onFrame;
                link.LineReceived = onLine;
                link._port.Open();
            }
            catch (Exception)
            {
                return null;
            }

            link._running = true;
            Thread reader = new Thread(link.ReadRoutine);
            reader.IsBackground = true;
            reader.Start();
            return link;
        }

        private void ReadRoutine()
        {
            byte[] buffer = new byte[1024];
            while (this._running)
            {
                try
                {
                    int count = this._port.Read(buffer, 0, buffer.Length);
                    if (count > 0)
                        this._splitter.Feed(buffer, count);
                }
                catch (TimeoutException)
                {
                }
                catch (Exception)
                {
                    break;
                }
            }
        }

        private void OnLine(string line)
        {
            if (this.LineReceived != null)
                this.LineReceived(this, line);
        }

        /// <summary>
        /// Gives the line to the AT command waiting for its result; false if none waits.
        /// </summary>
        internal bool TakeReply(string line)
        {
            if (!this._waiting)
                return false;
            this._replies.Add(line);
            return true;
        }

        internal bool Write(byte[] data)
        {
            try
            {
                lock (this._writeLock)
                {
                    this._port.Write(data, 0, data.Length);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes an AT command (or raw bytes) and waits for a line that starts with one of the
        /// final results. Returns that line, or null on a timeout or a failed write.
        /// </summary>
        internal string Command(byte[] command, int timeout, params string[] finals)
        {
            lock (this._commandLock)
            {
                string line;
                while (this._replies.TryTake(out line)) { }
                if (!this._running)
                    return null;

                this._waiting = true;
                try
                {
                    if (!this.Write(command))
                        return null;

                    DateTime end = DateTime.Now.AddMilliseconds(timeout);
                    while (true)
                    {
                        int left = (int)(end - DateTime.Now).TotalMilliseconds;
                        if (left <= 0 || !this._replies.TryTake(out line, left) || line == null)
                            return null;
                        foreach (string final in finals)
                        {
                            if (line.StartsWith(final))
                                return line;
                        }
                    }
                }
                finally
                {
                    this._waiting = false;
                }
            }
        }

        internal string Command(string command, int timeout, params string[] finals)
        {
            return this.Command(Encoding.ASCII.GetBytes(command), timeout, finals);
        }

        internal bool IsOpen
        {
            get { return this._running; }
        }

        /// <summary>
        /// Stops the reader, ends a waiting command and closes the port. It does not wait for the
        /// reader, so it may be called from an event handler on that link.
        /// </summary>
        internal void Close()
        {
            this._running = false;
            this._replies.Add(null);
            try
            {
                this._port.Close();
            }
            catch (Exception)
            {
            }
        }
    }
}
