/*
 * Displays a given alarm history collection in a grid under a title supplied by the caller, and
 * turns mouse-wheel movement over the grid into line scrolling of an enclosing scroll viewer.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace omc.src
{
    /// <summary>
    /// MajorAlarmDialog.xaml 的交互逻辑
    /// </summary>
    public partial class MajorAlarmDialog : Window
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public MajorAlarmDialog(AlarmHistoryCollection collection, string title)
        {
            this.InitializeComponent();
            this.Title = title;
            this.majorAlarmDataGridView.ItemsSource = collection;
        }
        /// <summary>
        /// ScrollView滚动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void alarmRealDataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A negative delta (wheel turned toward the user) scrolls one line down; any other
            // value, including zero, scrolls one line up.
            if (e.Delta < 0)
            {
                this.majorAlarmScrollViewer.LineDown();
            }
            else
            {
                this.majorAlarmScrollViewer.LineUp();
            }
        }
    }
}
