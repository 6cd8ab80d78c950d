/*
 * Lists protocol parameter records by class, lets the user search them, and lets admin users add,
 * edit and delete them. Every load goes through ProtocolParametersDatabaseToCollection, which
 * refills the one collection bound to the grid. GetMoidTypeForMinBase turns the class drop-down
 * into a base value, and that filter is reapplied after each successful change. Each changing
 * action passes two checks first: the user's AuthUser must start with "Admin", and a password must
 * have been entered. That password is then cached in mCurrentPassword so later actions in the same
 * dialog skip the prompt.
 */
using System;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;

using nms_database_lib;
using nms_usercontrol_libs;
using nms_comm_lib;
using nms_excel_lib;
using CmccLib.Cmcc;
using nms_utility_lib;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Win32;

namespace omc.src
{
    public partial class ProtocolParametersDialog : Window
    {
        /// <summary>
        /// Must be set through CurrentUser before any add, edit or delete, because those handlers
        /// read AuthUser and Password from it.
        /// </summary>
        private User mCurrentUser;
        public User CurrentUser
        {
            get { return mCurrentUser; }
            set { mCurrentUser = value; }
        }
        /// <summary>
        /// Holds the password from the last InputPasswdDialog. While it equals
        /// mCurrentUser.Password, the prompt is skipped.
        /// </summary>
        private string mCurrentPassword = string.Empty;
        private ProtocolParametersCollection mProtocolParametersCollection = new ProtocolParametersCollection();
        public ProtocolParametersDialog()
        {
            InitializeComponent();

            // InitializeComponent must run first, so that moidClassBox exists when its selection
            // is read.
            List<Moid> moidList = Database.GetMoidListByMinBase(GetMoidTypeForMinBase());
            ProtocolParametersDatabaseToCollection(moidList);
        }

        #region 协议参数解析设置相关操作事件
        private ushort GetMoidTypeForMinBase()
        {
            // Maps drop-down index n (0 to 6) to n placed in the high byte, so index 3 gives
            // 0x0300. No selection (-1) or any other index gives 0x0000, the same as index 0.
            ushort type = 0x0000;
            switch (moidClassBox.SelectedIndex)
            {
                case 0: type = 0x0000; break;
                case 1: type = 0x0100; break;
                case 2: type = 0x0200; break;
                case 3: type = 0x0300; break;
                case 4: type = 0x0400; break;
                case 5: type = 0x0500; break;
                case 6: type = 0x0600; break;
                default: type = 0x0000; break;
            }
            return type;
        }
        private void ProtocolParametersDatabaseToCollection(List<Moid> moidList)
        {
            mProtocolParametersCollection.Clear();

            foreach (Moid item in moidList)
            {
                // Null entries are skipped rather than shown as empty rows.
                if (item == null) continue;
                // Level is stored as a string here and parsed back by ToMoid when the row is sent
                // to the database.
                mProtocolParametersCollection.CreateGenericProtocolParametersData(item.ID, item.Oid, item.Enname, item.Cnname, item.Readonly, item.Type, item.Level.ToString(),
                    item.Length, item.Unit, item.System);
            }
            // Reassigned on every load, but it is always the same collection instance.
            protocolParametersDataGridView.ItemsSource = mProtocolParametersCollection;
        }
        private void btnSearch_ClickHandler(object sender, RoutedEventArgs e)
        {
            List<Moid> moidList = null;
            string keyword = textKeywordBox.Text.Trim();
            // A non-empty keyword has its single quotes doubled and is matched against the Moid,
            // Enname and Cnname columns. An empty one loads all records and ignores the class
            // drop-down.
            if (!string.IsNullOrEmpty(keyword))
            {
                string escaped = keyword.Replace("'", "''");
                moidList = Database.GetMoidByWhere(string.Format("Moid like '%{0}%' or Enname like '%{1}%' or Cnname like '%{2}%'", escaped, escaped, escaped));
            }
            else
            {
                moidList = Database.GetMoidAll();
            }

            ProtocolParametersDatabaseToCollection(moidList);
        }

