using System.Collections.ObjectModel;

namespace nms_excel_lib
{
    /// <summary>
    /// Link types in nms_mode_args.xml. The main window and the settings dialog name the same
    /// values differently, so each pair below is one value.
    /// </summary>
    public enum XmlType
    {
        InvalidXmlElement = 0,
        COM_DRV_RS232 = 1,
        KzgElement = COM_DRV_RS232,
        COM_DRV_SMS = 2,
        ModemElement = COM_DRV_SMS,
        COM_DRV_CSD = 3,
        CsdElement = COM_DRV_CSD,
        NET_DRV_CLIENTTCP = 4,
        TcpElement = NET_DRV_CLIENTTCP,
        NET_DRV_LOCALUDP = 5,
        UdpElement = NET_DRV_LOCALUDP
    }

    /// <summary>
    /// One link: a serial port (CommName, Baudrate) or a network port (IPAddress, Port).
    /// Timeout is in seconds.
    /// </summary>
    public class XmlElemetEx
    {
        public XmlType Type { get; set; }
        public string CommName { get; set; }
        public int Baudrate { get; set; }
        public int Timeout { get; set; }
        public string IPAddress { get; set; }
        public ushort Port { get; set; }
    }

    /// <summary>
    /// The links in file order.
    /// </summary>
    public class XmlElementCollection : ObservableCollection<XmlElemetEx>
    {
        public XmlElementCollection() : base() { }

        /// <summary>
        /// Adds a network link.
        /// </summary>
        public void CreateGenericXmlData(string ipAddress, ushort port, int timeout, XmlType type)
        {
            XmlElemetEx element = new XmlElemetEx();
            element.Type = type;
            element.IPAddress = ipAddress;
            element.Port = port;
            element.Timeout = timeout;
            this.Add(element);
        }

        /// <summary>
        /// Adds a serial link.
        /// </summary>
        public void CreateGenericXmlData(string commName, int baudrate, int timeout, XmlType type)
        {
            XmlElemetEx element = new XmlElemetEx();
            element.Type = type;
            element.CommName = commName;
            element.Baudrate = baudrate;
            element.Timeout = timeout;
            this.Add(element);
        }
    }
}
