/*
 * Creates or edits a user account in a window whose group list is loaded from
 * Database.GetGroupAll. The constructor fills a combo box with "ID.GroupName" entries. When given
 * an existing UserManageElement, it also shows that element's fields and keeps it through Copy so
 * its ID and CreateDate can be reused on save. Saving requires a non-empty user name and password,
 * encrypts the password with Utility.Encrypt, derives the group ID from the combo text with
 * Utility.Parser, and stores the result through Database.UpdateUser. Success raises
 * EditUserEventCompleted with the User as sender and closes the window; any other outcome leaves
 * it open with a message.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using nms_database_lib;
using nms_utility_lib;

namespace omc.src
{
    /// <summary>
    /// Interaction logic for EditUserDialog.xaml
    /// </summary>
    public partial class EditUserDialog : Window
    {
        /// <summary>
        /// Event EditUserEventCompleted
        /// </summary>
        public event EventHandler EditUserEventCompleted;

        /// <summary>
        /// User's group names
        /// </summary>
        private List<String> grpNames = new List<String>();

        /// <summary>
        /// Supplies ID and CreateDate when the User is built. With a null element it keeps the
        /// values of a freshly constructed UserManageElement.
        /// </summary>
        private UserManageElement mUserManageElement = new UserManageElement();

        /// <summary>
        /// User create or edit constructor function
        /// </summary>
        /// <param name="element">UserManageElement</param>
        public EditUserDialog(UserManageElement element)
        {
            InitializeComponent();

            this.InitializeComponentUserEditControls(element);
        }

        private void InitializeComponentUserEditControls(UserManageElement element)
        {
            // load database all group information
            List<Group> list = Database.GetGroupAll();

            foreach (Group node in list)
            {
                // Each entry joins the ID and name with a dot, so group 3 named Admin becomes
                // "3.Admin". The same format is rebuilt for the current user below so the
                // selection can match an item.
                grpNames.Add(String.Format("{0}.{1}", node.ID, node.GroupName));
            }

            groupNameBox.ItemsSource = grpNames;

            // A null element means a new account: the group list is filled, but every other box
            // keeps its XAML default.
            if (element == null) return;

            userNameBox.Text = element.UserName;
            // The stored password is never shown, so each save of an existing user needs the
            // password typed again, and that input is encrypted anew.
            passwordBox.Password = String.Empty;
            emailBox.Text = element.Email;
            telphoneBox.Text = element.Telphone;
            groupNameBox.SelectedValue = String.Format("{0}.{1}", element.GroupID, element.GroupName);
            sexBox.Text = element.Sex;
            authBox.Text = element.AuthUser;

            mUserManageElement.Copy(element);
        }

        private void btnCreate_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (String.IsNullOrEmpty(userNameBox.Text.Trim()))
                {
                    MessageBox.Show("The user name can`t empty,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                // Whitespace-only input counts as empty because both checks trim first.
                if (String.IsNullOrEmpty(passwordBox.Password.Trim()))
                {
                    MessageBox.Show("The password can`t empty,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                var groupId = Utility.Parser(groupNameBox.Text.Trim());
                var uname = userNameBox.Text.Trim();
                var passwd = Utility.Encrypt(passwordBox.Password.Trim());
                var usersex = sexBox.Text.Trim();
                var email = emailBox.Text.Trim();
                var phone = telphoneBox.Text.Trim();
                var auth = authBox.Text.Trim();

                User user = new User(mUserManageElement.ID, groupId, uname, passwd, usersex, email, phone, mUserManageElement.CreateDate, auth);
                if (Database.UpdateUser(user))
                {
                    if (EditUserEventCompleted != null)
                        EditUserEventCompleted(user, new EventArgs());

                    MessageBox.Show("Save the user account successfully", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Information);
                    this.Close();
                }
                else
                {
                    MessageBox.Show("Save the user account fail", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            catch (Exception ex)
            {
                // A failure is shown in a message box, and the dialog stays open.
                Console.WriteLine(ex.Message);
                MessageBox.Show(ex.Message, "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void btnCancel_ClickHandler(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
