/*
 * User control that pairs a named checkbox with a button opening LnaConfigDialog, and keeps one
 * LanConfigEventArgs as the current settings. SetLanParametersName loads the label, the check
 * state and the settings. The checkbox records Checked and enables or disables the button, and a
 * completed dialog copies its result back into the same object.
 */
using System.Windows.Controls;
using System.Windows;

namespace nms_usercontrol_libs.src
{
    /// <summary>
    /// Interaction logic for LANParameters.xaml
    /// </summary>
    public partial class LanParameters : UserControl
    {
        private LanConfigEventArgs _lanConfigParams = new LanConfigEventArgs();

        public LanParameters()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the live object, so callers see later edits made by the checkbox or the dialog.
        /// </summary>
        public LanConfigEventArgs LanConfigParameters
        {
            get
            {
                return _lanConfigParams;
            }
        }

        public void SetLanParametersName(string strName, LanConfigEventArgs e)
        {
            nameCheckBox.Content  = strName;
            nameCheckBox.IsChecked= e.Checked;
            btnConfigParams.IsEnabled = e.Checked;

            _lanConfigParams.Copy(e);
        }

        private void btnLnaConfig_ClickHandler(object sender, RoutedEventArgs e)
        {
            LnaConfigDialog lnaCfgDialog = new LnaConfigDialog(_lanConfigParams);
            lnaCfgDialog.ShowInTaskbar = false;
            lnaCfgDialog.LanConfigEventCompleted += delegate(object ss, LanConfigEventArgs ee)
            {
                _lanConfigParams.Copy(ee);
                // Applied after Copy, so Checked follows the checkbox rather than the dialog's
                // result.
                _lanConfigParams.Checked = nameCheckBox.IsChecked.Value;
            };
            
            lnaCfgDialog.ShowDialog();
        }

        private void nameCheckBox_ClickHandler(object sender, RoutedEventArgs e)
        {
            _lanConfigParams.Checked = nameCheckBox.IsChecked.Value;
            btnConfigParams.IsEnabled= _lanConfigParams.Checked;
        }
    }
}