        private void btnDelete_ClickHandler(object sender, RoutedEventArgs e)
        {
            // StartsWith is case-sensitive, so "Administrator" passes and "admin" does not.
            if (mCurrentUser.AuthUser.StartsWith("Admin") == false)
            {
                MessageBox.Show("The user not limits of authority", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Prompts when nothing is cached or the cached value no longer matches the user's
            // password, for example after CurrentUser is replaced.
            if (string.IsNullOrEmpty(mCurrentPassword) || mCurrentPassword != mCurrentUser.Password)
            {
                InputPasswdDialog dialog = new InputPasswdDialog(mCurrentUser);
                dialog.InputPasswordCompleted += new InputPasswordDelegateHandler(
                    delegate(object s, InputEventArgs r)
                    {
                        // Runs only if the dialog raises InputPasswordCompleted, and stores
                        // whatever password the dialog reports.
                        mCurrentPassword = r.Password;
                    });
                dialog.ShowDialog();

                // If the value is still empty after the modal dialog closes, no password was
                // reported and the delete is abandoned.
                if (string.IsNullOrEmpty(mCurrentPassword)) return;
            }

            // Every item in the grid's ItemsSource is a ProtocolParametersElement, so the cast
            // holds; with nothing selected it gives null.
            ProtocolParametersElement element = (ProtocolParametersElement)protocolParametersDataGridView.SelectedItem;
            if (element == null)
            {
                MessageBox.Show("Please select moid item information try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // ToMoid rebuilds the record from the row, including the parsed alarm level. On
            // success the grid reloads under the class drop-down, which replaces any search
            // result.
            if (Database.DeleteMoid(element.ToMoid()))
            {
                List<Moid> moidList = Database.GetMoidListByMinBase(GetMoidTypeForMinBase());
                ProtocolParametersDatabaseToCollection(moidList);

                MessageBox.Show("The moid delete successfully", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                MessageBox.Show("The moid delete fail,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        private void btnNew_ClickHandler(object sender, RoutedEventArgs e)
        {
            if (mCurrentUser.AuthUser.StartsWith("Admin") == false)
            {
                MessageBox.Show("The user not limits of authority", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Uses the same admin check and password gate as delete.
            if (string.IsNullOrEmpty(mCurrentPassword) || mCurrentPassword != mCurrentUser.Password)
            {
                InputPasswdDialog dialog = new InputPasswdDialog(mCurrentUser);
                dialog.InputPasswordCompleted += new InputPasswordDelegateHandler(
                    delegate(object s, InputEventArgs r)
                    {
                        mCurrentPassword = r.Password;
                    });
                dialog.ShowDialog();

                if (string.IsNullOrEmpty(mCurrentPassword)) return;
            }

            // The grid reloads only if the create dialog raises its completed event; otherwise the
            // list stays as it was.
            CreateProtocolParametersDialog create = new CreateProtocolParametersDialog();
            create.CreateProtocolParametersCompleted += new EventHandler(
                delegate(object ss, EventArgs ee)
                {
                    List<Moid> moidList = Database.GetMoidListByMinBase(GetMoidTypeForMinBase());
                    ProtocolParametersDatabaseToCollection(moidList);
                });
            create.ShowDialog();
        }

        private void btnEdit_ClickHandler(object sender, RoutedEventArgs e)
        {
            if (mCurrentUser.AuthUser.StartsWith("Admin") == false)
            {
                MessageBox.Show("The user not limits of authority", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (string.IsNullOrEmpty(mCurrentPassword) || mCurrentPassword != mCurrentUser.Password)
            {
                InputPasswdDialog dialog = new InputPasswdDialog(mCurrentUser);
                dialog.InputPasswordCompleted += new InputPasswordDelegateHandler(
                    delegate(object s, InputEventArgs r)
                    {
                        mCurrentPassword = r.Password;
                    });
                dialog.ShowDialog();

                if (string.IsNullOrEmpty(mCurrentPassword)) return;
            }

            ProtocolParametersElement element = (ProtocolParametersElement)protocolParametersDataGridView.SelectedItem;
            if (element == null)
            {
                MessageBox.Show("Please select moid item information try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            // The selected element and the user's AuthUser go to the edit dialog. On completion
            // the grid is reloaded from the database rather than relying on the element held in
            // memory.
            EditProtocolParametersDialog edit = new EditProtocolParametersDialog(element,mCurrentUser.AuthUser);
            edit.EditProtocolParametersCompleted += new EventHandler(
                delegate(object ss, EventArgs ee)
                {
                    List<Moid> moidList = Database.GetMoidListByMinBase(GetMoidTypeForMinBase());
                    ProtocolParametersDatabaseToCollection(moidList);

                    MessageBox.Show("Update the moid successfully", "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                });
            edit.ShowDialog();
        }
        #endregion

        /// <summary>
        /// Double-clicking a row runs the same admin and password checks and opens the same edit
        /// dialog as the Edit button.
        /// </summary>
        private void DataGridRow_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (mCurrentUser.AuthUser.StartsWith("Admin") == false)
            {
                MessageBox.Show("The user not limits of authority", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (string.IsNullOrEmpty(mCurrentPassword) || mCurrentPassword != mCurrentUser.Password)
            {
                InputPasswdDialog dialog = new InputPasswdDialog(mCurrentUser);
                dialog.InputPasswordCompleted += new InputPasswordDelegateHandler(
                    delegate(object s, InputEventArgs r)
                    {
                        mCurrentPassword = r.Password;
                    });
                dialog.ShowDialog();

                if (string.IsNullOrEmpty(mCurrentPassword)) return;
            }

            ProtocolParametersElement element = (ProtocolParametersElement)protocolParametersDataGridView.SelectedItem;
            if (element == null)
            {
                MessageBox.Show("Please select moid item information try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            EditProtocolParametersDialog edit = new EditProtocolParametersDialog(element,mCurrentUser.AuthUser);
            edit.EditProtocolParametersCompleted += new EventHandler(
                delegate(object ss, EventArgs ee)
                {
                    List<Moid> moidList = Database.GetMoidListByMinBase(GetMoidTypeForMinBase());
                    ProtocolParametersDatabaseToCollection(moidList);

                    MessageBox.Show("Update the moid successfully", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Information);
                });
            edit.ShowDialog();
        }

        #region 过滤条件关键字操作事件api
        private void textKeywordBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Any earlier keyword is cleared each time the box gains focus.
            textKeywordBox.Text = string.Empty;
        }
        private void moidClassBox_SelectionChange(object sender, SelectionChangedEventArgs e)
        {
            // Each class change reloads from the database for the new base value, which discards
            // any search result.
            List<Moid> moidList = Database.GetMoidListByMinBase(GetMoidTypeForMinBase());
            ProtocolParametersDatabaseToCollection(moidList);
        }
        private void boxKeywords_KeyUpHandler(object sender, KeyEventArgs e)
        {
            // Return runs the same search as the button.
            if (e.Key == Key.Return) btnSearch_ClickHandler(textKeywordBox, new RoutedEventArgs());
        }
        #endregion

        private void protoDataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A negative Delta scrolls one line down; any other value scrolls one line up.
            if (e.Delta < 0) protoDataGridScrollViewer.LineDown();
            else protoDataGridScrollViewer.LineUp();
        }
    }
}
