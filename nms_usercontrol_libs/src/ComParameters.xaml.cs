/*
 * Edits one serial port's settings through three controls: a check box holding the enable flag and
 * port name, a mode combo box, and a configure button. These settings are kept in one private
 * ComConfigEventArgs. SetConfigSerialName loads the controls and copies the arguments in. The
 * configure dialog edits that same object, and its result is copied back. The ComConfigParameters
 * getter refreshes the mode and checked state from the controls, then returns the shared instance
 * itself, so callers hold a live reference rather than a snapshot.
 */
using System;
using System.Windows;
using System.Windows.Controls;
namespace nms_usercontrol_libs.src {
    /// <summary>
    /// ComParameters.xaml 的交互逻辑
    /// </summary>
    public partial class ComParameters : UserControl {

        private ComConfigEventArgs _comConfigParams = new ComConfigEventArgs();

        public ComParameters() {
            InitializeComponent();
        }

        /// <summary>
        /// 设置要配置的参数
        /// </summary>
        /// <param name="name"></param>
        public void SetConfigSerialName(string name,ComConfigEventArgs e) {
            nameCheckBox.Content = name;
            nameCheckBox.IsChecked = e.Checked;
            nameComboBox.Text = e.ModeName;
            btnConfigParams.IsEnabled = e.Checked;
            // The field is filled through Copy, not reassigned, so references returned earlier by
            // ComConfigParameters keep pointing at it.
            _comConfigParams.Copy(e);
        }


        /// <summary>
        /// 获取Com口的配置信息
        /// </summary>       
        public ComConfigEventArgs ComConfigParameters {
            get {
                _comConfigParams.ModeName = nameComboBox.Text.Trim();
                // The check box must stay two-state, because casting a null IsChecked to bool
                // throws.
                _comConfigParams.Checked = (bool)nameCheckBox.IsChecked;
                return _comConfigParams;
            }
        }

        /// <summary>
        /// 按钮事件句柄
        /// 按钮点击弹出Com配置的页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnConfig_ClickHandler(object sender, RoutedEventArgs e) {
            // The dialog gets the shared object. When it completes, its result is copied back, and
            // then the mode and checked state are re-read from the controls, overriding the
            // dialog's values for them.
            ComConfigDialog comConfigDialog = new ComConfigDialog(_comConfigParams);
            comConfigDialog.ShowInTaskbar = false;
            //完成时触发的事件
            comConfigDialog.ComConfigEventCompleted += (object s, ComConfigEventArgs ee) => {
                //记下修改的参数
                _comConfigParams.Copy(ee);
                //记下修改的
                nameCheckBox.Content = ee.ComName;
                _comConfigParams.ModeName = nameComboBox.Text.Trim();
                _comConfigParams.Checked = (bool)nameCheckBox.IsChecked;
            };
            // ShowDialog blocks until the dialog closes, so any completion handler has run before
            // this method returns.
            comConfigDialog.ShowDialog();
        }

        /// <summary>
        /// 复选框事件
        /// 点击复选框修改IsEnable属性
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCheckBox_ClickHandler(object sender, RoutedEventArgs e) {
            // Keeps the configure button enabled only while the port is checked, matching what
            // SetConfigSerialName sets.
            _comConfigParams.Checked = (bool)nameCheckBox.IsChecked;
            btnConfigParams.IsEnabled = _comConfigParams.Checked;
        }
    }
}
