/*
 * Lists user accounts with their group names and lets the operator search, create, edit and delete
 * them. Construction, search, the create and edit dialogs' completion events, and delete all end
 * by fetching a List<User> from Database and passing it to UserManageDatabaseToCollection. That
 * method clears and refills one shared UserManageCollection bound to the grid. Edit, double-click
 * and delete all act on the grid's current selection and stop with a message when nothing is
 * selected. UserManageElement is the bindable row type held by that collection.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.ComponentModel;
using nms_database_lib;


namespace omc.src
{
    /// <summary>
    /// UserManageWin.xaml 的交互逻辑
    /// </summary>
    public partial class UserManageWin : Window
    {
        /// <summary>
        /// Single instance for the window's lifetime; reloads change its contents rather than
        /// replace it.
        /// </summary>
        private UserManageCollection userManageCollection = new UserManageCollection();

        /// <summary>
        /// 构造函数
        /// </summary>
        public UserManageWin()
        {
            this.InitializeComponent();

            // 变化数据格式
            List<User> userList = Database.GetUserAll();

            // The grid is filled during construction, before the window is shown.
            UserManageDatabaseToCollection(userList);
        }
        /// <summary>
        /// 数据库格式转换为数据源格式
        /// </summary>
        /// <param name="userList"></param>
        private void UserManageDatabaseToCollection(List<User> userList)
        {
            userManageCollection.Clear();

            foreach (User usr in userList)
            {
                // Null entries are skipped rather than shown as empty rows.
                if (usr != null)
                {
                    string name = string.Empty;
                    // One group lookup runs per user, so loading n users issues n extra database
                    // queries; a user whose group is not found shows an empty group name.
                    Group grp =  Database.GetGroupByID(usr.GroupID);
                    if (null != grp)
                    {
                        name = grp.GroupName;
                    }

                    userManageCollection.CreateGenericUserManageData(
                        usr.ID,
                        usr.GroupID,
                        name,
                        usr.UserName,
                        usr.Sex,
                        usr.Telphone,
                        usr.Email,
                        usr.CreateDate,
                        usr.AuthUser);
                }
            }

            userManageDataGridView.ItemsSource = userManageCollection;
        }
        /// <summary>
        /// 查询按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSearch_ClickHandler(object sender, RoutedEventArgs e)
        {
            List<User> userList = null;
            string keywords = this.textKeywordBox.Text.Trim();
            // An empty keyword after trimming lists every user.
            if (string.IsNullOrEmpty(keywords))
            {
                userList = Database.GetUserAll();
            }
            else
            {
                // Doubling single quotes keeps a typed quote inside the SQL literal, so a'b
                // becomes '%a''b%'.
                string escaped = keywords.Replace("'", "''");
                // One escaped keyword is matched as a substring against UserName, Sex, Email and
                // Telphone joined by OR, so a match in any one column returns the user.
                userList = Database.GetSearchUserByKeywords(
                    string.Format(
                    "UserName like '%{0}%' or Sex like '%{1}%' or Email like '%{2}%' or Telphone like '%{3}%'",
                    escaped,
                    escaped,
                    escaped,
                    escaped));
            }

            UserManageDatabaseToCollection(userList);
        }
        /// <summary>
        /// 新建按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNew_ClickHandler(object sender, RoutedEventArgs e)
        {
            CreateUserDialog dlg = new CreateUserDialog();
            // Subscribed before ShowDialog, which blocks until the dialog closes; on completion
            // all users are reloaded, so any active search filter is dropped.
            dlg.CreateUserEventCompleted += (ss, ee) => 
            {
                // 变化数据格式
                List<User> userList = Database.GetUserAll();

                UserManageDatabaseToCollection(userList);
            };

            dlg.ShowDialog();
        }
        /// <summary>
        /// 编辑按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEdit_ClickHandler(object sender, RoutedEventArgs e)
        {
            // SelectedItem is null when no row is selected; the cast relies on the grid's source
            // being userManageCollection, whose items are all UserManageElement.
            UserManageElement userElement = (UserManageElement)this.userManageDataGridView.SelectedItem;
            if (userElement == null)
            {
                MessageBox.Show("Please select user information try again", "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                return;
            }

            // The selected row object itself is handed to the dialog; after completion the grid is
            // rebuilt from the database with new elements.
            EditUserDialog dlg = new EditUserDialog(userElement);
            dlg.EditUserEventCompleted += (ss, ee) =>
            {
                // 变化数据格式
                List<User> userList = Database.GetUserAll();

                UserManageDatabaseToCollection(userList);
            };

            dlg.ShowDialog();
        }
        /// <summary>
        /// 删除按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_ClickHandler(object sender, RoutedEventArgs e)
        {
            UserManageElement userElement = (UserManageElement)this.userManageDataGridView.SelectedItem;
            if (userElement == null)
            {
                // Returns without deleting, whichever button is pressed.
                MessageBox.Show("Please select delete item try again", "Information", MessageBoxButton.OKCancel, MessageBoxImage.Asterisk);
                return;
            }

            if (MessageBox.Show("Are your sure delete user", "Information", MessageBoxButton.OKCancel, MessageBoxImage.Asterisk) == MessageBoxResult.OK)
            {
                // A User record is rebuilt from the selected row, with an empty string in the
                // fourth argument position, and passed to DeleteUser; the grid is then reloaded
                // from all users.
                User usr = new User(userElement.ID,
                    userElement.GroupID,
                    userElement.UserName,
                    "",
                    userElement.Sex,
                    userElement.Email,
                    userElement.Telphone,
                    userElement.CreateDate, 
                    userElement.AuthUser);
                Database.DeleteUser(usr);

                // 变化数据格式
                List<User> userList = Database.GetUserAll();

                UserManageDatabaseToCollection(userList);

            }
        }
        /// <summary>
        /// DataGrid双击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGridRow_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicking a row follows the same path as the edit button: read the selection,
            // open EditUserDialog, and reload all users when it completes.
            UserManageElement userElement = (UserManageElement)this.userManageDataGridView.SelectedItem;
            if (userElement == null)
            {
                MessageBox.Show("Please select user information try again", "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                return;
            }

            EditUserDialog dlg = new EditUserDialog(userElement);
            dlg.EditUserEventCompleted += (ss, ee) =>
            {
                // 变化数据格式
                List<User> userList = Database.GetUserAll();

                UserManageDatabaseToCollection(userList);
            };

            dlg.ShowDialog();
        }
        /// <summary>
        /// 用户信息特征码文本框获得焦点事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textKeywordBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Clears the box on every focus gain, discarding the previous keyword.
            this.textKeywordBox.Text = string.Empty;
        }
        /// <summary>
        /// 查询框回车按键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void boxKeywords_KeyUpHandler(object sender, KeyEventArgs e)
        {
            // Key.Return and Key.Enter share one value in WPF, so pressing Enter runs the search
            // with the box as sender.
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                this.btnSearch_ClickHandler(this.textKeywordBox, new RoutedEventArgs());
            }
        }
        /// <summary>
        /// ScrollView滚动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void userDataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A negative wheel delta scrolls the viewer one line down; zero or positive scrolls
            // one line up.
            if (e.Delta < 0)
            {
                userDataGridScrollViewer.LineDown();
            }
            else
            {
                userDataGridScrollViewer.LineUp();
            }
        }
    }

    /// <summary>
    /// 用户集合
    /// </summary>
    public class UserManageCollection : ObservableCollection<UserManageElement>
    {
        public UserManageCollection()
        {
        }

        /// <summary>
        /// Both overloads append to the end, raising CollectionChanged for the bound grid.
        /// </summary>
        public void CreateGenericUserManageData(UserManageElement element)
        {
            this.Add(element);
        }
        /// <summary>
        /// Arguments are passed through in the order the UserManageElement constructor expects,
        /// with telephone before email.
        /// </summary>
        public void CreateGenericUserManageData(int id, int grpId, string groupName, string userName, string sex, string telphone, string email, string createTime, string authuser)
        {
            this.Add(new UserManageElement(id, grpId, groupName, userName, sex, telphone, email, createTime, authuser));
        }
    }
    /// <summary>
    /// 用户元素
    /// </summary>
    public class UserManageElement : INotifyPropertyChanged
    {
        private int _id;
        private int _groupID;
        private string _groupName;
        private string _userName;
        private string _sex;
        private string _telphone;
        private string _email;
        private string _createDate;
        private string _authUser;

        public int ID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
                OnPropertyChanged("ID");
            }
        }
        /// <summary>
        /// GroupID's setter stores the value without raising PropertyChanged, so a view bound to it
        /// is not told of later changes; every other setter raises under its property's own name.
        /// </summary>
        public int GroupID
        {
            get
            {
                return _groupID;
            }
            set 
            {
                _groupID = value;
            }
        }
        public string GroupName
        {
            get
            {
                return _groupName;
            }
            set
            {
                _groupName = value;
                OnPropertyChanged("GroupName");
            }
        }
        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
                OnPropertyChanged("UserName");
            }
        }
        public string Sex
        {
            get
            {
                return _sex;
            }
            set
            {
                _sex = value;
                OnPropertyChanged("Sex");
            }
        }
        public string Telphone
        {
            get
            {
                return _telphone;
            }
            set
            {
                _telphone = value;
                OnPropertyChanged("Telphone");
            }
        }
        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                _email = value;
                OnPropertyChanged("Email");
            }
        }
        public string CreateDate
        {
            get
            {
                return _createDate;
            }
            set
            {
                _createDate = value;
                OnPropertyChanged("CreateDate");
            }
        }
        public string AuthUser
        {
            get
            {
                return _authUser;
            }
            set
            {
                _authUser = value;
                OnPropertyChanged("AuthUser");
            }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public UserManageElement()
        {

        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public UserManageElement(int id, int grpId, string groupName, string userName, string sex, string telphone, string email, string createTime, string authuser)
        {
            // Assignments use the setters, but no handler is attached yet, so nothing is raised.
            this.ID = id;
            this.GroupID = grpId;
            this.GroupName = groupName;
            this.UserName = userName;
            this.Sex = sex;
            this.Telphone = telphone;
            this.Email = email;
            this.CreateDate = createTime;
            this.AuthUser = authuser;
        }
        /// <summary>
        /// 复制
        /// </summary>
        /// <param name="other"></param>
        public void Copy(UserManageElement other)
        {
            // Copies all nine properties from other through the setters, so views bound to this
            // instance see every change except GroupID; other must not be null.
            this.ID = other.ID;
            this.GroupID = other.GroupID;
            this.GroupName = other.GroupName;
            this.UserName = other.UserName;
            this.Sex = other.Sex;
            this.Telphone = other.Telphone;
            this.Email = other.Email;
            this.CreateDate = other.CreateDate;
            this.AuthUser = other.AuthUser;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises only when a handler is attached; with none, setting a property only stores the
        /// value.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
