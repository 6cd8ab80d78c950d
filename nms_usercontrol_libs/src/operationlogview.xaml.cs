/*
 * An operation log view: entries are numbered by a running counter and inserted at the top of an
 * observable collection bound to a list control, so the newest entry shows first. Clear buttons
 * empty the list, and a context-menu item copies the selected entries to the clipboard as
 * comma-separated lines.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace nms_usercontrol_libs.src
{
    /// <summary>
    /// OperationLogView.xaml 的交互逻辑
    /// </summary>
    public partial class OperationLogView : UserControl
    {
        /// <summary>
        /// Running entry number. Clear does not reset it, so numbering continues after the list is
        /// emptied.
        /// </summary>
        private UInt32 logIndex = 0;

        private DataGridOperationLog logList = new DataGridOperationLog();

        public OperationLogView()
        {
            InitializeComponent();
            OperationLogViewList.ItemsSource = logList;
        }

        /// <summary>
        /// Public entry point; the message type is logged by its enum name.
        /// </summary>
        public void AddOperationLogIntoList(MessageType type, string content, string time)
        {
            AddOperationLogIntoList(type.ToString(), content, time);
        }

        private void AddOperationLogIntoList(String type, string content, string time)
        {
            // The compound assignment yields the new value, so the first entry is numbered 1, the
            // next 2, and so on.
            logList.CreateGenericSiteModelData(logIndex += 1, type, content, time);
        }

        private void btnClean_ClickHandler(object sender, RoutedEventArgs e)
        {
            logList.Clear();
        }

        private void menuClear_ClickHandler(object sender, RoutedEventArgs e)
        {
            logList.Clear();
        }

        private void menuCopy_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                String text = String.Empty;
                // Builds one "index,content,time" line per selected item, in selection order. The
                // log type is not included in the copied text.
                foreach (OperationLogItem item in OperationLogViewList.SelectedItems)
                {
                    if (item != null)
                    {
                        text += String.Format("{0},{1},{2}\n", item.LogIndex, item.Content, item.LogTime);
                    }
                }
                Clipboard.SetText(text);
            }
            catch (Exception exception)
            {
                // A clipboard failure is shown to the user instead of being thrown.
                MessageBox.Show(exception.Message, "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }
    }

    /// <summary>
    /// Observable collection of log items. Inserting at index 0 keeps the newest item first and
    /// notifies the bound list.
    /// </summary>
    public class DataGridOperationLog : ObservableCollection<OperationLogItem>
    {
        public DataGridOperationLog()
        {
        }

        /// <summary>
        /// The multiplier argument is not read.
        /// </summary>
        public DataGridOperationLog(int multiplier)
        {

        }

        // Inserts the log item at the top of the collection
        public void CreateGenericSiteModelData(OperationLogItem item)
        {
            this.Insert(0, item);
        }

        // Creates a log item and inserts it at the top of the collection
        public void CreateGenericSiteModelData(UInt32 index, String type, string content, string time)
        {
            this.Insert(0, new OperationLogItem(index.ToString(), type, content, time));
        }

    }
}
