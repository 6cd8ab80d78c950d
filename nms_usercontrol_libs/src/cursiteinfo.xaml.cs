/*
 * A user control shows one site's summary through data binding to a single SiteBaseInformation
 * instance. That instance is set as the DataContext once and never replaced. Callers refresh the
 * display by copying new values into it, which raises a change notification per property. Two
 * context-menu handlers forward their clicks to public events so the host decides what to open.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace nms_usercontrol_libs.src
{
    /// <summary>
    /// Interaction logic for CurSiteInfo.xaml
    /// </summary>
    public partial class CurSiteInfo : UserControl
    {
        /// <summary>
        /// Created once and bound once. Replacing this reference would detach the DataContext
        /// binding, so the Display methods copy into it instead.
        /// </summary>
        private SiteBaseInformation _siteBaseInformation = new SiteBaseInformation();

        public SiteBaseInformation SiteBaseInfo
        {
            get { return _siteBaseInformation; }
        }

        /// <summary>
        /// Raised from the context-menu handlers with the original sender and event args passed
        /// through unchanged.
        /// </summary>
        public event RoutedEventHandler AlarmHistoryRoutedEventHandler;
        public event RoutedEventHandler SitePropertiesRoutedEventHandler;

        public CurSiteInfo()
        {
            InitializeComponent();
            this.DataContext = SiteBaseInfo;
        }

        /// <summary>
        /// Builds a temporary SiteBaseInformation and copies it into the bound instance.
        /// protocolType becomes CommunicationMode, and siteId and subId are joined as SiteText,
        /// e.g. 12 and 3 give "12-3".
        /// </summary>
        public void DisplaySiteBaseInformation(UInt32 siteId, byte subId, String deviceNo, String ipv4Address, String ipv4Port, String telephone, String nmsTelephone, String serialName, String protocolType)
        {
            var siteInfo = new SiteBaseInformation(siteId, subId, deviceNo, ipv4Address, ipv4Port, telephone, nmsTelephone, serialName, protocolType);
            SiteBaseInfo.Copy(siteInfo);
        }

        //display
        public void DisplaySiteBaseInformation(SiteBaseInformation siteBase)
        {
            SiteBaseInfo.Copy(siteBase);
        }

        private void MenuItem_ClickSiteProperties(object sender, RoutedEventArgs e)
        {
            // With no subscriber the click does nothing.
            if (SitePropertiesRoutedEventHandler != null)
                SitePropertiesRoutedEventHandler(sender, e);
        }

        private void MenuItem_ClickAlarmHistory(object sender, RoutedEventArgs e)
        {
            if (AlarmHistoryRoutedEventHandler != null)
                AlarmHistoryRoutedEventHandler(sender, e);
        }
    }

    /// <summary>
    /// A bindable record of a site's display strings. Each setter stores its value and raises
    /// PropertyChanged with that property's name, so bound controls update.
    /// </summary>
    public class SiteBaseInformation : INotifyPropertyChanged
    {
        private String _siteText;
        private String _deviceNo;
        private String _ipv4Address;
        private String _ipv4Port;
        private String _telephone;
        private String _nmsTelephone;
        private String _serialName;
        private String _communicationMode;

        public String SiteText
        {
            get { return _siteText; }
            set { _siteText = value; OnPropertyChanged("SiteText"); }
        }
        public String DeviceNo
        {
            get { return _deviceNo; }
            set { _deviceNo = value; OnPropertyChanged("DeviceNo"); }
        }
        public String Ipv4Address
        {
            get { return _ipv4Address; }
            set { _ipv4Address = value; OnPropertyChanged("Ipv4Address"); }
        }
        public String Ipv4Port
        {
            get { return _ipv4Port; }
            set { _ipv4Port = value; OnPropertyChanged("Ipv4Port"); }
        }
        public String Telephone
        {
            get { return _telephone; }
            set { _telephone = value; OnPropertyChanged("Telephone"); }
        }
        public String NmsTelephone
        {
            get { return _nmsTelephone; }
            set { _nmsTelephone = value; OnPropertyChanged("NmsTelephone"); }
        }
        public String SerialName
        {
            get { return _serialName; }
            set { _serialName = value; OnPropertyChanged("SerialName"); }
        }
        public String CommunicationMode
        {
            get { return _communicationMode; }
            set { _communicationMode = value; OnPropertyChanged("CommunicationMode"); }
        }

        /// <summary>
        /// All properties stay null.
        /// </summary>
        public SiteBaseInformation()
        {

        }

        public SiteBaseInformation(UInt32 siteId, byte subId, String deviceNo, String ipv4Address, String ipv4Port, String telephone, String nmsTelephone, String serialName, String mode)
        {
            // The site number and sub-number are formatted as "siteId-subId", e.g. 7 and 0 become
            // "7-0".
            SiteText = String.Format("{0}-{1}", siteId, subId);
            DeviceNo = deviceNo;
            Ipv4Port = ipv4Port;
            Ipv4Address = ipv4Address;
            Telephone = telephone;
            NmsTelephone = nmsTelephone;
            SerialName = serialName;
            CommunicationMode = mode;
        }

        /// <summary>
        /// Takes SiteText already formatted, which lets Clone rebuild an instance without knowing
        /// the original numbers.
        /// </summary>
        public SiteBaseInformation(String siteText, String deviceNo, String ipv4Address, String ipv4Port, String telephone, String nmsTelephone, String serialName, String mode)
        {
            SiteText = siteText;
            DeviceNo = deviceNo;
            Ipv4Port = ipv4Port;
            Ipv4Address = ipv4Address;
            Telephone = telephone;
            NmsTelephone = nmsTelephone;
            SerialName = serialName;
            CommunicationMode = mode;
        }

        /// <summary>
        /// The new instance has the same strings but no PropertyChanged subscribers, so bindings on
        /// this instance are not shared with it.
        /// </summary>
        public SiteBaseInformation Clone()
        {
            return new SiteBaseInformation(SiteText, DeviceNo, Ipv4Address, Ipv4Port, Telephone, NmsTelephone, SerialName, CommunicationMode);
        }

        /// <summary>
        /// Assigns every property through its setter, so PropertyChanged fires eight times, even
        /// for values that did not change. A null other throws.
        /// </summary>
        public void Copy(SiteBaseInformation other)
        {
            SiteText = other.SiteText;
            DeviceNo = other.DeviceNo;
            Ipv4Port = other.Ipv4Port;
            Ipv4Address = other.Ipv4Address;
            Telephone = other.Telephone;
            NmsTelephone = other.NmsTelephone;
            SerialName = other.SerialName;
            CommunicationMode = other.CommunicationMode;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The names passed in must match the property names exactly, or bound controls will not
        /// refresh.
        /// </summary>
        private void OnPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
