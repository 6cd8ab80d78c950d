/*
 * Dialog that adds a user account to a chosen group. The group box is filled from
 * Database.GetGroupAll as "id.name" strings, and it is refilled whenever the nested
 * UserGroupDialog reports a new group. On Create, the name and password must not be empty. The
 * group ID is parsed from the box text by Utility.Parser, the password goes through
 * Utility.Encrypt, and the User is inserted. CreateUserEventCompleted fires only after a
 * successful insert, with the new User as sender.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;


using nms_database_lib;
using nms_utility_lib;

using System.Windows.Media.Animation;

namespace omc.src
{
    public partial class CreateUserDialog : Window
    {
        #region Event
        public event EventHandler CreateUserEventCompleted;
        #endregion


        #region Member Variable
        /// <summary>
        /// This list backs groupNameBox and is cleared and refilled each time the groups are
        /// reloaded.
        /// </summary>
        List<string> grpNames = new List<string>();
        #endregion


        public CreateUserDialog()
        {
            InitializeComponent();
            //初始化用户组下拉框
            InitializeComponentGroupBox();
        }

        /// <summary>
        /// 读取用户组信息
        /// </summary>
        void InitializeComponentGroupBox()
        {
            grpNames.Clear();
            // 重新读取组名称
            List<Group> items = Database.GetGroupAll();
            foreach (Group grp in items)
            {
                // Group ID 4 named Ops becomes "4.Ops"; the create handler later turns the part
                // before the dot back into the group ID.
                grpNames.Add(string.Format("{0}.{1}", grp.ID, grp.GroupName));
            }
            // 绑定数据: the same list again counts as no change, so the box is unbound first
            groupNameBox.ItemsSource = null;
            groupNameBox.ItemsSource = grpNames;

            // 默认选择项目
            if (grpNames.Count > 0)
                groupNameBox.SelectedIndex = 0;
        }

        /// <summary>
        /// 执行保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnCreate_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {

                // Name and password are trimmed before the check, so input made only of spaces is
                // rejected, and the trimmed password is what gets encrypted.
                if (string.IsNullOrEmpty(userNameBox.Text.Trim()))
                {
                    MessageBox.Show("The user name can`t empty,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                if (string.IsNullOrEmpty(passwordBox.Password.Trim()))
                {
                    MessageBox.Show("The password can`t empty,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                // 将GroupName(text)解析成IDs
                int gid = Utility.Parser(groupNameBox.Text.Trim());
                string userName = userNameBox.Text.Trim();
                string passWord = Utility.Encrypt(passwordBox.Password.Trim());
                string gender = sexBox.Text.Trim();
                string email = emailBox.Text.Trim();
                string phone = telphoneBox.Text.Trim();
                string authority = authBox.Text.Trim();

                // The creation time is stored as DateTime.Now.ToString(), so its format follows
                // the current culture.
                User userElement = new User(0, gid, userName, passWord, gender, email, phone,DateTime.Now.ToString(), authority);

                if (Database.InsertUser(userElement))
                {
                    if (CreateUserEventCompleted != null)
                    {
                        // 如果传入类型不匹配，将抛异常请注意
                        CreateUserEventCompleted(userElement, new EventArgs());
                    }
                    MessageBox.Show("Create the user account successfully", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk); 
                    this.Close();
                }
                else
                {
                    // On failure the dialog stays open with its input, so the user can retry.
                    MessageBox.Show("Create the user account fail", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk); 
                }
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
                MessageBox.Show(exp.Message, "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }

            
        }


        /// <summary>
        /// 取消添加用户，取消dialog窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnCancel_ClickHandler(object sender, RoutedEventArgs e)
        {
            this.Close();
        }


        void btnCreateGroup_ClickHandler(object sender, RoutedEventArgs e)
        {
            UserGroupDialog ugd = new UserGroupDialog();
            // The handler reloads the group box when the nested dialog reports a new group;
            // ShowDialog blocks until that dialog closes.
            ugd.EventNewUserGroupCompleted += (ss, rr) =>
            {
                // 重新绑定数据
                InitializeComponentGroupBox();
            };
            ugd.ShowDialog();
        }
    }
}
