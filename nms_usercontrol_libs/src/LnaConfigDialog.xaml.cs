/*
 * Lets the user edit LAN settings (IP address, port and timeout) in a window. The constructor
 * fills the fields from the given LanConfigEventArgs. Save parses the fields, raises
 * LanConfigEventCompleted with a new LanConfigEventArgs and then closes the window. Cancel closes
 * the window without raising anything.
 */
using System;
using System.Windows;
using System.Windows.Controls;


namespace nms_usercontrol_libs.src
{
    /// <summary>
    /// LnaConfigDialog.xaml 的交互逻辑
    /// </summary>
    public partial class LnaConfigDialog : Window
    {
        /// <summary>
        /// Raised only from Save, so subscribers must attach before the user clicks Save.
        /// </summary>
        public event LanConfigEventHandler LanConfigEventCompleted;

        public LnaConfigDialog(LanConfigEventArgs e)
        {
            this.InitializeComponent();

            // Insert code required on object creation below this point.
            //初始化值的映射
            this.localIpTextBox.Text = e.IPAddress;
            this.localPortTextBox.Text = e.Port.ToString();
            this.timeoutComboBox.Text = e.Timeout.ToString();
        }

        private void btnSave_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                ushort port = 0;
                // TryParse rejects negatives, non-digits and values above 65535; for example
                // "70000" falls back to 11000.
                if (!UInt16.TryParse(this.localPortTextBox.Text.Trim(), out port))
                {
                    port = 11000;
                }
                int timeout = 0;
                if (!Int32.TryParse(this.timeoutComboBox.Text.Trim(), out timeout))
                {
                    timeout = 11000;
                }
                string ipAddress = this.localIpTextBox.Text.Trim();
                // With no subscriber the values are discarded, but the window still closes.
                if(LanConfigEventCompleted != null)
                {
                    LanConfigEventArgs lanconfig = new LanConfigEventArgs(ipAddress, port, timeout);
                    LanConfigEventCompleted(this, lanconfig);
                }

                //关闭
                this.Close();
            }
            catch(Exception ex)
            {
                // If parsing setup or a handler throws, Close is skipped and the window stays
                // open.
                System.Console.WriteLine(ex.Message);
            }

        }

        private void btnCancel_ClickHandler(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
