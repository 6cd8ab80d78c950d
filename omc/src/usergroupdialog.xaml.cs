/*
 * Window for listing, searching, adding, editing and deleting user groups stored through Database.
 * Every change is written to Database first, and the grid is then rebuilt from
 * Database.GetGroupAll, so the list shown comes from storage rather than from edits made in
 * memory. Adding and editing are done by child dialogs that report the entered values through
 * UserGroupEventCompleted; this window performs the insert or update in its handler and then
 * raises EventNewUserGroupCompleted.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using nms_database_lib;

namespace omc.src
{
    /// <summary>
    /// UserGroupDialog.xaml 的交互逻辑
    /// </summary>
    public partial class UserGroupDialog : Window
    {
        /// <summary>
        /// Raised after Database reports a successful insert or update, and after every confirmed
        /// delete whatever its result. This window reloads its own grid after each change and
        /// search; subscribers must refresh their own views.
        /// </summary>
        public event EventHandler EventNewUserGroupCompleted;

        /// <summary>
        /// A single collection reused across every reload; it is cleared and refilled, never
        /// replaced.
        /// </summary>
        UserGroupCollection userGroupCollection = new UserGroupCollection();
        public UserGroupDialog()
        {
            this.InitializeComponent();
            List<Group> groupList = Database.GetGroupAll();
            UserGroupDatabaseToCollection(groupList);
        }

        private void UserGroupDatabaseToCollection(List<Group> groupList)
        {
            this.userGroupCollection.Clear();
            foreach (Group group in groupList)
            {
                // Group.CreateDate is stored as the element's CreateTime.
                this.userGroupCollection.CreateGenericUserGroupData(group.ID, group.GroupName, group.CreateDate);
            }
            this.userGroupDataGridView.ItemsSource = this.userGroupCollection;
        }

        private void btnSearch_ClickHandler(object sender, RoutedEventArgs e)
        {
            List<Group> groupList = null;
            string keywords = this.textKeywordBox.Text.Trim();
            // Blank input shows all groups.
            if (string.IsNullOrEmpty(keywords))
            {
                groupList = Database.GetGroupAll();
            }
            else
            {
                string escaped = keywords.Replace("'", "''");
                int id;
                // Numeric input also matches an exact ID: "12" builds ID = 12 or GroupName like
                // '%12%', while "Sales" builds only the GroupName test. The ID is formatted from
                // the parsed int, so only the name part needs the quote-doubled text.
                if (int.TryParse(keywords, out id))
                {
                    groupList = Database.GetGroupByWhere(string.Format("ID = {0} or GroupName like '%{1}%'", id, escaped));
                }
                else
                {
                    groupList = Database.GetGroupByWhere(string.Format("GroupName like '%{0}%'", escaped));
                }
            }

            this.UserGroupDatabaseToCollection(groupList);
        }

        private void btnNew_ClickHandler(object sender, RoutedEventArgs e)
        {
            NewGroupDialog dialog = new NewGroupDialog();

            // The insert happens here, in the parent, when the child dialog reports completion.
            dialog.UserGroupEventCompleted += (object ss, UserGroupEventArgs rr) =>
            {
                // The Group is built from the values the child dialog reports, including its ID.
                Group group = new Group(rr.Element.ID, rr.Element.GroupName, rr.Element.CreateTime);
                bool bsuccess = Database.InsertGroup(group);
                // On failure the grid is not reloaded and no event is raised.
                if (bsuccess)
                    this.UserGroupDatabaseToCollection(Database.GetGroupAll());
                if (bsuccess && EventNewUserGroupCompleted != null)
                {
                    EventNewUserGroupCompleted(this, new EventArgs());
                }
            };
            // ShowDialog blocks until the child closes; the handler above runs during that time if
            // the child raises its event.
            dialog.ShowDialog();
        }

        private void btnDelete_ClickHandler(object sender, RoutedEventArgs e)
        {
            UserGroupElement element = (UserGroupElement)this.userGroupDataGridView.SelectedItem;
            if (element == null)
            {
                MessageBox.Show("Please select delete item try again", "Information", MessageBoxButton.OKCancel, MessageBoxImage.Asterisk);
                return;
            }
            if (MessageBox.Show("Are your sure delete factory", "Information", MessageBoxButton.OKCancel, MessageBoxImage.Asterisk) == MessageBoxResult.OK)
            {
                Group group = new Group(element.ID, element.GroupName, element.CreateTime);
                // The result of DeleteGroup is not read; the grid is reloaded from Database either
                // way, so it shows whatever remains stored.
                Database.DeleteGroup(group);
                List<Group> groupList = Database.GetGroupAll();
                this.UserGroupDatabaseToCollection(groupList);

                if (EventNewUserGroupCompleted != null)
                {
                    EventNewUserGroupCompleted(this, new EventArgs());
                }
            }
        }

        private void DataGridRow_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            UserGroupElement element = (UserGroupElement)this.userGroupDataGridView.SelectedItem;
            if (element == null)
            {
                MessageBox.Show("Please select delete item try again", "Information", MessageBoxButton.OKCancel, MessageBoxImage.Asterisk);
                return;
            }

            // The child dialog receives the grid's own element instance.
            EditGroupDialog dialog = new EditGroupDialog(element);

            dialog.UserGroupEventCompleted += (object ss, UserGroupEventArgs rr) =>
            {
                Group group = new Group(rr.Element.ID, rr.Element.GroupName, rr.Element.CreateTime);
                // The update uses the values the dialog reports, not the selected element; on
                // failure the grid keeps its current rows.
                bool bsuccess = Database.UpdateGroup(group);
                if (bsuccess)
                    this.UserGroupDatabaseToCollection(Database.GetGroupAll());
                if (bsuccess && EventNewUserGroupCompleted != null)
                {
                    EventNewUserGroupCompleted(this, new EventArgs());
                }
            };
            dialog.ShowDialog();
         }

        private void textKeywordBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing the keyword box clears it.
            this.textKeywordBox.Text = string.Empty;
        }

        private void groupDataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // One line per wheel event; a negative Delta scrolls down, otherwise it scrolls up.
            if (e.Delta < 0)
            {
                this.groupDataGridScrollViewer.LineDown();
            }
            else
            {
                this.groupDataGridScrollViewer.LineUp();
            }
        }
    }
}
