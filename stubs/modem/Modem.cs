// STAND-IN, not part of the product: a GSM modem (or a direct serial line) for tests and trials
// on a pseudo-terminal (on Linux, one end of a socat pty pair; the program opens the other end).
// As a modem it answers the AT commands the program sends (AT, ATE0/1, ATZ, AT+CMGF, AT+CNMI,
// AT+CMGL, AT+CMGS with its "> " prompt, ATD to CONNECT or NO CARRIER, "+++" and ATH), and passes
// the frames to and from repeater stand-ins reached by telephone number: a dialled call carries the
// binary frames, an SMS the ASCII form, and an answer or report comes back as an incoming SMS
// (+CMT: when AT+CNMI asks for it, else kept for AT+CMGL). As a direct line it only carries the
// frames between the port and one repeater.
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using System.Threading;
using CmccLib.Cmcc;
using RepeaterStandIn;

namespace ModemStandIn
{
    public class Modem
    {
        private const int GuardTime = 1000;

        private readonly SerialPort _port;
        private readonly IDictionary<string, Repeater> _network;
        private readonly Repeater _direct;
        private readonly object _writeLock = new object();
        private readonly List<byte> _buffer = new List<byte>();
        private readonly List<KeyValuePair<string, string>> _stored = new List<KeyValuePair<string, string>>();
        private volatile bool _running = false;

        private bool _echo = true;
        private bool _textMode = false;
        private bool _showNew = false;
        private string _smsTo = null;
        private int _messageRef = 0;
        private Repeater _call = null;
        private bool _online = false;
        private int _plus = 0;

        /// <summary>
        /// A modem on portName that reaches the repeaters of network by their telephone numbers.
        /// </summary>
        public Modem(string portName, IDictionary<string, Repeater> network)
        {
            this._network = network;
            this._port = new SerialPort(portName, 9600, Parity.None, 8, StopBits.One);
            this._port.ReadTimeout = 200;
            foreach (KeyValuePair<string, Repeater> item in network)
                this.AttachSms(item.Key, item.Value);
        }

        // Off a call, a repeater's reports come in as SMS from its number.
        private void AttachSms(string number, Repeater repeater)
        {
            repeater.SocketType = CmccSocketType.Sms;
            repeater.Output = (frame) =>
            {
                lock (this._buffer)
                {
                    this.ReceiveSms(number, Encoding.ASCII.GetString(frame));
                }
                return true;
            };
        }

        private void EndCall()
        {
            foreach (KeyValuePair<string, Repeater> item in this._network)
            {
                if (item.Value == this._call)
                    this.AttachSms(item.Key, item.Value);
            }
            this._call = null;
            this._online = false;
        }

        /// <summary>
        /// A direct serial line on portName to one repeater.
        /// </summary>
        public Modem(string portName, Repeater direct)
            : this(portName, new Dictionary<string, Repeater>())
        {
            this._direct = direct;
            this._online = true;
        }

