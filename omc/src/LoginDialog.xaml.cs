using System;
using System.Windows;

using nms_database_lib;
using nms_utility_lib;

namespace omc.src
{
    /// <summary>
    /// The login window that App opens at start. The user name and the password are checked
    /// against the User table, the password in its stored form (Utility.Encrypt of the trimmed
    /// text, as the user dialogs store it).
    /// </summary>
    public partial class LoginDialog : Window
    {
        public User LoggedInUser { get; private set; }

        public LoginDialog()
        {
            InitializeComponent();
        }

        private void btnCreate_ClickHandler(object sender, RoutedEventArgs e)
        {
            string name = userName.Text.Trim();
            string passwd = Utility.Encrypt(userPasswd.Password.Trim());

            foreach (User user in Database.GetUserAll())
            {
                if (user != null && user.UserName == name && user.Password == passwd)
                {
                    LoggedInUser = user;
                    DialogResult = true;
                    return;
                }
            }

            MessageBox.Show("The user name or password is wrong, please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        private void btnCancel_ClickHandler(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
