/*
 * Asks the user to confirm their identity by entering a password that is checked against a given
 * User. The entered text is passed through Utility.Encrypt and compared with the User's Password,
 * so that field must hold the same encrypted form. The trimmed name box must also equal UserName.
 * On a match, InputPasswordCompleted receives the encrypted password in InputEventArgs and the
 * window closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using nms_database_lib;
using nms_utility_lib;

namespace omc.src
{
    public delegate void InputPasswordDelegateHandler(object sender, InputEventArgs e);

    /// <summary>
    /// Interaction logic for InputPasswdDialog.xaml
    /// </summary>
    public partial class InputPasswdDialog : Window
    {
        public event InputPasswordDelegateHandler InputPasswordCompleted;

        private User mCurrentUser;

        public User CurrentUser
        {
            get { return mCurrentUser; }
            set { mCurrentUser = value; }
        }

        public InputPasswdDialog(User user)
        {
            InitializeComponent();

            CurrentUser = user;
        }

        private void btnCreate_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                // The check runs only when a handler is attached; without one the click has no
                // effect and the window stays open.
                if (InputPasswordCompleted != null)
                {
                    String passwd = Utility.Encrypt(userPasswd.Password);
                    if ((mCurrentUser.UserName == userName.Text.Trim()) && (passwd == mCurrentUser.Password))
                    {
                        InputPasswordCompleted(this, new InputEventArgs(passwd));
                        this.Close();
                    }
                    else
                    {
                        MessageBox.Show("Input password fail, please reinput try again!", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                MessageBox.Show(ex.Message, "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void btnCancel_ClickHandler(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void inputPassword_Loaded(object sender, RoutedEventArgs e)
        {
            // Prefills the name from CurrentUser, which must be set and non-null before the window
            // loads.
            userName.Text = CurrentUser.UserName;
        }
    }

    public class InputEventArgs : EventArgs
    {
        private String _passwd;

        public String Password { get { return _passwd; } }

        public InputEventArgs(String passwd)
        {
            _passwd = passwd;
        }
    }
}
