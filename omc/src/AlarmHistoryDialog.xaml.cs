/*
 * Window that pages, searches, deletes and exports stored alarm history. Every load path, whether
 * a pager page request or a keyword search, replaces the contents of one AlarmHistoryCollection
 * and rebinds it to the grid, so the grid shows only the latest result set. Deletions go to
 * Database first and are then mirrored in the in-memory collection. Export reads the whole alarm
 * table from Database, independent of what the grid shows.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Microsoft.Win32;

using nms_database_lib;
using nms_usercontrol_libs;
using nms_usercontrol_libs.src;
using nms_excel_lib;

namespace omc.src
{
    /// <summary>
    /// AlarmHistoryDialog.xaml 的交互逻辑
    /// </summary>
    public partial class AlarmHistoryDialog : Window
    {
        AlarmHistoryCollection alarmHistoryCollection = new AlarmHistoryCollection();

        public AlarmHistoryDialog(Site site)
        {
            this.InitializeComponent();

            // The pager asks for pages by index range; each request replaces the grid contents
            // with that page of alarms.
            this.logDataGridPager.PageChanging += new PageChangingRouteEventHandler((object s, DataPageEventArgs r) => 
            {
                List<Alarm> alarmList = Database.GetAlarmPage(r.minPageIndex, r.maxPageIndex);
                this.AlarmHistoryDatabaseToCollection(alarmList);
            });

            // Twenty rows per page; the id bounds and total count are read from Database once,
            // here at construction.
            this.logDataGridPager.PageSize = 20;
            this.logDataGridPager.MaxPageId = Database.GetAlarmMaxId();
            this.logDataGridPager.MinPageId = Database.GetAlarmMinId();
            this.logDataGridPager.TotalCount = Database.GetAlarmTotalCount();
        }

        private void AlarmHistoryDatabaseToCollection(List<Alarm> alarmList)
        {
            // The same collection instance is cleared and refilled rather than replaced, so the
            // ItemsSource assignment below points at the same object each time.
            this.alarmHistoryCollection.Clear();
 
            foreach (Alarm alarm in alarmList)
            {
                if (alarm != null)
                {
                    // AlarmLevel becomes an icon path inside CreateGenericAlarmHistoryData; null
                    // entries in the list are skipped.
                    this.alarmHistoryCollection.CreateGenericAlarmHistoryData(alarm.ID, alarm.SiteId, alarm.SubId, alarm.SiteName, alarm.AlarmName, alarm.AlarmLevel, alarm.AlarmArea, alarm.AlarmDetail, alarm.AlarmTime);
                }
            }

            this.alarmHistoryDataGridView.ItemsSource = this.alarmHistoryCollection;
        }

        private void btnSearch_ClickHandler(object sender, RoutedEventArgs e)
        {
             List<Alarm> alarmList = null;
             string keywords = this.textKeywordBox.Text.Trim();
             // Blank or whitespace-only input lists every alarm instead of filtering.
             if (string.IsNullOrEmpty(keywords))
             {
                 alarmList = Database.GetAlarmAll();
             }
             else
             {
                 // Doubling single quotes keeps the keyword inside the SQL string literal, so
                 // O'Neil becomes O''Neil. The same text is tested against five columns joined by
                 // or, so a match in any one column returns the row.
                 string escaped = keywords.Replace("'", "''");
                 alarmList = Database.GetSearchByWhere(string.Format("SiteId like '%{0}%' or SubId like '%{1}%' or AlarmName like '%{2}%' or AlarmArea like '%{3}%' or AlarmTime like '%{4}%'", escaped, escaped, escaped, escaped, escaped));
             }

             this.AlarmHistoryDatabaseToCollection(alarmList);
        }

        private void btnClear_ClickHandler(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Are your sure delete all alarm history", "Prompt ...", MessageBoxButton.OKCancel, MessageBoxImage.Asterisk) == MessageBoxResult.OK)
            {
                Database.DeleteAllAlarm();
                this.alarmHistoryCollection.Clear();
            }
        }

        private void btnDelete_ClickHandler(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Are your sure delete alarm history", "Prompt ...", MessageBoxButton.OKCancel, MessageBoxImage.Asterisk) == MessageBoxResult.OK)
            {
                List<AlarmHistoryElement> elementList = new List<AlarmHistoryElement>();
                // Selected rows are gathered first and removed from the collection after the loop,
                // since removing them while enumerating SelectedItems would change the selection
                // being iterated.
                foreach (AlarmHistoryElement element in this.alarmHistoryDataGridView.SelectedItems)
                {
                    if (element != null)
                    {
                        // The level argument is empty because the element keeps only the icon
                        // path, not the level text.
                        Alarm alarm = new Alarm(element.ID, element.SiteId, element.SubId, element.SiteName, element.AlarmName, "", element.AlarmArea, element.AlarmDetail, element.AlarmTime);
                        Database.DeleteAlarm(alarm);
                        elementList.Add(element);
                    }
                }

                foreach (AlarmHistoryElement element in elementList)
                {
                    this.alarmHistoryCollection.Remove(element);
                }
            }
        }

        private void btnExport_ClickHandler(object sender, RoutedEventArgs e)
        {
            if(MessageBox.Show("Are your sure export history alarm", "Prompt ...", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = "excel files(*.xls)|*.xls|All files(*.*)|*.*";
                saveFileDialog.FilterIndex = 0;
                saveFileDialog.RestoreDirectory = true;

                // Cancelling the save dialog skips the export.
                bool bsuccess = (bool)saveFileDialog.ShowDialog();
                if (bsuccess)
                {
                    ExportExcel export = new ExportExcel(saveFileDialog.FileName);

                    // Exports the full alarm table from Database, not the current page or search
                    // result; a false result from ToExcel shows no message.
                    System.Data.DataTable dataTable =  Database.GetAlarmAllDataTable();
                    if (export.ToExcel(dataTable, "HistoryAlarm"))
                    {
                        MessageBox.Show("The history alarm export to excel success", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                }
            }
        }

        private void textKeywordBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Any text in the box is cleared each time it gains focus.
            this.textKeywordBox.Text = string.Empty;
        }

        private void boxKeywords_KeyUpHandler(object sender, KeyEventArgs e)
        {
            // Enter runs the same search as the Search button.
            if (e.Key == Key.Return)
            {
                this.btnSearch_ClickHandler(this.textKeywordBox, new RoutedEventArgs());
            }
        }

        private void alrmHisDataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Each wheel event moves exactly one line whatever the size of Delta; a negative Delta
            // scrolls down, zero or positive scrolls up.
            if (e.Delta < 0)
            {
                this.alrmHistoryScrollViewer.LineDown();
            }
            else
            {
                this.alrmHistoryScrollViewer.LineUp();
            }
        }
    }
}
