/*
 * Window that shows one user's details. The constructor copies the name, sex, email, telephone and
 * creation date into text boxes once as plain strings, so later changes to the User object are not
 * shown.
 */
using System.Net.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using nms_database_lib;

namespace nms_usercontrol_libs.src
{
    /// <summary>
    /// CurrentUserDialog.xaml 的交互逻辑
    /// </summary>
    public partial class CurrentUserDialog : Window
    {
        public CurrentUserDialog(User user)
        {
            InitializeComponent();
            userNameTextBox.Text = user.UserName;
            sexTextBox.Text = user.Sex;
            emailTextBox.Text = user.Email;
            telphoneTextBox.Text = user.Telphone;
            createDateTextBox.Text = user.CreateDate;
        }
    }
}
