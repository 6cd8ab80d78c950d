using System.Net.Sockets;

namespace nms_comm_lib
{
    /// <summary>
    /// One repeater connected to the TCP (GPRS) server. It is the sender of the frames received
    /// on that connection; the program binds it to a site (SiteId, Subid) on the login report,
    /// and sends by (siteId, subId) go to the connection bound so.
    /// </summary>
    public class TcpObject
    {
        private uint _siteId;
        private byte _subid;
        private bool _isBound = false;

        internal TcpClient Client;
        internal NetworkStream Stream;
        internal readonly object WriteLock = new object();

        internal TcpObject(TcpClient client)
        {
            this.Client = client;
            this.Stream = client.GetStream();
        }

        public uint SiteId
        {
            get { return this._siteId; }
            set { this._siteId = value; this._isBound = true; }
        }

        public byte Subid
        {
            get { return this._subid; }
            set { this._subid = value; this._isBound = true; }
        }

        internal bool IsBound
        {
            get { return this._isBound; }
        }
    }
}
