namespace nms_comm_lib
{
    /// <summary>
    /// The link a site is reached on. Site.CommMode stores it as a byte. The program names
    /// CSD, GPRS, KZG, SMS, TCP, UDP and WebService (CSD is 0x02, the value main.xaml.cs checks
    /// before dialling); the parameter tab of the user controls names the protocol variants
    /// Met, IDP, IDU, UdpSkl, TcpSkl, UdpMudp and UdpMudt to size its request chunks.
    /// </summary>
    public enum CommunicateMode : byte
    {
        KZG = 0x00,
        SMS = 0x01,
        CSD = 0x02,
        GPRS = 0x03,
        TCP = 0x04,
        UDP = 0x05,
        WebService = 0x06,

        Met = 0x10,
        IDP = 0x11,
        IDU = 0x12,
        UdpSkl = 0x13,
        TcpSkl = 0x14,
        UdpMudp = 0x15,
        UdpMudt = 0x16
    }
}
