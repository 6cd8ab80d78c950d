/*
 * Shows every Site in a grid, lets the user narrow the list by keyword, open a site's properties
 * for editing, and pick a site by double-clicking. Each list change goes through
 * PropertiesInitializeComponent, which refills one shared SiteElementCollection, bound to the
 * grid, from a list read from Database. A pick raises QuerySiteEventHandler with the site's ID,
 * SiteId and SubId in a SiteEventArgs and then closes the window, so the caller must subscribe
 * before showing it to receive the choice. SiteElement copies Site fields into properties a grid
 * can bind to, and ToSite converts back.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.ComponentModel;
using nms_database_lib;
using nms_utility_lib;

namespace omc.src
{
    /// <summary>
    /// querysitedialog.xaml 的交互逻辑
    /// </summary>
    public partial class QuerySiteDialog : Window
    {
        #region Constructors
        /// <summary>
        /// Loads the full site list only after InitializeComponent, because siteDataGridView must
        /// exist before PropertiesInitializeComponent binds it.
        /// </summary>
        public QuerySiteDialog()
        {
            InitializeComponent();

            List<Site> site_list = Database.GetSiteAll();
            PropertiesInitializeComponent(site_list);
        }
        #endregion Constructors

        #region fields
        /// <summary>
        /// The only collection the grid is bound to; each reload refills it in place.
        /// </summary>
        private SiteElementCollection mSiteElementCollection = new SiteElementCollection();
        #endregion fields

        #region Public Events
        /// <summary>
        /// 用于传递querysitedialog窗口关闭返回的绑定site的id
        /// </summary>
        public event SiteQueryHandler QuerySiteEventHandler;
        #endregion Public Events

        #region Event Handlers
        /// <summary>
        /// The collection is cleared before filling, and any error, such as a null list, is only
        /// written to the console, so the grid can end up partly filled or empty with no message to
        /// the user.
        /// </summary>
        private void PropertiesInitializeComponent(List<Site> siteList)
        {
            try
            {
                mSiteElementCollection.Clear();

                foreach (Site site in siteList)
                    mSiteElementCollection.CreateGenericSiteElementData(site);

                siteDataGridView.ItemsSource = mSiteElementCollection;

            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Opens the properties dialog for the selected site; exceptions are only written to the
        /// console.
        /// </summary>
        private void btnEdit_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                // 获取选定的记录
                SiteElement element = (SiteElement)(siteDataGridView.SelectedItem);
                if (element == null)
                {
                    // The answer from this OKCancel box is not read; either button just ends the
                    // handler.
                    System.Windows.MessageBox.Show("Please select delete item try again", "Prompt ...", MessageBoxButton.OKCancel, MessageBoxImage.Asterisk);
                    return;
                }

                // Reads the site again from the database by ID rather than using the grid row, so
                // the properties dialog starts from the stored values; a null result shows a
                // message instead.
                Site site = Database.GetSiteById(element.ID);
                if (site != null)
                {
                    PropertiesSiteDailog properties_site_dialog = new PropertiesSiteDailog(site);
                    // Each completion reloads every site and then confirms the save; if the dialog
                    // closes without raising the event, the grid is not reloaded.
                    properties_site_dialog.PropertiesSiteDialogEventCompleted += (ss, ee) =>
                    {
                        List<Site> site_list = Database.GetSiteAll();
                        PropertiesInitializeComponent(site_list);

                        System.Windows.MessageBox.Show("Save successfully", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return;
                    };
                    properties_site_dialog.ShowDialog();
                }
                else
                    System.Windows.MessageBox.Show("The site no propertys", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);

            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Empty or whitespace-only input lists all sites; otherwise five text columns are searched
        /// for the keyword anywhere in the value. Errors are shown in a message box and leave the
        /// grid unchanged.
        /// </summary>
        private void btnSearch_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                List<Site> site_list = null;
                string keywords = textKeywordBox.Text.Trim();
                if (String.IsNullOrEmpty(keywords))
                    site_list = Database.GetSiteAll();
                else
                {
                    // Doubling single quotes keeps the keyword inside its literal, e.g. a'b
                    // becomes a''b, so '%a''b%' matches values containing a'b.
                    string escaped = keywords.Replace("'", "''");
                    // Every column gets the same %keyword% pattern, so "lab" matches a SiteName or
                    // sAddress containing "lab" anywhere; unlike the base-station search, numeric
                    // columns such as ID or SiteId are not compared.
                    site_list = Database.GetSiteByWhere(String.Format("ModelNumber like '%{0}%' or Telphone like '%{1}%'or SiteName like '%{2}%'or sAddress like '%{3}%'or sFactory like '%{4}%'", escaped, escaped, escaped, escaped, escaped));
                }
                
                PropertiesInitializeComponent(site_list);
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                System.Windows.MessageBox.Show(ex.Message, "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// Returns the selected site to the caller through QuerySiteEventHandler and closes the
        /// window; exceptions are only written to the console.
        /// </summary>
        private void DataGridRow_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                SiteElement element = (SiteElement)(siteDataGridView.SelectedItem);
                if (element == null)
                {
                    System.Windows.MessageBox.Show("Please select delete item try again", "Prompt ...", MessageBoxButton.OKCancel, MessageBoxImage.Asterisk);
                    return;
                }

                // The event is raised only when someone has subscribed, but the window closes
                // either way, so without a subscriber a double-click just closes the dialog.
                if (QuerySiteEventHandler != null)
                    this.QuerySiteEventHandler(this, new SiteEventArgs(element.ID, element.SiteId, element.SubId));

                this.Close();
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Each focus empties the box, discarding the previous keyword.
        /// </summary>
        private void textKeywordBox_GotFocus(object sender, RoutedEventArgs e)
        {
            textKeywordBox.Text = string.Empty;
        }

        /// <summary>
        /// Releasing Return in the keyword box runs the same search as the button, with the text
        /// box passed as sender.
        /// </summary>
        private void boxKeywords_KeyUpHandler(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnSearch_ClickHandler(this.textKeywordBox, new RoutedEventArgs());
            }
        }
        // 重写datagrid的鼠标滚动事件
        private void siteQueryDataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A negative Delta means the wheel turned toward the user, so the outer scroll viewer
            // moves one line down; any other value, zero included, moves one line up, and each
            // event moves exactly one line whatever the size of Delta.
            if (e.Delta < 0)
                this.siteQueryScrollViewer.LineDown();
            else
                this.siteQueryScrollViewer.LineUp();
        }
        #endregion Event Handlers
    }
    /// <summary>
    /// querysitedialog窗口site集合类
    /// </summary>
    public class SiteElementCollection : ObservableCollection<SiteElement>
    {
        #region Constructors
        public SiteElementCollection()
        {

        }
        #endregion Constructors

        #region Public Methods
        /// <summary>
        /// 增加元素
        /// </summary>
        /// <param name="element"></param>
        public void CreateGenericSiteElementData(SiteElement element)
        {
            // Adds the element itself; the overload below wraps a Site first, and both notify a
            // bound grid through ObservableCollection.
            this.Add(element);
        }
        /// <summary>
        ///  增加元素
        /// </summary>
        /// <param name="site"></param>
        public void CreateGenericSiteElementData(Site site)
        {
            this.Add(new SiteElement(site));
        }
        #endregion Public Methods
    }

    /// <summary>
    /// querysitedialog窗口site具体元素
    /// </summary>
    public class SiteElement : System.ComponentModel.INotifyPropertyChanged
    {
        #region Constructors
        /// <summary>
        /// Leaves numbers at zero and strings null.
        /// </summary>
        public SiteElement()
        {

        }
        /// <summary>
        /// Copies every Site field listed, but not CreateDate, which stays null; notifying setters
        /// fire here before any listener can have subscribed.
        /// </summary>
        public SiteElement(Site site)
        {
            ID = site.ID;
            PID = site.PID;
            AreaID = site.AreaID;
            SiteIndex = site.SiteIndex;
            SiteId = site.SiteId;
            SubId = site.SubId;

            Port = site.Port;
            DeviceType = site.DeviceType;
            ModelNumber = site.ModelNumber;
            CommMode = site.CommMode;
            IPAddress = site.IPAddress;
            CommName = site.CommName;
            Telphone = site.Telphone;
            TableName = site.TableName;

            sAddress = site.sAddress;
            sFactory = site.sFactory;
            SiteName = site.SiteName;

            SiteType = site.SiteType;
            sProtocol = site.sProtocol;
        }
        #endregion Constructors

        #region Public Events
        // INotifyPropertyChanged interface implementation
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion Public Events

        #region Public Methods
        /// <summary>
        /// Copies the same fields as the Site constructor, again without CreateDate, into an
        /// existing element, so a bound row can take new values without being replaced; notifying
        /// setters raise their events here.
        /// </summary>
        public void Copy(SiteElement other)
        {
            ID = other.ID;
            PID = other.PID;
            AreaID = other.AreaID;
            SiteIndex = other.SiteIndex;
            SiteId = other.SiteId;
            SubId = other.SubId;

            Port = other.Port;
            DeviceType = other.DeviceType;
            ModelNumber = other.ModelNumber;
            CommMode = other.CommMode;
            IPAddress = other.IPAddress;
            CommName = other.CommName;
            Telphone = other.Telphone;
            TableName = other.TableName;

            sAddress = other.sAddress;
            sFactory = other.sFactory;
            SiteName = other.SiteName;

            SiteType = other.SiteType;
            sProtocol = other.sProtocol;
        }
        /// <summary>
        /// datagrid类型转换成site类型
        /// </summary>
        /// <returns></returns>
        public Site ToSite()
        {
            // Only thirteen values reach the new Site; SiteType, CommMode, sAddress, sFactory,
            // SiteName, sProtocol and CreateDate are not passed, so this element's values for them
            // are not carried into the result.
            return new Site(this.ID, this.PID, this.AreaID, this.SiteIndex, this.SiteId, this.SubId, this.DeviceType,
                this.IPAddress, this.Port, this.ModelNumber, this.Telphone, this.CommName, this.TableName);
        }
        #endregion Public Methods

        #region fields
        /// <summary>
        /// Backing fields for the notifying properties; PID, AreaID and SiteIndex have none because
        /// they are auto-properties.
        /// </summary>
        private Int32 _id;
        private UInt32 _siteId;
        private Byte _subId;

        private Byte _deviceType;
        private string _modelNumber;
        private Byte _siteType;
        private string _commName;
        private Byte _commMode;
        private string _telphone;
        private string _sAddress;
        private string _sProtocol;
        private string _tableName;

        private string _siteName;
        private string _sFactory;
        private string _ipAddress;
        private UInt16 _port;
        private string _createDate;
        #endregion

        /// <summary>
        ///  主键
        /// </summary>
        public Int32 ID
        {
            get { return _id; }
            set { _id = value; OnPropertyChanged("ID"); }
        }
        /// <summary>
        /// 父ID
        /// </summary>
        public int PID { get; set; }
        /// <summary>
        /// 区域ID
        /// </summary>
        public int AreaID { get; set; }
        /// <summary>
        /// Site索引
        /// </summary>
        public int SiteIndex { get; set; }
        /// <summary>
        /// 站点信息
        /// </summary>
        public UInt32 SiteId
        {
            get { return _siteId; }
            set { _siteId = value; OnPropertyChanged("SiteId"); }
        }
        /// <summary>
        /// 子站点信息
        /// </summary>
        public Byte SubId 
        {
            get { return _subId; }
            set { _subId = value; OnPropertyChanged("SubId"); }
        }
        /// <summary>
        /// 设备类型
        /// </summary>
        public Byte DeviceType
        {
            get { return _deviceType; }
            set { _deviceType = value; OnPropertyChanged("DeviceType"); }
        }
        /// <summary>
        ///  站点类型
        /// </summary>
        public Byte SiteType
        {
            get { return _siteType; }
            set { _siteType = value; OnPropertyChanged("SiteType"); }
        }
        /// <summary>
        /// 设备型号
        /// </summary>
        public string ModelNumber
        {
            get { return _modelNumber; }
            set { _modelNumber = value; OnPropertyChanged("ModelNumber"); }
        }
        /// <summary>
        /// 通讯机编号
        /// </summary>
        public string CommName
        {
            get { return _commName; }
            set { _commName = value; OnPropertyChanged("CommName"); }
        }
        /// <summary>
        /// 通讯机方式 0:COM 1:IP 2:ADSL
        /// </summary>
        public Byte CommMode
        {
            get { return _commMode; }
            // Like the auto-properties PID, AreaID and SiteIndex, this setter and those of
            // sAddress, sProtocol and TableName do not raise PropertyChanged, so a bound cell for
            // them does not update when they change after binding.
            set { _commMode = value; }
        }
        /// <summary>
        ///  联系电话
        /// </summary>
        public string Telphone
        {
            get { return _telphone; }
            set { _telphone = value; OnPropertyChanged("Telphone"); }
        }
        /// <summary>
        ///  详细地址
        /// </summary>
        public string sAddress
        {
            get { return _sAddress; }
            set { _sAddress = value; }
        }
        /// <summary>
        ///  协议类型  
        /// </summary>
        public string sProtocol
        {
            get { return _sProtocol; }
            set { _sProtocol = value; }
        }
        /// <summary>
        /// 表名
        /// </summary>
        public string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }
        /// <summary>
        /// 站点名称
        /// </summary>
        public string SiteName
        {
            get { return _siteName; }
            set { _siteName = value; OnPropertyChanged("SiteName"); }
        }
        /// <summary>
        /// 厂家
        /// </summary>
        public string sFactory
        {
            get { return _sFactory; }
            set { _sFactory = value; OnPropertyChanged("sFactory"); }
        }
        /// <summary>
        /// IP地址
        /// </summary>
        public string IPAddress
        {
            get { return _ipAddress; }
            set { _ipAddress = value; OnPropertyChanged("IPAddress"); }
        }
        /// <summary>
        /// IP端口 
        /// </summary>
        public UInt16 Port
        {
            get { return _port; }
            set { _port = value; OnPropertyChanged("Port"); }
        }
        /// <summary>
        /// 创建日期
        /// </summary>
        public string CreateDate
        {
            // Set by neither constructor nor Copy, and ignored by ToSite, so it stays null unless
            // assigned directly.
            get { return _createDate; }
            set { _createDate = value; OnPropertyChanged("CreateDate"); }
        }

        /// <summary>
        /// 产生属性更改事件
        /// </summary>
        /// <param name="propertyName">属性名称</param>
        private void OnPropertyChanged(string propertyName)
        {
            // 产生事件
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// querysitedialog窗口事件类
    /// </summary>
    public class SiteEventArgs
    {
        #region Constructors
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="id">site的ID</param>
        /// <param name="siteId">物理站点ID</param>
        /// <param name="subId">子站点ID</param>
        public SiteEventArgs(Int32 id, UInt32 siteId, Byte subId)
        {
            // Values are fixed here and exposed only through getters, so a handler cannot change
            // the picked site; the class does not derive from EventArgs.
            this._id = id;
            this._subId = subId;
            this._siteId = siteId;
        }
        #endregion Constructors

        #region Public Properties
        /// <summary>
        /// site的ID
        /// </summary>
        public Int32 ID
        {
            get
            {
                return this._id;
            }
        }
        /// <summary>
        /// 物理站点ID
        /// </summary>
        public UInt32 SiteId
        {
            get
            {
                return this._siteId;
            }
        }
        /// <summary>
        /// 子站点ID
        /// </summary>
        public Byte SubId
        {
            get
            {
                return this._subId;
            }
        }
        #endregion Public Properties

        #region fields
        private Int32 _id;
        private UInt32 _siteId;
        private Byte _subId;
        #endregion fields
    }
}
