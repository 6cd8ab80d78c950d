/*
 * Loads saved communication settings into two network rows (UDP and TCP) and six serial-port rows,
 * then writes the checked rows back when the user saves. InitializeComponentControls walks the
 * XmlElementCollection and places each network entry in its fixed row and each serial entry in the
 * next free serial row. btnSave_ClickHandler reads the rows in a fixed order, builds a new
 * collection and writes it to nms_mode_args.xml. It then raises ComParametersEventCompleted and
 * closes the window. The serial mode texts set on load must match the ones CompareSerialModeName
 * tests on save.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using nms_database_lib;
using nms_usercontrol_libs.src;
using nms_excel_lib;

namespace omc.src
{
    /// <summary>
    /// ComParametersWin.xaml 的交互逻辑
    /// </summary>
    public partial class ComParametersWin : Window
    {
        /// <summary>
        /// 通讯参数保存成功后触发的事件
        /// </summary>
        public event ComParametersEventHandler ComParametersEventCompleted;

        /// <summary>
        /// 通讯参数设置
        /// </summary>
        /// <param name="collection">通讯参数集合</param>
        public ComParametersWin(XmlElementCollection collection)
        {
            // InitializeComponent creates the named row controls, so it must run before
            // InitializeComponentControls, which uses them.
            InitializeComponent();
            InitializeComponentControls(collection);
        }// end constructor

        /// <summary>
        /// 初始化控件
        /// </summary>
        /// <param name="collection">端口配置参数</param>
        private void InitializeComponentControls(XmlElementCollection collection)
        {
            // i counts only serial entries, in collection order, and picks the serial row for
            // each. For example, for the entries UDP, RS232, TCP, SMS, RS232 goes to comParameter1
            // and SMS to comParameter2.
            int i = 0;
            // The network rows carry their names also when the file holds no entry for them.
            udpLanParameters.SetLanParametersName("UDP/RJ45", new LanConfigEventArgs());
            tcpLanParameters.SetLanParametersName("TCP/GPRS", new LanConfigEventArgs());
            foreach (XmlElemetEx element in collection)
            { 
                // Entry types other than the five cases below fall through to default and are
                // skipped.
                switch (element.Type)
                {                  
                    case XmlType.NET_DRV_LOCALUDP:
                        LanConfigEventArgs udpArgs = new LanConfigEventArgs(element.IPAddress, element.Port, element.Timeout, true);
                        // If the collection holds more than one UDP entry, each later entry
                        // replaces the earlier one in the same row.
                        udpLanParameters.SetLanParametersName("UDP/RJ45", udpArgs);
                        break;
                    case XmlType.NET_DRV_CLIENTTCP:
                        LanConfigEventArgs tcpArgs = new LanConfigEventArgs(element.IPAddress, element.Port, element.Timeout, true);
                        // As with UDP, only the last TCP entry stays in the row.
                        tcpLanParameters.SetLanParametersName("TCP/GPRS", tcpArgs);
                        break;
                    case XmlType.COM_DRV_RS232:
                    case XmlType.COM_DRV_SMS:
                    case XmlType.COM_DRV_CSD:
                        // These texts are the only ones CompareSerialModeName turns back into a
                        // type. A changed text here would be saved as InvalidXmlElement.
                        string strMode=string.Empty;
                        switch (element.Type)
                        {
                            case XmlType.COM_DRV_RS232:
                                strMode = "RS232";
                                break;
                            case XmlType.COM_DRV_SMS:
                                strMode = "Short Message";
                                break;
                            case XmlType.COM_DRV_CSD:
                                strMode = "CSD";
                                break;
                        }
                        ComConfigEventArgs comArg = new ComConfigEventArgs(element.CommName, element.Baudrate, element.Timeout,strMode, true);
                        // Rows are filled in order, so row N shows the N-th serial entry of the
                        // collection.
                        switch (i)
                        { 
                            case 0:
                                comParameter1.SetConfigSerialName(element.CommName, comArg);
                                break;
                            case 1:
                                comParameter2.SetConfigSerialName(element.CommName, comArg);
                                break;
                            case 2:
                                comParameter3.SetConfigSerialName(element.CommName, comArg);
                                break;
                            case 3:
                                comParameter4.SetConfigSerialName(element.CommName, comArg);
                                break;
                            case 4:
                                comParameter5.SetConfigSerialName(element.CommName, comArg);
                                break;
                            case 5:
                                comParameter6.SetConfigSerialName(element.CommName, comArg);
                                break;
                            // The seventh and later serial entries also go to comParameter6. Each
                            // one replaces the previous, so that row ends up with the last serial
                            // entry.
                            default:
                                comParameter6.SetConfigSerialName(element.CommName, comArg);
                                break;
                        }
                        // i grows only for serial entries, so network entries never take up a
                        // serial row.
                        i++;
                        break;
                    default:
                        break;
                }
            }
        }// end method

        /// <summary>
        /// 透传对比串口通讯名称参数转换
        /// </summary>
        /// <param name="strName">串口通讯模式名称</param>
        /// <returns>转换模式名称</returns>
        private XmlType CompareSerialModeName(string strName)
        {
            // Any other text, including null or a different letter case, keeps InvalidXmlElement.
            // Matching uses exact string equality.
            XmlType type = XmlType.InvalidXmlElement;
            if (strName == "RS232")
            {
                type = XmlType.COM_DRV_RS232;
            }
            else if (strName == "Short Message")
            {
                type = XmlType.COM_DRV_SMS;
            }
            else if (strName == "CSD")
            {
                type = XmlType.COM_DRV_CSD;
            }
            return type;
        }// end method CompareSerialModeName

        /// <summary>
        /// 保存端口通讯参数
        /// </summary>
        /// <param name="sender">保存端口通讯参数按钮</param>
        /// <param name="e">事件参数</param>
        private void btnSave_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                // The collection starts empty, so unchecked rows are dropped from the file, not
                // kept from the earlier settings.
                XmlElementCollection collection = new XmlElementCollection();
                // Entries are added as TCP, UDP, then serial rows 1 to 6. On the next load, serial
                // entries fill rows from the first one up. If only rows 2 and 5 are checked, they
                // come back as rows 1 and 2.
                LanConfigEventArgs tcpArgs = this.tcpLanParameters.LanConfigParameters;
                if (tcpArgs.Checked)
                {
                    collection.CreateGenericXmlData(tcpArgs.IPAddress, tcpArgs.Port, tcpArgs.Timeout, XmlType.NET_DRV_CLIENTTCP);
                }
                LanConfigEventArgs udpArgs = this.udpLanParameters.LanConfigParameters;
                if (udpArgs.Checked)
                {
                    collection.CreateGenericXmlData(udpArgs.IPAddress, udpArgs.Port, udpArgs.Timeout, XmlType.NET_DRV_LOCALUDP);
                }
                ComConfigEventArgs configArgs1 = this.comParameter1.ComConfigParameters;
                if (configArgs1.Checked)
                {
                    // A checked row with no port name stops the whole save. Nothing is written,
                    // entries already gathered are discarded, no event is raised and the window
                    // stays open.
                    if (string.IsNullOrEmpty(configArgs1.ComName))
                    {
                        MessageBox.Show("Please select first com name try again!!", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return;
                    }
                    // The mode text shown in the row is turned back into the entry type written to
                    // the file.
                    XmlType xml = CompareSerialModeName(configArgs1.ModeName);
                    collection.CreateGenericXmlData(configArgs1.ComName, configArgs1.Baudrate, configArgs1.Timeout, xml);
                }
                ComConfigEventArgs configArgs2 = this.comParameter2.ComConfigParameters;
                if (configArgs2.Checked)
                {
                    if (string.IsNullOrEmpty(configArgs2.ComName))
                    {
                        MessageBox.Show("Please select second com name try again!!", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return;
                    }
                    XmlType xml = CompareSerialModeName(configArgs2.ModeName);
                    collection.CreateGenericXmlData(configArgs2.ComName, configArgs2.Baudrate, configArgs2.Timeout, xml);
                }
                ComConfigEventArgs configArgs3 = this.comParameter3.ComConfigParameters;
                if (configArgs3.Checked)
                {
                    if (string.IsNullOrEmpty(configArgs3.ComName))
                    {
                        MessageBox.Show("Please select third com name try again!!", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return;
                    }
                    XmlType xml = CompareSerialModeName(configArgs3.ModeName);
                    collection.CreateGenericXmlData(configArgs3.ComName, configArgs3.Baudrate, configArgs3.Timeout,xml);
                }
                ComConfigEventArgs configArgs4 = this.comParameter4.ComConfigParameters;
                if (configArgs4.Checked)
                {
                    if (string.IsNullOrEmpty(configArgs4.ComName))
                    {
                        MessageBox.Show("Please select fourth com name try again!!", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return;
                    }
                    XmlType xml = CompareSerialModeName(configArgs4.ModeName);
                    collection.CreateGenericXmlData(configArgs4.ComName, configArgs4.Baudrate, configArgs4.Timeout, xml);
                }
                ComConfigEventArgs configArgs5 = this.comParameter5.ComConfigParameters;
                if (configArgs5.Checked)
                {
                    if (string.IsNullOrEmpty(configArgs5.ComName))
                    {
                        MessageBox.Show("Please select  fifth com name try again!!", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return;
                    }
                    XmlType xml = CompareSerialModeName(configArgs5.ModeName);
                    collection.CreateGenericXmlData(configArgs5.ComName, configArgs5.Baudrate, configArgs5.Timeout,xml);
                }
                ComConfigEventArgs configArgs6 = this.comParameter6.ComConfigParameters;
                if (configArgs6.Checked)
                {
                    if (string.IsNullOrEmpty(configArgs6.ComName))
                    {
                        MessageBox.Show("Please select sixth com name try again!!", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return;
                    }
                    XmlType xml = CompareSerialModeName(configArgs6.ModeName);
                    collection.CreateGenericXmlData(configArgs6.ComName, configArgs6.Baudrate, configArgs6.Timeout,xml);
                }
                // ExportXml is created with the file name only, with no folder part.
                ExportXml xmlManager = new ExportXml("nms_mode_args.xml");
                xmlManager.ToXml(collection);
                // Subscribers are notified only after ToXml returns without throwing, so they see
                // the newly written settings.
                if(ComParametersEventCompleted!=null)
                {
                    ComParametersEventCompleted(this,new EventArgs());
                }
                MessageBox.Show("Save successfully", "Information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                // The window closes only on this path. Validation returns and caught exceptions
                // leave it open.
                Close();
            }
            catch(Exception ee)
            {
                // Failures are shown in a message box and the window stays open.
                // A failure while writing the file leaves subscribers unnotified.
                Console.WriteLine(ee.Message);
                MessageBox.Show(ee.Message, "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }// end method btnSave_ClickHandler

        /// <summary>
        /// 取消关闭窗口
        /// </summary>
        /// <param name="sender">关闭窗口按钮</param>
        /// <param name="e">事件参数</param>
        private void btnCancel_ClickHandler(object sender, RoutedEventArgs e)
        {
            // Cancel closes without writing the file or raising ComParametersEventCompleted.
            Close();
        }//end method

    }// end class
}
