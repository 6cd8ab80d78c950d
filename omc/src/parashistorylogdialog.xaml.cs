/*
 * Browses stored parameter history records page by page, by keyword search, or all at once, and
 * can delete the whole history. The pager's PageChanging callback, the search button and the Enter
 * key in the keyword box each fetch a List<Parameter> from Database and pass it to
 * ParameterHistoryLogDatabaseToCollection. That method refills the single shared
 * ParasHistoryCollection bound to the list view. ParameterInformationElement is the bindable row
 * type, raising PropertyChanged from every setter so a changed row refreshes in place.
 */
namespace omc.src
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using nms_database_lib;
    using nms_usercontrol_libs.src;

    /// <summary>
    /// ParasHistoryLogDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ParasHistoryLogDialog : Window
    {
        /// <summary>
        /// Created once and reused: every reload clears and refills this instance rather than
        /// replacing it.
        /// </summary>
        private ParasHistoryCollection parasHistoryCollection = new ParasHistoryCollection();

        /// <summary>
        /// 构造函数
        /// </summary>
        public ParasHistoryLogDialog()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// 参数历史记录窗体加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ParaHistoryLog_Loaded(object sender, RoutedEventArgs e)
        {
            // Each page change fetches only the records between the range bounds the pager
            // supplies and replaces the displayed rows with them.
            this.logDataGridPager.PageChanging += (s, r) =>
            {
                List<Parameter> paraLogList = Database.GetParameterPage(r.minPageIndex, r.maxPageIndex);
                ParameterHistoryLogDatabaseToCollection(paraLogList);
            };

            // Page size and the id and count bounds are set once here, so records added later or
            // removed by the clear button do not change these pager values.
            this.logDataGridPager.PageSize = 20;
            this.logDataGridPager.MaxPageId = Database.GetParameterMaxId();
            this.logDataGridPager.MinPageId = Database.GetParameterMinId();
            this.logDataGridPager.TotalCount = Database.GetParameterTotalCount();
        }
        /// <summary>
        /// 数据库格式转换为数据源格式
        /// </summary>
        /// <param name="paraLogList"></param>
        private void ParameterHistoryLogDatabaseToCollection(List<Parameter> paraLogList)
        {
            // Clearing first makes each call a full replacement; the list must be non-null and
            // hold no null entries, since each item is dereferenced without a check.
            this.parasHistoryCollection.Clear();

            foreach (Parameter para in paraLogList)
            {
                // Parameter's RptName, ParaName and ParaValue land in the element's RepeaterName,
                // ParameterName and ParameterValue properties, which are the names bindings must
                // use.
                this.parasHistoryCollection.CreateGenericParameterHistoryData(
                    para.ID,
                    para.SiteId,
                    para.SubId,
                    para.RptName,
                    para.ParaName,
                    para.ParaValue,
                    para.QueryTime);
            }

            // The source is the same instance each time; the view also sees the Clear and Add
            // calls through ObservableCollection's change notifications.
            this.ParasHistoryLogViewList.ItemsSource = parasHistoryCollection;
        }
        /// <summary>
        /// 查询按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSearch_ClickHandler(object sender, RoutedEventArgs e)
        {
            List<Parameter> logList = null;
            string keywords = this.textKeywordBox.Text.Trim();
            // A blank or whitespace-only box, once trimmed, returns every record instead of
            // filtering.
            if (string.IsNullOrEmpty(keywords))
            {
                logList = Database.GetParameterAll();
            }
            else
            {
                // Single quotes are doubled so a quote typed in the box stays inside the SQL
                // string literal; for a'b the pattern becomes '%a''b%'.
                string escaped = keywords.Replace("'", "''");
                // The same keyword is matched as a substring against five columns joined by OR, so
                // a row matching any one of them is returned; typing 12 produces RptName like
                // '%12%' or ParaName like '%12%' and so on through SiteId.
                logList = Database.GetSearchByKeywords(1,
                    string.Format(
                    "RptName like '%{0}%' or ParaName like '%{1}%' or ParaValue like '%{2}%' or QueryTime like '%{3}%' or SiteId like '%{4}%'",
                    escaped,
                    escaped,
                    escaped,
                    escaped,
                    escaped));
            }

            ParameterHistoryLogDatabaseToCollection(logList);
        }
        /// <summary>
        /// 清空按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClear_ClickHandler(object sender, RoutedEventArgs e)
        {
            // Only an OK answer deletes; the stored history is emptied first, then the displayed
            // rows are removed.
            if (MessageBox.Show("Are your sure delete parameter history", "Information", MessageBoxButton.OKCancel, MessageBoxImage.Asterisk) == MessageBoxResult.OK)
            {
                Database.DeleteParameterAll();
                this.parasHistoryCollection.Clear();
            }
        }
        /// <summary>
        /// 查询文本框获得焦点事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textKeywordBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Every focus gain wipes the box, so a previous keyword must be retyped before
            // searching again.
            this.textKeywordBox.Text = string.Empty;
        }
        /// <summary>
        /// 查询框回车按键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void boxKeywords_KeyUpHandler(object sender, KeyEventArgs e)
        {
            // In WPF Key.Return and Key.Enter are the same value, so either test matches the Enter
            // key; the search handler ignores its sender and arguments.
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
        private void logDataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A negative delta scrolls the enclosing viewer down one line; anything else scrolls
            // up one line.
            if (e.Delta < 0)
            {
                logDataGridScrollViewer.LineDown();
            }
            else
            {
                logDataGridScrollViewer.LineUp();
            }
        }
    }

    /// <summary>
    /// Observable list of history rows; adding through either overload raises CollectionChanged, so
    /// a bound view picks up each row as it is added.
    /// </summary>
    public class ParasHistoryCollection : ObservableCollection<ParameterInformationElement>
    {
        public ParasHistoryCollection()
        {
        }
        public void CreateGenericParameterHistoryData(ParameterInformationElement element)
        {
            this.Add(element);
        }
        public void CreateGenericParameterHistoryData(int id, string siteId, 
                                                       string subId, 
                                                       string rptName, 
                                                       string paraName, 
                                                       string paraValue, 
                                                       string queryTime)
        {
            this.Add(new ParameterInformationElement(id, siteId, subId, rptName, paraName, paraValue, queryTime));
        }
    }

    /// <summary>
    /// Bindable history row: each property setter stores the value and raises PropertyChanged under
    /// that property's own name.
    /// </summary>
    public class ParameterInformationElement : INotifyPropertyChanged
    {
        private int _id;
        private string _siteId;
        private string _subId;
        private string _rptName;
        private string _paraName;
        private string _paraValue;
        private string _queryTime;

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
        public string SiteId
        {
            get
            {
                return _siteId;
            }
            set
            {
                _siteId = value;
                OnPropertyChanged("SiteId");
            }
        }
        public string SubId
        {
            get
            {
                return _subId;
            }
            set
            {
                _subId = value;
                OnPropertyChanged("SubId");
            }
        }
        public string RepeaterName
        {
            get
            {
                return _rptName;
            }
            set
            {
                _rptName = value;
                OnPropertyChanged("RepeaterName");
            }
        }
        public string ParameterName
        {
            get
            {
                return _paraName;
            }
            set
            {
                _paraName = value;
                OnPropertyChanged("ParameterName");
            }
        }
        public string ParameterValue
        {
            get
            {
                return _paraValue;
            }
            set
            {
                _paraValue = value;
                OnPropertyChanged("ParameterValue");
            }
        }
        public string QueryTime
        {
            get
            {
                return _queryTime;
            }
            set
            {
                _queryTime = value;
                OnPropertyChanged("QueryTime");
            }
        }

        public ParameterInformationElement()
        {
        }
        public ParameterInformationElement(int id, string siteId, 
                                                   string subId, 
                                                   string rptName, 
                                                   string paraName, 
                                                   string paraValue, 
                                                   string queryTime)
        {
            // Assignments go through the setters, but no handler can be attached during
            // construction, so these raise nothing.
            this.ID = id;
            this.SubId = subId;
            this.SiteId = siteId;
            this.QueryTime = queryTime;
            this.RepeaterName = rptName;
            this.ParameterName = paraName;
            this.ParameterValue = paraValue;
        }
        /// <summary>
        /// Overwrites all seven properties from another row through the setters, so views bound to
        /// this instance refresh each field; other must not be null.
        /// </summary>
        public void Copy(ParameterInformationElement other)
        {
            this.ID = other.ID;
            this.SubId = other.SubId;
            this.SiteId = other.SiteId;
            this.QueryTime = other.QueryTime;
            this.RepeaterName = other.RepeaterName;
            this.ParameterName = other.ParameterName;
            this.ParameterValue = other.ParameterValue;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
