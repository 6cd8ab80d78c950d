/*
 * Lets the user rename a user group and passes the result to subscribers through
 * UserGroupEventCompleted. The constructor fills a private UserGroupElement with Copy and shows
 * the group name and create time. On confirm, only GroupName is taken from the text box. ID and
 * CreateTime go out unchanged from the stored element.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using nms_database_lib;

namespace omc.src
{
    public partial class EditGroupDialog : Window
    {
        public event UserGroupEventHandler UserGroupEventCompleted;
        private UserGroupElement mUserGroupElement = new UserGroupElement();

        public EditGroupDialog(UserGroupElement element)
        {
            InitializeComponent();

            // The event at confirm time reads ID and CreateTime from mUserGroupElement, so they
            // come from this Copy call and not from the text boxes.
            mUserGroupElement.Copy(element);

            groupNameBox.Text = element.GroupName;
            groupCreateTimeBox.Text = element.CreateTime;
        }

        private void btnCreate_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                // A name that is empty or only whitespace is rejected, and the window stays open
                // for another try.
                if (String.IsNullOrEmpty(groupNameBox.Text.Trim()))
                {
                    MessageBox.Show("The user name can`t empty,please try again", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                mUserGroupElement.GroupName = groupNameBox.Text.Trim();

                if (null != UserGroupEventCompleted)
                {
                    UserGroupEventCompleted(this, new UserGroupEventArgs(mUserGroupElement.ID, mUserGroupElement.GroupName,mUserGroupElement.CreateTime));
                }

                // The success message appears whether or not any handler is attached.
                MessageBox.Show("Edit the group successfully", "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                this.Close();
            }
            catch (Exception exp)
            {
                // An exception is only written to the console, so the user sees no message and the
                // window stays open.
                Console.WriteLine(exp.Message);
            }
        }

        private void btnCancel_ClickHandler(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
