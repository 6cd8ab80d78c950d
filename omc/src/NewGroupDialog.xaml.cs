/*
 * Collects a group name in a window and passes it to subscribers of UserGroupEventCompleted along
 * with the current local time as text, then closes. Validation runs before the event is raised, so
 * subscribers never receive a blank or whitespace-only name.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace omc.src
{
    /// <summary>
    /// NewGroupDialog.xaml 的交互逻辑
    /// </summary>
    public partial class NewGroupDialog : Window
    {
        public event UserGroupEventHandler UserGroupEventCompleted;

        public NewGroupDialog()
        {
            InitializeComponent();
        }

        private void btnCreate_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                // The text is trimmed first, so a name made only of spaces counts as empty. The
                // dialog stays open so the user can try again.
                if (string.IsNullOrEmpty(groupNameBox.Text.Trim()))
                {
                    MessageBox.Show("The user name can`t empty,please try again", "Warning", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                string createTime = DateTime.Now.ToString();
                string groupName = groupNameBox.Text.Trim();

                if (UserGroupEventCompleted != null)
                {
                    // The id is passed as 0 and the name is the trimmed text. With no subscriber
                    // nothing is delivered, but the success message still shows.
                    UserGroupEventCompleted(this, new UserGroupEventArgs(0, groupName, createTime));
                }

                MessageBox.Show("Create the group successfully", "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                this.Close();
            }
            catch (Exception ex)
            {
                // If a subscriber throws, control lands here: the success message is skipped and
                // the window stays open.
                System.Console.WriteLine(ex.Message);
            }
        }

        private void btnCancel_ClickHandler(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
