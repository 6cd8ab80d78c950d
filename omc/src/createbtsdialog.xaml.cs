/*
 * Lets the user browse, search, add, edit and delete base-station (BaseStat) records in a data
 * grid. Each record is wrapped in a bindable DataGridBts, and all of them sit in one shared
 * DataGridBtsCollection. Each path that changes data reloads the full list from Database and
 * refills that same collection through DataGridInitializeComponentRefresh, so the grid shows what
 * is stored rather than local edits. Adding is handed to NewBTSDialog, whose completion is relayed
 * through CreateBtsEventCompleted. Editing goes through EditBTSDialog and writes the result to
 * both the base-station table and the matching BTS tree node, while deleting removes the row first
 * and the tree node only after that succeeds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using nms_database_lib;
using nms_utility_lib;
using nms_comm_lib;

namespace omc.src
{
    /// <summary>
    /// createbtsdialog.xaml 的交互逻辑
    /// </summary>
    public partial class CreateBTSDialog : Window
    {
        #region Constructors
        /// <summary>
        /// Builds the window, copies the caller's area and fills the grid with every base station;
        /// the area does not filter the list here and is only passed on to NewBTSDialog.
        /// </summary>
        public CreateBTSDialog(Area area)
        {
            InitializeComponent();

            // Copy fills the instance created by the field initializer instead of keeping the
            // caller's reference, so the dialog works on its own Area object; C# runs field
            // initializers before the constructor body, so mCurrentArea is never null here.
            mCurrentArea.Copy(area);

            List<BaseStat> baseStat_list = Database.GetBaseStatAll();
            DataGridInitializeComponentRefresh(baseStat_list);
        }
        #endregion Constructors

        #region Public Events
        /// <summary>
        /// Raised from the NewBTSDialog completion handler with this dialog as sender and the
        /// child's event arguments passed through unchanged, so a parent window can react to the
        /// created station.
        /// </summary>
        public event NewBtsEventHandler CreateBtsEventCompleted;
        #endregion Public Events

        #region Event Handlers
        /// <summary>
        /// Area handed to every NewBTSDialog opened from btnNew; it is filled once in the
        /// constructor.
        /// </summary>
        private nms_database_lib.Area mCurrentArea = new nms_database_lib.Area();
        /// <summary>
        /// The single collection bound as the grid's ItemsSource; refreshes clear and refill it in
        /// place rather than replacing it.
        /// </summary>
        private DataGridBtsCollection btsCollection = new DataGridBtsCollection();

        /// <summary>
        /// 刷新DataGrid控件
        /// </summary>
        /// <param name="aList"></param>
        private void DataGridInitializeComponentRefresh(List<BaseStat> aList)
        {
            // Clearing and re-adding on the same ObservableCollection raises a Reset and then one
            // Add per record, so the bound grid follows without a new source; an empty list leaves
            // an empty grid, while a null list would throw in the foreach.
            btsCollection.Clear();
            foreach (BaseStat bts in aList)
                btsCollection.Add(new DataGridBts(bts));

            // The first call is what connects the grid to the collection; later calls assign the
            // same instance again.
            btsDataGrid.ItemsSource = btsCollection;
        }

        /// <summary>
        /// Opens NewBTSDialog modally for the current area and relays its completion to this
        /// dialog's own event.
        /// </summary>
        private void btnNew_ClickHandler(object sender, RoutedEventArgs e)
        {
            // 打开new bts dialog窗口
            NewBTSDialog dlg = new NewBTSDialog(mCurrentArea);
            // The grid reload sits inside the subscriber check, so when nothing has subscribed to
            // CreateBtsEventCompleted a newly created station only shows up after a later reload
            // such as a search.
            dlg.NewBtsEventCompleted += (ss, ee) =>
            {
                // 事件定向到 父窗口new area bts dialog中
                if (CreateBtsEventCompleted != null)
                {
                    // 事件传递 暴露给了 newareadialog中
                    CreateBtsEventCompleted(this, ee);
                    // 刷新datagrid数据
                    List<BaseStat> baseStat_list = Database.GetBaseStatAll();
                    DataGridInitializeComponentRefresh(baseStat_list);

                }
                return;
            };
            // ShowDialog blocks this handler until NewBTSDialog closes.
            dlg.ShowDialog();
        }

        /// <summary>
        /// Deletes the selected station in two steps: the BaseStat row built from the grid item,
        /// then the BTS tree node whose name equals BtsName. An exception from either database call
        /// is written to the console and shown in a message box.
        /// </summary>
        private void btnDelete_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                // 获取选定的记录
                DataGridBts bts = (DataGridBts)(btsDataGrid.SelectedItem);

                // SelectedItem is null when no row is selected, and casting null succeeds, so this
                // check is what stops the delete.
                if (bts == null)
                {
                    System.Windows.MessageBox.Show("Please select BTS information try again", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                // 进行基站表删除
                if (Database.DeleteBaseStat(bts.DataGridBtsToBaseStat()))
                {
                    // 如果成功则 进行Tree表的删除
                    bool treeDeleted = Database.DeleteTreeByNameType((int)eTreeType.BTS, bts.BtsName);
                    // 刷新datagrid
                    List<BaseStat> baseStat_list = Database.GetBaseStatAll();
                    // The tree node is removed only after DeleteBaseStat returned true. The grid
                    // is refreshed either way, and a failed node delete shows the failure message.
                    DataGridInitializeComponentRefresh(baseStat_list);

                    if (treeDeleted)
                        System.Windows.MessageBox.Show("Delete BTS information successfully", "information", MessageBoxButton.OK, MessageBoxImage.Information);
                    else
                        System.Windows.MessageBox.Show("Delete BTS information fail,please try again", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else
                    System.Windows.MessageBox.Show("Delete BTS information fail,please try again", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                System.Windows.MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }

        /// <summary>
        /// Opens EditBTSDialog on the selected row; on completion it writes the edited record back
        /// to the base-station table and renames the station's BTS tree node to match.
        /// </summary>
        private void btnEdit_ClickHandler(object sender, RoutedEventArgs e)
        {
            // 获取选定的记录
            DataGridBts bts = (DataGridBts)(btsDataGrid.SelectedItem);
            if (bts == null)
            {
                System.Windows.MessageBox.Show("Please select BTS information try again", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // 传递基站名称
            EditBTSDialog dlg = new EditBTSDialog(bts);
            dlg.EditBtsEventCompleted += (ss, ee) =>
            {
                // 得到编辑过的基站区域
                BaseStat edit_stat = ee.DataGridBts.DataGridBtsToBaseStat();

                // Returns without any message here, unlike the double-click path, which reports a
                // failure for the same case.
                if (edit_stat == null)
                    return;
                // 得到基站原有数据
                Tree old_tree = Database.GetTreeByID((int)eTreeType.BTS, edit_stat.ID);
                // The node is looked up by type BTS and the station's ID; without it there is
                // nowhere to store the new name, so neither table is updated.
                if (old_tree == null)
                {
                    System.Windows.MessageBox.Show("Update BTS information fail,please try again", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                // Only DispName changes on the node, so after UpdateTreeElement the tree shows the
                // edited station name.
                old_tree.DispName = edit_stat.BaseStatName;

                // The && short-circuits: if UpdateBaseStat returns false the tree is not touched,
                // but if it succeeds and UpdateTreeElement fails, the row keeps its new values
                // while the failure message is shown.
                if (Database.UpdateBaseStat(edit_stat) && Database.UpdateTreeElement(old_tree))
                {
                    // 刷新datagrid
                    List<BaseStat> baseStat_list = Database.GetBaseStatAll();
                    DataGridInitializeComponentRefresh(baseStat_list);
                    System.Windows.MessageBox.Show("Update BTS information successfully", "information", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                    System.Windows.MessageBox.Show("Update BTS information fail,please try again", "Error", MessageBoxButton.OK, MessageBoxImage.Error);

                return;
            };
            dlg.ShowDialog();
        }
        /// <summary>
        /// 搜索按键点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSearch_ClickHandler(object sender, RoutedEventArgs e)
        {
            // Builds a filter from the keyword box. Empty or whitespace-only input lists every
            // station; any other input is turned into a SQL condition for GetBaseStatByWhere. Any
            // exception, including a database error, is shown in a message box and leaves the grid
            // as it was.
            try
            {
                List<BaseStat> baseStat_list = null;
                string keywords = textKeywordBox.Text.Trim();

                if (String.IsNullOrEmpty(keywords))
                    baseStat_list = Database.GetBaseStatAll();
                else
                {
                    Int32 number;
                    // Integer columns are compared with the parsed number, or with the literal
                    // NULL when the keyword is not an integer; in SQL a comparison with NULL is
                    // never true, so then only the text columns can match. For example "42" gives
                    // ID=42 or … BaseStatCode=42, "+042" is normalised to 42, and "north" gives
                    // ID=NULL and so on.
                    string numeric = Int32.TryParse(keywords, out number) ? number.ToString() : "NULL";
                    // Doubling single quotes keeps the keyword inside its string literal, e.g. a'b
                    // becomes a''b.
                    string escaped = keywords.Replace("'", "''");
                    // The text patterns carry no % wildcards, so LIKE compares against the whole
                    // column value, apart from any % or _ the user typed.
                    baseStat_list = Database.GetBaseStatByWhere(String.Format("ID={0} or PID={1} or AreaID={2} or BtsIndex={3} or BaseStatCode={4} or BaseStatName like '{5}' or CID like '{6}' or X like '{7}' or Y like '{8}' or PNBCCH64 like '{9}' or Detail like '{10}'", numeric, numeric, numeric, numeric, numeric, escaped, escaped, escaped, escaped, escaped, escaped));
                }

                DataGridInitializeComponentRefresh(baseStat_list);
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                System.Windows.MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// 鼠标双击打开显示基站信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGridRow_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // 获取选定的记录
            DataGridBts bts = (DataGridBts)(btsDataGrid.SelectedItem);
            if (bts == null)
            {
                System.Windows.MessageBox.Show("Please select BTS information try again", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            EditBTSDialog dlg = new EditBTSDialog(bts);
            // Same write-back as btnEdit, except that a null converted record shows a failure
            // message instead of returning silently.
            dlg.EditBtsEventCompleted += (ss, ee) =>
            {
                //得到编辑过的基站区域
                BaseStat edit_stat = ee.DataGridBts.DataGridBtsToBaseStat();

                if (edit_stat == null)
                {
                    System.Windows.MessageBox.Show("Update BTS information fail,please try again", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                
                // 得到基站原有数据
                Tree old_tree = Database.GetTreeByID((int)eTreeType.BTS, edit_stat.ID);
                if (old_tree == null)
                {
                    System.Windows.MessageBox.Show("Update BTS information fail,please try again", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                old_tree.DispName = edit_stat.BaseStatName;

                if (Database.UpdateBaseStat(edit_stat) && Database.UpdateTreeElement(old_tree))
                {
                    // 刷新datagrid
                    List<BaseStat> newBaseStat_list = Database.GetBaseStatAll();
                    DataGridInitializeComponentRefresh(newBaseStat_list);
                    System.Windows.MessageBox.Show("Update BTS information successfully", "information", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                    System.Windows.MessageBox.Show("Update BTS information fail,please try again", "Error", MessageBoxButton.OK, MessageBoxImage.Error);

                return;
            };
            dlg.ShowDialog();
        }

        private void textKeywordBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Each time the box gets focus it is emptied, so a keyword typed earlier is discarded,
            // and searching with no new text then lists all stations.
            textKeywordBox.Text = string.Empty;
        }
        #endregion Event Handlers
    }
    /// <summary>
    /// bts集合类
    /// </summary>
    public class DataGridBtsCollection : ObservableCollection<DataGridBts>
    {
        #region Public Methods
        /// <summary>
        /// Adds the given DataGridBts as is; the overload below wraps a BaseStat first. Both add
        /// through ObservableCollection, so a bound grid is notified.
        /// </summary>
        public void CreateGenericDataGridBtsData(DataGridBts element)
        {
            this.Add(element);
        }

        public void CreateGenericDataGridBtsData(BaseStat element)
        {
            this.Add(new DataGridBts(element));
        }
        #endregion Public Methods
    }
    /// <summary>
    /// bts源数据类
    /// </summary>
    public class DataGridBts : INotifyPropertyChanged, ICloneable
    {
        #region Constructors
        /// <summary>
        /// Leaves every field at its default: zero for the integers and null for the strings.
        /// </summary>
        public DataGridBts()
        {
            
        }
        /// <summary>
        /// _btsIndex is set directly because it has no public property, so it gets no grid column
        /// but still round-trips through DataGridBtsToBaseStat. CreateDate is not copied.
        /// </summary>
        public DataGridBts(BaseStat element)
        {
            ID = element.ID;
            PID = element.PID;
            AreaID = element.AreaID;
            BtsCode = element.BaseStatCode;
            BtsName = element.BaseStatName;
            BtsCID = element.CID;
            BtsX = element.X;
            BtsY = element.Y;
            BtsPNBCCH64 = element.PNBCCH64;
            BtsDetail = element.Detail;
            _btsIndex = element.BtsIndex;
        }
        #endregion Constructors
         
        #region Public Methods
        /// <summary>
        /// 转换成bts数据类
        /// </summary>
        /// <returns></returns>
        public BaseStat DataGridBtsToBaseStat()
        {
            // Builds a new BaseStat on each call, so changes to the returned object do not flow
            // back into this row; the argument order must match the BaseStat constructor, with
            // _btsIndex fourth between AreaID and BtsCode.
            return new BaseStat(this.ID,this.PID,this.AreaID,this._btsIndex,this.BtsCode,this.BtsName,this.BtsCID,this.BtsX,this.BtsY,this.BtsPNBCCH64, this.BtsDetail);
        }
        #endregion Public Methods

        #region fields
        /// <summary>
        /// Backing fields for the properties below; each setter stores its field and then raises
        /// PropertyChanged with the property's name, even when the value has not changed.
        /// </summary>
        private Int32 _id;
        private Int32 _pid;
        private Int32 _areaID;
        private Int32 _btsIndex;
        private Int32 _btsCode;
        private string _btsName;
        private string _btsCID;
        private string _btsX;
        private string _btsY;
        private string _btsPNBCCH64;
        private string _btsDetail;
        /// <summary>
        /// Stays null unless CreateDate is assigned directly, and DataGridBtsToBaseStat does not
        /// pass it on.
        /// </summary>
        private string _createDate;
        #endregion

        #region Properties
        /// <summary>
        /// 主键
        /// </summary>
        public Int32 ID
        {
            get { return _id; }
            set {_id=value; OnPropertyChanged("ID"); }
        }
        /// <summary>
        /// 父ID
        /// </summary>
        public Int32 PID
        {
            get { return _pid; }
            set { _pid = value; OnPropertyChanged("PID"); }
        }
        /// <summary>
        /// 区域ID
        /// </summary>
        public Int32 AreaID
        {
            get { return _areaID; }
            set { _areaID = value; OnPropertyChanged("AreaID"); }
        }
        /// <summary>
        /// 基站编码
        /// </summary>
        public Int32 BtsCode
        {
            get { return _btsCode; }
            set { _btsCode = value; OnPropertyChanged("BtsCode"); }
        }
        /// <summary>
        /// 基站标签名称
        /// </summary>
        public string BtsName
        {
            get { return _btsName; }
            set { _btsName = value; OnPropertyChanged("BtsName"); }
        }
        /// <summary>
        /// CID信息
        /// </summary>
        public string BtsCID
        {
            get { return _btsCID; }
            set { _btsCID = value; OnPropertyChanged("BtsCID"); }
        }
        /// <summary>
        /// 纬度
        /// </summary>
        public string BtsX
        {
            get { return _btsX; }
            set { _btsX = value; OnPropertyChanged("BtsX"); }
        }
        /// <summary>
        /// 经度
        /// </summary>
        public string BtsY
        {
            get { return _btsY; }
            set { _btsY = value; OnPropertyChanged("BtsY"); }
        }
        /// <summary>
        /// 相邻基站码信息
        /// </summary>
        public string BtsPNBCCH64
        {
            get { return _btsPNBCCH64; }
            set { _btsPNBCCH64 = value; OnPropertyChanged("BtsPNBCCH64"); }
        }
        /// <summary>
        /// 基站详细描述信息
        /// </summary>
        public string BtsDetail
        {
            get { return _btsDetail; }
            set { _btsDetail = value; OnPropertyChanged("BtsDetail"); }
        }
        /// <summary>
        /// 创建日期
        /// </summary>
        public string CreateDate
        {
            get { return _createDate; }
            set { _createDate = value; OnPropertyChanged("CreateDate"); }
        }
        #endregion Properties

        #region Public Events
        /// <summary>
        /// A bound grid subscribes here, and setting any property below raises it so the visible
        /// cell updates.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion Public Events


        /// <summary>
        /// The null check is needed because the event field is null until someone subscribes; the
        /// name passed must match the property name exactly for bindings to refresh.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            // 产生事件
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 克隆函数
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // 浅拷贝
            // The copy is shallow, but every field is a value type or an immutable string, so
            // changing a property on the clone leaves the original untouched. The PropertyChanged
            // delegate is copied too, so the clone notifies the original's listeners.
            return this.MemberwiseClone();
        }
    }
}
