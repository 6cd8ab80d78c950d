/*
 * Lists all areas in a grid and lets the user search them, create a child area under the area
 * passed to the constructor, or edit the selected one. Creating an area does not touch the
 * database here. The new Area is handed to CreateAreaDialogEventCompleted subscribers. Edits are
 * written directly through Database: both the area record and its tree node. Every change or
 * search ends in DataGridInitializeComponentRefresh, which refills one shared collection bound to
 * the grid.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Collections.Generic;

using nms_database_lib;
using nms_excel_lib;

namespace omc.src
{
    /// <summary>
    /// CreateAreaDialog.xaml 的交互逻辑
    /// </summary>
    public partial class CreateAreaDialog : Window
    {
        /// <summary>
        /// 创建一个新的区域事件,创建成功后事件
        /// </summary>
        public event CreateAreaDialogEventHandler CreateAreaDialogEventCompleted;

        /// <summary>
        /// 区域变量
        /// </summary>
        private Area mCurrentArea = new Area();

        /// <summary>
        /// dataGridArea 集合对象
        /// </summary>
        private DataGridAreaCollection areaCollection = new DataGridAreaCollection();

        /// <summary>
        /// 区域创建
        /// </summary>
        /// <param name="area">区域父节点属性</param>
        public CreateAreaDialog(Area area)
        {
            InitializeComponent();
            // mCurrentArea supplies the parent ID for every area created through
            // btnNew_ClickHandler.
            this.mCurrentArea.Copy(area);
            List<Area> queryAll = Database.GetAreaAll();
            DataGridInitializeComponentRefresh(queryAll);
        } // end of contructor

        /// <summary>
        /// 加载站点到dataGrid当中
        /// </summary>
        /// <param name="aList">区域容器</param>
        private void DataGridInitializeComponentRefresh(List<Area> aList)
        {
            // The same collection is cleared and refilled on every call. Later assignments of
            // ItemsSource hand the grid the same reference again.
            areaCollection.Clear();
            foreach (Area temp in aList)
            {
                areaCollection.Add(new DataGridArea(temp));
            }            
            this.areaDataGrid.ItemsSource = areaCollection;
        }// end method DataGridInitializeComponentRefresh

        /// <summary>
        /// 创建新区域
        /// </summary>
        /// <param name="sender">调用的对象</param>
        /// <param name="e">事件数据</param>
        private void btnNew_ClickHandler(object sender, RoutedEventArgs e)
        {
            CreateAreaExDialog dialog = new CreateAreaExDialog();
            dialog.CreateAreaEventCompleted += (ss, ee) =>
            {
                // The new area takes its code and name from the child dialog, mCurrentArea.ID as
                // its parent, and the current local time as text for its date.
                Area area = new Area(ee.AreaCode,this.mCurrentArea.ID, ee.AreaName, DateTime.Now.ToString());
                // Storing the area is left to the subscriber. With no subscriber, the new area is
                // dropped and the grid is not refreshed. The refresh runs after the event so that
                // it shows what the subscriber stored.
                if (this.CreateAreaDialogEventCompleted != null)
                {
                    this.CreateAreaDialogEventCompleted(this, new CreateAreaEventArgs(area));
                    List<Area> queryAll = Database.GetAreaAll();
                    DataGridInitializeComponentRefresh(queryAll);
                }
            };
            dialog.ShowDialog();
        } // end method btnNew_ClickHandler

        /// <summary>
        /// 编辑区域信息
        /// </summary>
        /// <param name="sender">区域编辑对象</param>
        /// <param name="e">编辑状态</param>
        private void btnEdit_ClickHandler(object sender, RoutedEventArgs e)
        {
            // SelectedItem is null when no row is selected, which the check below handles.
            DataGridArea element = (DataGridArea)this.areaDataGrid.SelectedItem;
            if (element == null)
            {
                MessageBox.Show("Please select area information try again", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            EditAreaDialog dialog = new EditAreaDialog(element);
            dialog.EditAreaEventCompleted += (ss, ee) =>
            {
                // The area is built from the grid row, so it keeps the row's ID. The update then
                // targets the same record while the code and name change.
                Area area = element.DataGridAreaToArea();
                area.AreaID = ee.AreaCode;
                area.AreaName = ee.AreaName;
                // The tree node is looked up by area type and area ID, so its display name follows
                // the rename.
                Tree tree = Database.GetTreeByID((int)eTreeType.ARE, area.ID);
                tree.DispName = ee.AreaName;
                // && skips the tree update if UpdateArea fails. If UpdateArea succeeds but the
                // tree update fails, the area stays changed while the error message is shown.
                if (Database.UpdateArea(area)&&Database.UpdateTreeElement(tree))
                {
                    List<Area> queryAll = Database.GetAreaAll();
                    DataGridInitializeComponentRefresh(queryAll);
                    MessageBox.Show("Update area information successfully", "information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                else
                {
                    MessageBox.Show("Update area information fail,please try again", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            };
            dialog.ShowDialog();
        } // end mehtod btnEdit_ClickHandler

        /// <summary>
        /// 查找关键字
        /// </summary>
        /// <param name="sender">查找按钮</param>
        /// <param name="e">事件数据</param>
        private void btnSearch_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                List<Area> areasQuery = null;
                string keywords = textKeywordBox.Text.Trim();
                if (!string.IsNullOrEmpty(keywords))
                {
                    int id = 0;
                    string where = string.Empty;
                    // A numeric keyword matches rows whose AreaID or AreaPID equals it, so "12"
                    // lists area 12 and the areas under it. Other text matches names containing
                    // it, with each single quote doubled, so a'b becomes like '%a''b%'.
                    if (int.TryParse(keywords, out id))
                    {
                        where = string.Format("AreaID={0} or AreaPID={1}", keywords, keywords);
                    }
                    else
                    {
                        where = string.Format("AreaName like '%{0}%'", keywords.Replace("'", "''"));
                    }
                    areasQuery = Database.GetRegionByWhere(where);
                }
                else
                {
                    // An empty or whitespace-only keyword lists all areas.
                    areasQuery = Database.GetAreaAll();
                }
                DataGridInitializeComponentRefresh(areasQuery);
            }
            catch (Exception ee)
            {
                // Any failure is shown in a message box. The grid keeps its previous rows.
                Console.WriteLine(ee.Message);
                MessageBox.Show(ee.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }// end methoe btnSearch_ClickHandler

        /// <summary>
        /// 区域数据表当中的双击事件
        /// </summary>
        /// <param name="sender">数据表对象</param>
        /// <param name="e">事件</param>
        private void DataGridRow_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Repeats the edit flow of btnEdit_ClickHandler, so a change to one should be made in
            // the other as well.
            DataGridArea element = (DataGridArea)this.areaDataGrid.SelectedItem;
            if (element == null)
            {
                MessageBox.Show("Please select area information try again", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            EditAreaDialog dialog = new EditAreaDialog(element);
            dialog.EditAreaEventCompleted += (ss, ee) =>
            {
                Area area = element.DataGridAreaToArea();
                area.AreaID = ee.AreaCode;
                area.AreaName = ee.AreaName;
                Tree tree = Database.GetTreeByID((int)eTreeType.ARE, area.ID);
                tree.DispName = ee.AreaName;
                if (Database.UpdateArea(area)&&Database.UpdateTreeElement(tree))
                {
                    List<Area> queryAll = Database.GetAreaAll();
                    DataGridInitializeComponentRefresh(queryAll);
                    MessageBox.Show("Update area information successfully", "information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                else
                {
                    MessageBox.Show("Update area information fail,please try again", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            };
            dialog.ShowDialog();
        }// end mehtod DataGridRow_MouseDoubleClick

        /// <summary>
        /// 输入焦点在区域数据输入框
        /// </summary>
        /// <param name="sender">区域数据输入框</param>
        /// <param name="e">事件数据</param>
        private void textKeywordBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing the box clears it, so a search run right after focusing lists all areas.
            this.textKeywordBox.Text = string.Empty;
        }//end method 

        /// <summary>
        /// 敲击回车键事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">键盘数据</param>
        private void boxKeywords_KeyUpHandler(object sender, KeyEventArgs e)
        {
            if (Key.Return == e.Key)
            {
                // Enter runs the same search as the search button.
                this.btnSearch_ClickHandler(this.textKeywordBox, new RoutedEventArgs());
            }
        }//ene method

        /// <summary>
        /// 鼠标滚轮滚动区域数据表
        /// </summary>
        /// <param name="sender">区域数据表</param>
        /// <param name="e">滚轮数据</param>
        private void areaDataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A negative Delta means the wheel turned toward the user. Each wheel event moves
            // exactly one line, whatever its size.
            if (0 > e.Delta)
            {
                this.areaDataGridScrollViewer.LineDown();
            }
            else
            {
                this.areaDataGridScrollViewer.LineUp();
            }
        }// end method
    }// end class
}// end namespace
