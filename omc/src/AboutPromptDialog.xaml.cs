/*
 * Window whose only logic is closing itself when its cancel button is clicked; its layout comes
 * from the XAML part.
 */
using System.Windows;
using System.Windows.Controls;

namespace omc.src
{
    /// <summary>
    /// AboutPromptDialog.xaml 的交互逻辑
    /// </summary>
    public partial class AboutPromptDialog : Window
    {
        public AboutPromptDialog()
        {
            InitializeComponent();
        }

        private void btnCancel_ClickHandler(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
