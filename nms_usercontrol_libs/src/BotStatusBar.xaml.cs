/*
 * Backs the bottom status bar of the main window, which shows today's date, the current user, the
 * serial port and three alarm counters. The counters are kept only as displayed text: each Add,
 * Inc and Dec method reads the shown number back, adjusts it and writes it again. Its mouse-down
 * handlers re-raise clicks on the counters, the user name and the port name as five public events
 * that carry no data.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace nms_usercontrol_libs.src {
    /// <summary>
    /// 主界面底部的状态栏控件
    /// </summary>
    public partial class BotStatusBar : UserControl {

        /// <summary>
        /// Each event is raised with this control as sender and empty EventArgs; with no
        /// subscriber, the click does nothing.
        /// </summary>
        public event EventHandler MajorAlarmEventHandler;
        public event EventHandler MinorAlarmEventHandler;
        public event EventHandler WarningAlarmEventHandler;
        public event EventHandler UserCurrentEventHandler;
        public event EventHandler SerialCurrentEventHandler;

        public BotStatusBar() {
            InitializeComponent();
            // This class sets the date only here, once, in the current culture's short date
            // format, and never refreshes it.
            CurrentDate.Text = DateTime.Now.ToShortDateString();
        }

        /// <summary>
        /// 增加告警数目
        /// </summary>
        public void AddMajorAlarmCount(int count) {
            // Blank or non-numeric text counts as zero, so a blank counter plus 3 shows "3". A
            // negative count lowers the value with no floor, e.g. "2" plus -5 shows "-3".
            int rec = 0;
            //转化报警的数字
            if (!int.TryParse(MajorAlarmCount.Text.Trim(), out rec)) {
                rec = 0;
            }
            rec += count;
            MajorAlarmCount.Text = rec.ToString();
        }

        /// <summary>
        /// 增加一个告警数目
        /// </summary>
        public void IncMajorAlarmCount() {
            // Same steps as AddMajorAlarmCount(1): unparsable text is read as 0, and one more is
            // written back.
            int rec = 0;
            //转化报警的数字
            if (!int.TryParse(MajorAlarmCount.Text.Trim(), out rec)) {
                rec = 0;
            }
            rec += 1;
            MajorAlarmCount.Text = rec.ToString();
        }

        /// <summary>
        /// 增加告警数目
        /// </summary>
        public void AddMinorAlarmCount(int count) {
            // Works like AddMajorAlarmCount but on the minor counter's text.
            int rec = 0;
            //转化报警的数字
            if (!int.TryParse(MinorAlarmCount.Text.Trim(), out rec)) {
                rec = 0;
            }
            rec += count;
            MinorAlarmCount.Text = rec.ToString();

        }

        /// <summary>
        /// 增加一个告警数目
        /// </summary>
        public void IncMinorAlarmCount() {
            // Same as AddMinorAlarmCount(1); a blank minor counter becomes "1".
            int rec = 0;
            //转化报警的数字
            if (!int.TryParse(MinorAlarmCount.Text.Trim(), out rec)) {
                rec = 0;
            }
            rec += 1;
            MinorAlarmCount.Text = rec.ToString();
        }
        /// <summary>
        /// 增加告警数目
        /// </summary>
        public void AddWarningAlarmCount(int count) {
            // Works like AddMajorAlarmCount but on the warning counter's text.
            int rec = 0;
            //转化报警的数字
            if (!int.TryParse(WarningAlarmCount.Text.Trim(), out rec)) {
                rec = 0;
            }
            rec += count;
            WarningAlarmCount.Text = rec.ToString();
        }

        /// <summary>
        /// 增加一个告警数目
        /// </summary>
        public void IncWarningAlarmCount() {
            int rec = 0;
            //转化报警的数字
            if (!int.TryParse(WarningAlarmCount.Text.Trim(), out rec)) {
                rec = 0;
            }
            rec += 1;
            WarningAlarmCount.Text = rec.ToString();
        }
        /// <summary>
        /// 减少告警数目
        /// </summary>
        public void DecMajorAlarmCount() {
            // There is no floor at zero: a counter showing "0" or blank becomes "-1". Each Dec
            // should therefore follow an earlier Inc or Add on the same counter.
            int rec = 0;
            //转化报警的数字
            if (!int.TryParse(MajorAlarmCount.Text.Trim(), out rec)) {
                rec = 0;
            }
            rec -= 1;
            MajorAlarmCount.Text = rec.ToString();
        }

        /// <summary>
        /// 减少告警数目
        /// </summary>
        public void DecMinorAlarmCount() {
            // Same as DecMajorAlarmCount for the minor counter; "0" becomes "-1".
            int rec = 0;
            //转化报警的数字
            if (!int.TryParse(MinorAlarmCount.Text.Trim(), out rec)) {
                rec = 0;
            }
            rec -= 1;
            MinorAlarmCount.Text = rec.ToString();
        }

        /// <summary>
        /// 减少告警数目
        /// </summary>
        public void DecWarningAlarmCount() {
            // Same as DecMajorAlarmCount for the warning counter.
            int rec = 0;
            //转化报警的数字
            if (!int.TryParse(WarningAlarmCount.Text.Trim(), out rec)) {
                rec = 0;
            }
            rec -= 1;
            WarningAlarmCount.Text = rec.ToString();
        }
        /// <summary>
        /// 设置当前的串口名称
        /// </summary>
        /// <param name="name"></param>
        public void SetCurrentSerialPortName(string name) {
            // Shown as given; clicking this label raises SerialCurrentEventHandler.
            CurrentPort.Text = name;
        }

        /// <summary>
        /// change login user name status bar
        /// </summary>
        /// <param name="name"></param>
        public void SetCurrentLoginName(string name) {
            // Shown as given; clicking this label raises UserCurrentEventHandler.
            CurrentUser.Text = name;
        }

        /// <summary>
        /// 鼠标按下事件
        /// 主要告警的点击触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void majorAlarm_MouseDown(object sender, MouseButtonEventArgs e) {
            // The null check makes a click with no subscriber a no-op instead of a
            // NullReferenceException.
            if (MajorAlarmEventHandler != null) {
                //触发主要警报事件
                MajorAlarmEventHandler(this, new EventArgs());
            }
        }

        /// <summary>
        /// 鼠标按下事件
        /// 次要告警的点击触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void minorAlarm_MouseDown(object sender, MouseButtonEventArgs e) {
            if (MinorAlarmEventHandler != null) {
                //触发次要警报事件
                MinorAlarmEventHandler(this, new EventArgs());
            }
        }

        /// <summary>
        /// 鼠标按下事件
        /// 提示告警按钮的触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void warningAlarm_MouseDown(object sender, MouseButtonEventArgs e) {
            if (WarningAlarmEventHandler != null) {
                //触发提示警报事件
                WarningAlarmEventHandler(this, new EventArgs());
            }
        }

        /// <summary>
        /// Clicking the current user name only notifies subscribers; no state changes here.
        /// </summary>
        private void userCurrent_MouseDown(object sender, MouseButtonEventArgs e) {
            if (UserCurrentEventHandler != null) {
                //触发
                UserCurrentEventHandler(this, new EventArgs());
            }
        }

        /// <summary>
        /// Clicking the port name only notifies subscribers; no state changes here.
        /// </summary>
        private void currentPort_MouseDown(object sender, MouseButtonEventArgs e) {
            if (SerialCurrentEventHandler != null) {
                //触发
                SerialCurrentEventHandler(this, new EventArgs());
            }
        }
    }    
}
