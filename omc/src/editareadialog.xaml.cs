/*
 * Shows an area's name and code for editing and, when the create button is clicked, passes the
 * trimmed name and parsed code to subscribers of EditAreaEventCompleted inside an
 * EditAreaEventArgs, then closes. A caller must subscribe between construction and showing the
 * dialog to receive the values. Cancel closes without raising anything.
 */
using System;
using System.Windows;
using System.Windows.Controls;


namespace omc.src
{
    /// <summary>
    /// EditAreaDialog.xaml 的交互逻辑
    /// </summary>
    public partial class EditAreaDialog : Window
    {
         #region Event
        /// <summary>
        /// Raised at most once per create click, and only when at least one handler is attached.
        /// </summary>
        public event EditAreaEventHandler EditAreaEventCompleted;
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public EditAreaDialog(DataGridArea area)
        {
            this.InitializeComponent();

            this.areaNameTextBox.Text = area.AreaName;
            this.areaCodeTextBox.Text = area.AreaCode.ToString();
        }
        /// <summary>
        /// 新建按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCreate_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                int code = 0;
                // Text that is not a valid integer, such as "abc" or an empty box, yields code 0;
                // " 12 " is trimmed and yields 12.
                if (!int.TryParse(this.areaCodeTextBox.Text.Trim(), out code))
                {
                    code = 0;
                }

                string name = this.areaNameTextBox.Text.Trim();

                if (null != this.EditAreaEventCompleted)
                {
                    EditAreaEventArgs args = new EditAreaEventArgs(code, name);
                    this.EditAreaEventCompleted(this, args);
                }

                // Reached only if no handler threw; an exception from a subscriber skips the
                // close, is written to the console, and leaves the dialog open.
                this.Close();
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.Message);
            }
        }
        /// <summary>
        /// 取消按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_ClickHandler(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }

    /// <summary>
    /// Read-only carrier for the edited values: both are fixed by the constructor and exposed
    /// through getters only.
    /// </summary>
    public class EditAreaEventArgs : EventArgs
    {
        private int _areaCode;
        private string _areaName;

        public int AreaCode
        {
            get
            {
                return _areaCode;
            }
        }
        public string AreaName
        {
            get
            {
                return _areaName;
            }
        }

        public EditAreaEventArgs(int code, string name)
        {
            _areaCode = code;
            _areaName = name;
        }

    }

}