        public void Start()
        {
            this._port.Open();
            if (this._direct != null)
            {
                this._direct.SocketType = CmccSocketType.Socket9600;
                this._direct.Output = this.Write;
            }
            this._running = true;
            Thread thread = new Thread(this.ReadRoutine);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            this._running = false;
            try
            {
                this._port.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The far end drops the call: NO CARRIER.
        /// </summary>
        public void RemoteHangup()
        {
            lock (this._buffer)
            {
                if (this._call == null)
                    return;
                this.EndCall();
            }
            this.Write("\r\nNO CARRIER\r\n");
        }

        private bool Write(byte[] data)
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

        private void Write(string text)
        {
            this.Write(Encoding.ASCII.GetBytes(text));
        }

        private void ReadRoutine()
        {
            byte[] buffer = new byte[1024];
            while (this._running)
            {
                int count;
                try
                {
                    count = this._port.Read(buffer, 0, buffer.Length);
                }
                catch (TimeoutException)
                {
                    continue;
                }
                catch (Exception)
                {
                    return;
                }

                lock (this._buffer)
                {
                    for (int i = 0; i < count; i++)
                    {
                        if (this._online)
                            this.DataByte(buffer[i]);
                        else
                            this.CommandByte(buffer[i]);
                    }
                }
            }
        }

        #region data (a call or the direct line)

        private void DataByte(byte b)
        {
            Repeater repeater = this._direct ?? this._call;
            if (this._buffer.Count > 0)
            {
                this._buffer.Add(b);
                if (b != 0x7E)
                    return;
                if (this._buffer.Count == 2)
                {
                    this._buffer.RemoveAt(1);
                    return;
                }
                byte[] answer = repeater.Process(this._buffer.ToArray());
                this._buffer.Clear();
                if (answer != null)
                    this.Write(answer);
                return;
            }

            if (b == 0x7E)
            {
                this._plus = 0;
                this._buffer.Add(b);
                return;
            }

            // "+++" (outside a frame) then the guard time: back to command mode, the call kept.
            this._plus = (b == '+' && this._direct == null) ? this._plus + 1 : 0;
            if (this._plus == 3)
            {
                this._plus = 0;
                // This stub waits the guard time only after the third plus and never checks for
                // silence before or after it. A Hayes modem needs a pause on both sides of "+++".
                Thread.Sleep(GuardTime);
                this._online = false;
                this.Write("\r\nOK\r\n");
            }
        }

        #endregion

        #region commands

        private void CommandByte(byte b)
        {
            if (this._smsTo != null)
            {
                // The text of AT+CMGS ends with Ctrl-Z (send) or Esc (cancel).
                if (b == 0x1A || b == 0x1B)
                {
                    string text = Encoding.ASCII.GetString(this._buffer.ToArray());
                    string to = this._smsTo;
                    this._buffer.Clear();
                    this._smsTo = null;
                    if (b == 0x1A)
                        this.SendSms(to, text);
                    else
                        this.Write("\r\nOK\r\n");
                }
                else
                {
                    this._buffer.Add(b);
                }
                return;
            }

            if (this._echo)
                this.Write(new byte[] { b });
            if (b == '\n')
                return;
            if (b != '\r')
            {
                this._buffer.Add(b);
                return;
            }

            string line = Encoding.ASCII.GetString(this._buffer.ToArray()).Trim();
            this._buffer.Clear();
            if (line.Length > 0)
                this.Execute(line);
        }

        private void Execute(string line)
        {
            if (!line.ToUpper().StartsWith("AT"))
            {
                this.Write("\r\nERROR\r\n");
                return;
            }
            string command = line.Substring(2);
            string upper = command.ToUpper();

            if (upper == "" || upper == "Z")
            {
                if (upper == "Z")
                {
                    this._echo = true;
                    this._textMode = false;
                    this._showNew = false;
                }
                this.Write("\r\nOK\r\n");
            }
            else if (upper == "E0" || upper == "E1")
            {
                this._echo = upper == "E1";
                this.Write("\r\nOK\r\n");
            }
            else if (upper.StartsWith("+CMGF="))
            {
                this._textMode = upper == "+CMGF=1";
                this.Write("\r\nOK\r\n");
            }
            else if (upper.StartsWith("+CNMI="))
            {
                string[] fields = upper.Substring(6).Split(',');
                this._showNew = fields.Length > 1 && fields[1] != "0";
                this.Write("\r\nOK\r\n");
            }
            else if (upper.StartsWith("+CMGL"))
            {
                StringBuilder list = new StringBuilder();
                for (int i = 0; i < this._stored.Count; i++)
                {
                    // Every stored message is listed as REC UNREAD, whatever status AT+CMGL asks
                    // for, with the current time and a fixed +00 zone.
                    list.AppendFormat("\r\n+CMGL: {0},\"REC UNREAD\",\"{1}\",,\"{2}\"\r\n{3}", i + 1,
                        this._stored[i].Key, DateTime.Now.ToString("yy/MM/dd,HH:mm:ss+00"), this._stored[i].Value);
                }
                // Listing empties the store here. A GSM modem filters by the requested status and
                // keeps messages until they are deleted with AT+CMGD.
                this._stored.Clear();
                list.Append("\r\n\r\nOK\r\n");
                this.Write(list.ToString());
            }
            else if (upper.StartsWith("+CMGS=") && this._textMode)
            {
                this._smsTo = command.Substring(6).Trim('"');
                this.Write("\r\n> ");
            }
            else if (upper.StartsWith("D"))
            {
                string number = command.Substring(1).TrimStart('T', 't', 'P', 'p').TrimEnd(';');
                Repeater repeater;
                if (this._call == null && this._network.TryGetValue(number, out repeater))
                {
                    this._call = repeater;
                    repeater.SocketType = CmccSocketType.Socket9600;
                    repeater.Output = (frame) => this._call == repeater && this.Write(frame);
                    this._online = true;
                    this.Write("\r\nCONNECT 9600\r\n");
                }
                else
                {
                    this.Write("\r\nNO CARRIER\r\n");
                }
            }
            else if (upper == "H" || upper == "H0")
            {
                if (this._call != null)
                    this.EndCall();
                this.Write("\r\nOK\r\n");
            }
            else
            {
                // Any command not handled above gives ERROR in this stub, including ones a GSM
                // modem answers, such as AT+CSQ.
                this.Write("\r\nERROR\r\n");
            }
        }

        private void SendSms(string to, string text)
        {
            this.Write(String.Format("\r\n+CMGS: {0}\r\n\r\nOK\r\n", ++this._messageRef));

            Repeater repeater;
            if (!this._network.TryGetValue(to, out repeater))
                return;
            byte[] answer = repeater.Process(Encoding.ASCII.GetBytes(text));
            if (answer != null)
                this.ReceiveSms(to, Encoding.ASCII.GetString(answer));
        }

        private void ReceiveSms(string from, string text)
        {
            if (this._showNew)
            {
                this.Write(String.Format("\r\n+CMT: \"{0}\",,\"{1}\"\r\n{2}\r\n", from,
                    DateTime.Now.ToString("yy/MM/dd,HH:mm:ss+00"), text));
            }
            else
            {
                this._stored.Add(new KeyValuePair<string, string>(from, text));
            }
        }

        #endregion
    }
}
