/*
 * Relays clicks on the toolbar's buttons to public events, so a host window can handle each action
 * without reaching into the buttons. Each handler checks for a subscriber and does nothing when
 * there is none. Only the start-server event returns a value, and the toolbar uses it to pick the
 * server icon.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace nms_usercontrol_libs.src
{
    /// <summary>
    /// ToolBar.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ToolBar : UserControl
    {
        /// <summary>
        /// Exit uses a different delegate type from the other buttons, and its handler passes a
        /// UserEventArgs instead of a plain EventArgs.
        /// </summary>
        public event UserLoginClickEventHandler btnExit_ClickEvent;

        public event ButtonClickEventHandler btnUserManage_ClickEvent;

        public event ButtonClickEventHandler btnPortSetting_ClickEvent;

        /// <summary>
        /// Subscribers return a bool: true shows the stop image and false shows the play image.
        /// </summary>
        public event RetButtonClickEventHandler btnStartServer_ClickEvent;

        public event ButtonClickEventHandler btnHomeServer_ClickEvent;

        public event ButtonClickEventHandler btnSearchSite_ClickEvent;

        public event ButtonClickEventHandler btnAlarmHistory_ClickEvent;

        public ToolBar()
        {
            InitializeComponent();
        }

        private void btnExit_ClickHandler(object sender, RoutedEventArgs e)
        {
            if (btnExit_ClickEvent != null)
            {
                // The sender is the named BtnExit element, not the handler's sender argument;
                // BtnUserManage and BtnPortSetting are passed the same way.
                btnExit_ClickEvent(BtnExit, new UserEventArgs("", ""));
            }
        }

        private void btnUserManage_ClickHandler(object sender, RoutedEventArgs e)
        {
            if (btnUserManage_ClickEvent != null)
            {
                btnUserManage_ClickEvent(BtnUserManage, new EventArgs());
            }
        }

        private void btnPortSetting_ClickHandler(object sender, RoutedEventArgs e)
        {
            if (btnPortSetting_ClickEvent != null)
            {
                btnPortSetting_ClickEvent(BtnPortSetting, new EventArgs());
            }
        }

        private void btnStartServer_ClickHandler(object sender, RoutedEventArgs e)
        {
            if (btnStartServer_ClickEvent != null)
            {
                // With several subscribers, only the last one's return value reaches this test, as
                // with any multicast delegate that returns a value.
                if (btnStartServer_ClickEvent(sender, new EventArgs()))
                {
                    ServerIcon.Source = new BitmapImage(new Uri("/nms_usercontrol_libs;component/images/stop_32.png", UriKind.RelativeOrAbsolute));
                }
                else
                {
                    ServerIcon.Source = new BitmapImage(new Uri("/nms_usercontrol_libs;component/images/play_48.png", UriKind.RelativeOrAbsolute));
                }
            }
        }

        private void btnHomeServer_ClickHandler(object sender, RoutedEventArgs e)
        {
            if (btnHomeServer_ClickEvent != null)
            {
                // This handler and the two below pass the routed sender on unchanged.
                btnHomeServer_ClickEvent(sender, new EventArgs());
            }
        }

        private void btnSearchSite_ClickHandler(object sender, RoutedEventArgs e)
        {
            if (btnSearchSite_ClickEvent != null)
            {
                btnSearchSite_ClickEvent(sender, new EventArgs());
            }
        }

        private void btnAlarmHistory_ClickHandler(object sender, RoutedEventArgs e)
        {
            if (btnAlarmHistory_ClickEvent != null)
            {
                btnAlarmHistory_ClickEvent(sender, new EventArgs());
            }
        }
    }
}
