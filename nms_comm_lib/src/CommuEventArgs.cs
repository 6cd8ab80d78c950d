using System;
using System.Net;

namespace nms_comm_lib
{
    /// <summary>
    /// Raised once for every whole frame or modem text line received on any link.
    /// </summary>
    public delegate void CommunDataReceiveHandler(object sender, CommuEventArgs e);

    /// <summary>
    /// Raised for each step of a CSD dial-up.
    /// </summary>
    public delegate void SerialCsdOpsReceiveHandler(object sender, CsdEventArgs e);

    /// <summary>
    /// Raised with the text result of each AT command of the SMS modem's initialisation.
    /// </summary>
    public delegate void CommunSmsAtInitResultHandler(string text);

    /// <summary>
    /// The data of one frame and its route: the link it came in on (received) or the link it is
    /// to be sent on (built by the caller). A received one also carries the way back, so that
    /// Send(ackData, e) answers on the same channel.
    /// </summary>
    public class CommuEventArgs : EventArgs
    {
        private byte[] _data;
        private CommunicateMode _mode;
        private bool _isReceive = false;
        private string _phoneText = string.Empty;

        internal uint SiteId;
        internal byte SubId;
        internal string CommName;
        internal string Telephone;
        internal IPEndPoint EndPoint;
        internal TcpObject TcpObject;
        internal System.Net.Sockets.UdpClient Udp;

        /// <summary>
        /// A frame with its link only (a timed-out request replayed by the program).
        /// </summary>
        public CommuEventArgs(byte[] data, CommunicateMode mode)
        {
            this._data = data;
            this._mode = mode;
        }

        /// <summary>
        /// A frame for the TCP (GPRS) connection bound to the site by its login report.
        /// </summary>
        public CommuEventArgs(byte[] data, uint siteId, byte subId)
            : this(data, CommunicateMode.GPRS)
        {
            this.SiteId = siteId;
            this.SubId = subId;
        }

        /// <summary>
        /// A frame for the serial port named commName (KZG, a direct RS232 line).
        /// </summary>
        public CommuEventArgs(byte[] data, string commName, CommunicateMode mode)
            : this(data, mode)
        {
            this.CommName = commName;
        }

        /// <summary>
        /// A frame sent as an SMS through the modem on commName to telephone.
        /// </summary>
        public CommuEventArgs(byte[] data, string commName, string telephone)
            : this(data, CommunicateMode.SMS)
        {
            this.CommName = commName;
            this.Telephone = telephone;
        }

        /// <summary>
        /// A UDP datagram to ep.
        /// </summary>
        public CommuEventArgs(byte[] data, IPEndPoint ep)
            : this(data, CommunicateMode.UDP)
        {
            this.EndPoint = ep;
        }

        /// <summary>
        /// A frame received on a TCP connection (labelled GPRS).
        /// </summary>
        internal CommuEventArgs(byte[] data, TcpObject tcpObject)
            : this(data, CommunicateMode.GPRS)
        {
            this.TcpObject = tcpObject;
        }

        /// <summary>
        /// The raw bytes of one whole frame, or one modem text.
        /// </summary>
        public byte[] Data
        {
            get { return this._data; }
        }

        /// <summary>
        /// The link the data came in on or goes out on.
        /// </summary>
        public CommunicateMode Mode
        {
            get { return this._mode; }
            internal set { this._mode = value; }
        }

        /// <summary>
        /// True only on a timed-out request replayed by the program; false on every real receive.
        /// </summary>
        public bool IsReceive
        {
            get { return this._isReceive; }
            set { this._isReceive = value; }
        }

        /// <summary>
        /// The sender number of a received SMS, set by the program; an answer through Send goes
        /// back to it.
        /// </summary>
        public string PhoneText
        {
            get { return this._phoneText; }
            set { this._phoneText = value; }
        }
    }
}
