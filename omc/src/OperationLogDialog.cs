/*
 * Shows the operation log in a paged grid and lets the user search, delete and purge entries. The
 * pager's PageChanging callback fetches the requested range from Database and hands it to
 * OperationLogDatabaseToCollection. Keyword search feeds the same method, so every load replaces
 * the contents of the single shared operationLogCollection. Delete and Clear change the database
 * first and then empty that collection, so the grid matches what was removed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;

using nms_database_lib;
using nms_usercontrol_libs;
using nms_usercontrol_libs.src;

namespace omc.src
{
    public partial class OperationLogDialog : Window
    {
        /// <summary>
        /// A single instance is kept for the dialog's lifetime. Each load clears and refills it
        /// rather than creating a new one, so the grid's ItemsSource always refers to this object.
        /// </summary>
        private OperationLogCollection operationLogCollection = new OperationLogCollection();
        
        public OperationLogDialog()
        {
            InitializeComponent();
            // The handler is attached before the pager values below are set, so a loader is
            // already in place for any page change the pager raises. The min and max bounds from
            // the event go straight to GetOpsLogPage.
            this.logDataGridPager.PageChanging += new PageChangingRouteEventHandler(
               delegate(object s, DataPageEventArgs e)
               {
                   List<OpsLog> opsLogList = Database.GetOpsLogPage(e.minPageIndex, e.maxPageIndex);
                   OperationLogDatabaseToCollection(opsLogList);
               });
            logDataGridPager.PageSize = 20;
            // The pager is given the highest and lowest log ids and the total row count from the
            // database, read once when the dialog opens.
            logDataGridPager.MaxPageId = Database.GetOpsLogMaxId();
            logDataGridPager.MinPageId = Database.GetOpsLogMinId();
            logDataGridPager.TotalCount = Database.GetOpsLogTotalCount();
        }

        #region 操作日志记录数据库交互操作接口
        private void OperationLogDatabaseToCollection(List<OpsLog> opsLogList)
        {
            // Clearing first means the grid shows only the new list. The list must not be null,
            // because foreach over a null list throws.
            operationLogCollection.Clear();
            foreach (OpsLog item in opsLogList)
            {
                operationLogCollection.CreateGenericOperationLogData(item.ID, item.OprType, item.OprUser, item.OprArea, item.OprDetail,item.OprTime);
            }
            OperationLogViewList.ItemsSource = operationLogCollection;
        }
        #endregion

        #region 过滤关键字操作事件
        private void btnSearch_ClickHandler(object sender, RoutedEventArgs e)
        {
            List<OpsLog> opsLogList = null;
            string keyword = textKeywordBox.Text.Trim();
            // An empty or all-space keyword loads every row through GetOpsLogAll, outside the
            // pager's paging.
            if (string.IsNullOrEmpty(keyword)) opsLogList = Database.GetOpsLogAll();
            else
            {
                // Single quotes are doubled, so a keyword such as it's becomes it''s and stays
                // inside the quoted like pattern. The same value is matched against all five
                // columns.
                string escaped = keyword.Replace("'", "''");
                opsLogList = Database.GetSearchByKeywords(string.Format("OprType like '%{0}%' or OprUser like '%{1}%' or OprTime like '%{2}%'" +
                    " or OprArea like '%{3}%' or OprDetail like '%{4}%'", escaped, escaped, escaped, escaped, escaped));
            }
            OperationLogDatabaseToCollection(opsLogList);
        }
        private void btnDelete_ClickHandler(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Are your sure delete alarm history", "Information", MessageBoxButton.OKCancel, MessageBoxImage.Information) == MessageBoxResult.OK)
            {
                OpsLog opsLog;
                // Only the rows currently in the collection are deleted, that is, the page or
                // search result on screen, with one database call per row.
                foreach (OperationLogElement element in operationLogCollection)
                {
                    // The OpsLog constructor takes time, detail and area in that order, which is
                    // not the order used by CreateGenericOperationLogData.
                    opsLog = new OpsLog(element.ID,element.MessageType,element.UserName,element.LogTime,element.LogDetail,element.LogArea);
                    Database.DeleteOpsLog(opsLog);
                }
                operationLogCollection.Clear();
            }
        }
        private void btnClear_ClickHandler(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Are your sure delete all alarm history", "Information", MessageBoxButton.OKCancel, MessageBoxImage.Information) == MessageBoxResult.OK)
            {
                // Purges the whole log in the database, not just the visible rows, then empties
                // the grid.
                Database.DeleteOpsLogAll();
                operationLogCollection.Clear();
            }
        }
        #endregion
        private void textKeywordBox_GotFocus(object sender, RoutedEventArgs e)
        {
            textKeywordBox.Text = string.Empty;
        }
        private void boxKeywords_KeyUpHandler(object sender, KeyEventArgs e)
        {
            // Return runs the same search as the button; other keys do nothing here.
            if (e.Key == Key.Return) btnSearch_ClickHandler(textKeywordBox, new RoutedEventArgs());
        }
        private void logDataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A negative Delta (wheel turned toward the user) scrolls one line down; zero or
            // positive scrolls one line up.
            if (e.Delta < 0) logDataGridScrollViewer.LineDown();
            else logDataGridScrollViewer.LineUp();
        }
    }
}
