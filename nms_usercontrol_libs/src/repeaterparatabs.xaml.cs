/*
 * Shows a repeater's parameters in seven data grids, one per tab, and turns the rows the user
 * selects into read or write requests. Items are sent to a tab by the 0xF00 bits of their moid,
 * and a moid already in the tab is not added again. The Set and Inquiry buttons turn the selected
 * rows into byte elements. They send as many as fit in one frame of the current communicate mode
 * through DataGridRequestProcessCompleted and queue the rest in pendingElements. Each later call
 * to RepeaterParamProcessForDataGridView writes the reply into the rows, the site table and a
 * parameter history record, then raises the event again with the next queued chunk, so replies
 * pace the queue until it is empty. Exceptions are written to the console and never rethrown.
 */
using nms_comm_lib;
using nms_database_lib;
using nms_datatype_lib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace nms_usercontrol_libs.src
{
    /// <summary>
    /// Interaction logic for RepeaterParaTabs.xaml
    /// </summary>
    public partial class RepeaterParaTabs : UserControl
    {
        /// <summary>
        /// Raised with each chunk of elements to send and its command: by both buttons, and by each
        /// reply processing call that still finds pendingElements non-empty.
        /// </summary>
        public event DataGridRequestProcessHandler DataGridRequestProcessCompleted;

        /// <summary>
        /// Command of the last button click. It is kept so that chunks sent later from reply
        /// processing carry the same Setting or Query command. It holds the enum default until a
        /// button has been clicked.
        /// </summary>
        private DataGridCommand dataGridCommand;

        /// <summary>
        /// One collection per tab. Each is bound once as a grid's ItemsSource and is only appended
        /// to or cleared, never replaced, so the binding stays live.
        /// </summary>
        private DataGridCollection rptInfoDataGridCollection = new DataGridCollection();
        private DataGridCollection monInfoDataGridCollection = new DataGridCollection();
        private DataGridCollection alrmInfoDataGridCollection = new DataGridCollection();
        private DataGridCollection alrmEnDataGridCollection = new DataGridCollection();
        private DataGridCollection rfParamDataGridCollection = new DataGridCollection();
        private DataGridCollection rfStatusDataGridCollection = new DataGridCollection();
        private DataGridCollection miscStatusDataGridCollection = new DataGridCollection();

        /// <summary>
        /// Elements from the last button click that did not fit in the first frame, in selection
        /// order. The buttons fill it, reply processing drains it from the front, and each new
        /// click clears it first.
        /// </summary>
        List<DataGridElement> pendingElements = new List<DataGridElement>();

        /// <summary>
        /// Chooses the frame byte budget through GetProtocolLengthByProtocolType. The default Met
        /// gives 240 bytes.
        /// </summary>
        private CommunicateMode _mode = CommunicateMode.Met;
        /// <summary>
        /// Site table that reply processing writes to. Notify processing uses the table name passed
        /// to it instead.
        /// </summary>
        private string _tableName = string.Empty;
        private string _rptName = string.Empty;
        /// <summary>
        /// SiteId and SubId name the device these tabs show. Notify processing compares them with
        /// the sender's ids to decide whether visible rows change.
        /// </summary>
        private uint siteId;
        private byte subId;
        public CommunicateMode CommunicateMode
        {
            get { return _mode; }
            set { _mode = value; }
        }
        public string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }
        public string RepeaterName
        {
            get { return _rptName; }
            set { _rptName = value; }
        }
        public uint SiteId
        {
            get { return siteId; }
            set { siteId = value; }
        }
        public byte SubId
        {
            get { return subId; }
            set { subId = value; }
        }
        /// <summary>
        /// Values are moid bits masked with 0xF00, so moid 0x412 masks to 0x400 and lands in
        /// RfParamTab. The numeric order differs from the tab order: tab index 2 holds alarm info
        /// (0x300) and index 3 holds alarm enable (0x200). Count equals 0x601, which no masked moid
        /// can equal.
        /// </summary>
        public enum TabPageSelect
        {
            RepeaterInfoTab = 0x000,
            MonitorInfoTab = 0x100,
            AlarmInfoTab = 0x300,
            AlarmEnableTab = 0x200,
            RfParamTab = 0x400,
            RfStatusTab = 0x500,
            MiscStatus = 0x600,
            Count = MiscStatus + 1,
        }
        /// <summary>
        /// InitializeComponent must run first because it creates the grids that the binding step
        /// assigns. Before it runs they are null, and the binding step would only log an exception.
        /// </summary>
        public RepeaterParaTabs()
        {
            this.InitializeComponent();
            this.InitializeComponentDataGridBindingSource();
        }
        /// <summary>
        /// Marks every row of the visible tab for the next Set or Inquiry. Nothing happens when the
        /// selected tab index has no collection.
        /// </summary>
        private void menuSelectAll_ClickHandler(object sender, RoutedEventArgs e)
        {
            DataGridCollection collection = GetCurrentDataGridViewCollection();
            if (null == collection) return;

            foreach (DataGridItem item in collection)
            {
                item.IsSelected = true;
            }
        }
        /// <summary>
        /// Copies the grid's highlighted rows into their IsSelected flag. Rows already flagged stay
        /// flagged, so this only adds to the selection. The collection lookup is used only to
        /// return early on an unknown tab, because the grid lookup falls back to the misc grid.
        /// </summary>
        private void menuSelectMulti_ClickHandler(object sender, RoutedEventArgs e)
        {
            DataGridCollection collection = GetCurrentDataGridViewCollection();
            if (null == collection) return;

            System.Windows.Controls.DataGrid currentDataGrid = GetCurrentDataGridView();
            foreach (DataGridItem item in currentDataGrid.SelectedItems)
            {
                item.IsSelected = true; 
            }
        }
        /// <summary>
        /// Flips IsSelected on each row of the visible tab, so with no row selected it selects them
        /// all.
        /// </summary>
        private void menuSelectInvert_ClickHandler(object sender, RoutedEventArgs e)
        {
            DataGridCollection collection = GetCurrentDataGridViewCollection();
            if (null == collection) return;

            foreach (DataGridItem item in collection)
            {
                if (item.IsSelected)
                    item.IsSelected = false;
                else
                    item.IsSelected = true;
            }
        }
        /// <summary>
        /// Clears IsSelected on every row of the visible tab, so the next button click sends
        /// nothing from it.
        /// </summary>
        private void menuClearAll_ClickHandler(object sender, RoutedEventArgs e)
        {
            DataGridCollection collection = GetCurrentDataGridViewCollection();
            if (null == collection) return;

            foreach (DataGridItem item in collection)
            {
                item.IsSelected = false;
            }
        }
        /// <summary>
        /// Binds each grid to its collection once. Later content changes reach the grids through
        /// the collections, not by rebinding.
        /// </summary>
        private void InitializeComponentDataGridBindingSource()
        {
            try
            {
                 this.RFParaDataGrid.ItemsSource = rfParamDataGridCollection;

                this.RFStatusDataGrid.ItemsSource = rfStatusDataGridCollection;

                this.RepeaterInfoDataGrid.ItemsSource = rptInfoDataGridCollection;

                this.MonitorInfoDataGrid.ItemsSource = monInfoDataGridCollection;

                this.AlarmInfoDataGrid.ItemsSource = alrmInfoDataGridCollection;

                this.AlarmEnableDataGrid.ItemsSource = alrmEnDataGridCollection;

                this.miscStatusDataGrid.ItemsSource = miscStatusDataGridCollection;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Linear scan by moid that the Add methods use to drop duplicates. It returns false for an
        /// empty collection, so the first item with a given moid is kept and later ones are
        /// ignored.
        /// </summary>
        private bool FindElementInCollection(DataGridCollection collection, ushort moid)
        {
            foreach (DataGridItem item in collection)
            {
                if (item.moid == moid)
                    return true;
            }
            return false;         
        }
        /// <summary>
        /// Adds a row to the repeater info tab when the moid's 0xF00 bits are zero and the moid is
        /// new. The type string is parsed against the known enum objects. An enum type becomes a
        /// read-only row with its choices as LocalItem; any other type becomes editable. The item
        /// object passed in is the one stored, so later changes to it show in the grid.
        /// </summary>
        private void AddRptInfoDataGridRow(DataGridItem element)
        {
            try
            {
                // Repeats the dispatcher's mask test, so a direct call with a moid from another
                // group adds nothing.
                if ((element.moid & 0xF00) == 0x000)
                {
                    if (!FindElementInCollection(rptInfoDataGridCollection, element.moid))
                    {
                        // A new EnumObjectList is built for each new row and supplies both the
                        // parser's enum table and the choice list.
                        EnumObjectList enumObject = new EnumObjectList();
                        TypeParser parser = new TypeParser(element.type, enumObject.ToArray());
                        DataType type = parser.Type;
                        if (type == DataType.Enumer)
                        {
                            element.isEdit = false;
                            element.LocalItem = enumObject.GetEnumObjectValue(element.type, DataType.Enumer);
                        }
                        else
                        {
                            element.isEdit = true;
                            // For editable rows, a one-entry list holding the present text serves
                            // as the cell's choice list.
                            element.LocalItem = new System.Collections.Generic.List<string>() { element.CurrentValue };
                        }
                        rptInfoDataGridCollection.Add(element);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Same steps as the repeater info method, for moids whose 0xF00 bits are 0x100.
        /// </summary>
        private void AddMonitorInfoDataGridRow(DataGridItem element)
        {
            try
            {
                if ((element.moid & 0xF00) == 0x100)
                {
                    if (!FindElementInCollection(monInfoDataGridCollection, element.moid))
                    {
                        EnumObjectList enumObject = new EnumObjectList();
                        TypeParser parser = new TypeParser(element.type, enumObject.ToArray());
                        DataType type = parser.Type;
                        if (type == DataType.Enumer)
                        {
                            element.isEdit = false;
                            element.LocalItem = enumObject.GetEnumObjectValue(element.type, DataType.Enumer);
                        }
                        else
                        {
                            element.isEdit = true;
                            element.LocalItem = new System.Collections.Generic.List<string>() { element.CurrentValue };
                        }

                        monInfoDataGridCollection.Add(element);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Same steps for RF parameter moids, whose bits are 0x400.
        /// </summary>
        private void AddRFInfoDataGridRow(DataGridItem element)
        {
            try
            {
                if ((element.moid & 0xF00) == 0x400)
                {
                    if (!FindElementInCollection(rfParamDataGridCollection, element.moid))
                    {
                        EnumObjectList enumObject = new EnumObjectList();
                        TypeParser parser = new TypeParser(element.type, enumObject.ToArray());
                        DataType type = parser.Type;
                        if (type == DataType.Enumer)
                        {
                            element.isEdit = false;
                            element.LocalItem = enumObject.GetEnumObjectValue(element.type, DataType.Enumer);
                        }
                        else
                        {
                            element.isEdit = true;
                            element.LocalItem = new System.Collections.Generic.List<string>() { element.CurrentValue };
                        }

                        rfParamDataGridCollection.Add(element);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Same steps for RF status moids, whose bits are 0x500.
        /// </summary>
        private void AddRFStatusDataGridRow(DataGridItem element)
        {
            try
            {
                if ((element.moid & 0xF00) == 0x500)
                {
                    if (!FindElementInCollection(rfStatusDataGridCollection, element.moid))
                    {
                        EnumObjectList enumObject = new EnumObjectList();
                        TypeParser parser = new TypeParser(element.type, enumObject.ToArray());
                        DataType type = parser.Type;
                        if (type == DataType.Enumer)
                        {
                            element.isEdit = false;
                            element.LocalItem = enumObject.GetEnumObjectValue(element.type, DataType.Enumer);
                        }
                        else
                        {
                            element.isEdit = true;
                            element.LocalItem = new System.Collections.Generic.List<string>() { element.CurrentValue };
                        }

                        rfStatusDataGridCollection.Add(element);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Same steps for every masked value from 0x600 up. The dispatcher's default branch only
        /// passes masked values 0x600 to 0xF00, so each of them is accepted here; moid 0x7A0, for
        /// example, masks to 0x700 and lands in this tab.
        /// </summary>
        private void AddMiscStatusDataGridRow(DataGridItem element)
        {
            try
            {
                if ((element.moid & 0xF00) >= 0x600)
                {
                    if (!FindElementInCollection(miscStatusDataGridCollection, element.moid))
                    {
                        EnumObjectList enumObject = new EnumObjectList();
                        TypeParser parser = new TypeParser(element.type, enumObject.ToArray());
                        DataType type = parser.Type;
                        if (type == DataType.Enumer)
                        {
                            element.isEdit = false;
                            element.LocalItem = enumObject.GetEnumObjectValue(element.type, DataType.Enumer);
                        }
                        else
                        {
                            element.isEdit = true;
                            element.LocalItem = new System.Collections.Generic.List<string>() { element.CurrentValue };
                        }

                        miscStatusDataGridCollection.Add(element);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Alarm info rows (bits 0x300) are added without type parsing, so their isEdit and
        /// LocalItem stay as the caller set them.
        /// </summary>
        private void AddAlarmInfoDataGridRow(DataGridItem element)
        {
            try
            {
                if ((element.moid & 0xF00) == 0x300)
                {
                    if (!FindElementInCollection(alrmInfoDataGridCollection, element.moid))
                    {
                        alrmInfoDataGridCollection.Add(element);
                    }

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Same steps as repeater info, for alarm enable moids whose bits are 0x200.
        /// </summary>
        private void AddAlarmEnDataGridRow(DataGridItem element)
        {
            try
            {
                if ((element.moid & 0xF00) == 0x200)
                {
                    if (!FindElementInCollection(alrmEnDataGridCollection, element.moid))
                    {
                        EnumObjectList enumObject = new EnumObjectList();
                        TypeParser parser = new TypeParser(element.type, enumObject.ToArray());
                        DataType type = parser.Type;
                        if (type == DataType.Enumer)
                        {
                            element.isEdit = false;
                            element.LocalItem = enumObject.GetEnumObjectValue(element.type, DataType.Enumer);
                        }
                        else
                        {
                            element.isEdit = true;
                            element.LocalItem = new System.Collections.Generic.List<string>() { element.CurrentValue };
                        }
                        alrmEnDataGridCollection.Add(element);
                    }

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Sends each non-null item to one tab by its masked moid. A row whose moid already exists
        /// in its tab is not updated, so its old values stay until the tabs are cleared. Each Add
        /// method catches its own errors, so one bad item does not stop the rest. A null list is
        /// caught and logged here.
        /// </summary>
        public void AddRepeaterMonitorParamForDataGridView(List<DataGridItem> itemList)
        {
            try
            {
                foreach (DataGridItem element in itemList)
                {
                    if (element == null) continue;

                    // Masking leaves a multiple of 0x100 from 0x000 to 0xF00. The cases cover
                    // 0x000 to 0x500, and every other value goes to the misc tab.
                    switch ((TabPageSelect)(element.moid & 0xF00))
                    {
                        case TabPageSelect.RepeaterInfoTab:
                            {
                                AddRptInfoDataGridRow(element);
                            }
                            break;
                        case TabPageSelect.MonitorInfoTab:
                            {
                                AddMonitorInfoDataGridRow(element);
                            }
                            break;
                        case TabPageSelect.AlarmEnableTab:
                            {
                                AddAlarmEnDataGridRow(element);
                            }
                            break;
                        case TabPageSelect.AlarmInfoTab:
                            {
                                AddAlarmInfoDataGridRow(element);
                            }
                            break;
                        case TabPageSelect.RfParamTab:
                            {
                                AddRFInfoDataGridRow(element);
                            }
                            break;
                        case TabPageSelect.RfStatusTab:
                            {
                                AddRFStatusDataGridRow(element);
                            }
                            break;
                        default:
                            {
                                AddMiscStatusDataGridRow(element);
                            }
                            break;
                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Empties every tab but keeps the same collection objects bound to the grids. Leftover
        /// request chunks in pendingElements are not cleared here.
        /// </summary>
        public void DataGridViewItemCleanAll()
        {
            try
            {
                rfParamDataGridCollection.Clear();
                rfStatusDataGridCollection.Clear();
                rptInfoDataGridCollection.Clear();
                monInfoDataGridCollection.Clear();
                alrmEnDataGridCollection.Clear();
                alrmInfoDataGridCollection.Clear();
                miscStatusDataGridCollection.Clear();
             
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Applies an unsolicited notify. When it comes from the site and sub unit these tabs show,
        /// the matching visible row is updated. Otherwise a detached item is built from the
        /// database moid definition, only so the bytes can be decoded, and only the database row
        /// changes. A null or empty list does nothing, and the pending queue is never touched here.
        /// </summary>
        public void RepeaterNotifyProcessForDataGridView(string tableName, uint siteId, byte subId, List<DataGridElement> elementList)
        {
            if (elementList == null || elementList.Count <= 0)
                return;

            try
            {
                foreach (DataGridElement element in elementList)
                {
                    if (element == null) continue;
                    DataGridItem item = null;
                    // SiteId and SubId are the properties backed by this control's fields, while
                    // the parameters of the same name hold the sender's ids.
                    if (SiteId == siteId && SubId == subId)
                    {
                        item = GetDataGridItemByMoidFromDataGridCollection(element.Moid);
                    }
                    else
                    {
                        // A moid missing from the definition table gives null, and that element is
                        // skipped.
                        Moid moid = Database.GetMoidByMoid(element.Moid);
                        if (null != moid)
                        {
                            item = new DataGridItem(moid.Level, moid.Length, moid.Readonly, moid.Oid, moid.Unit, moid.Type, moid.Enname, moid.Value);
                        }
                    }

                    if (null != item)
                    {
                        // A null result means the bytes could not be decoded for this item's type.
                        // The row is marked red with Error status, and its value and the database
                        // entry stay as they were.
                        string msg = DataGridItemBusiness.BytesToString(item, element.Data);
                        if (null == msg)
                        {
                            item.BackColor = Brushes.Red;
                            item.Status = DataGridCellStatus.Error.ToString();
                        }
                        else
                        {
                            // Text starting with Alarm turns red. Nothing here resets it; it goes
                            // back to black only when the row is sent again.
                            if (msg.StartsWith("Alarm"))
                            {
                                item.Foreground = Brushes.Red;
                            }
                            item.CurrentValue = msg;
                            item.DateTime = DateTime.Now.ToString();
                            // Uses the table name passed in, which for another site need not match
                            // this control's TableName.
                            Database.UpdateSiteMoidTableRemoteValue(tableName, element.Moid, msg);
                        }
                      
                    }
                }


            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Handles the reply to a Set or Inquiry. It decodes each element into its visible row,
        /// colours the row by the element status, and stores the value in the site table and a
        /// history record. Then it sends the next pending chunk. Elements whose moid is in no tab
        /// are ignored. A null or empty list returns before the pending step, so it does not
        /// advance the queue.
        /// </summary>
        public void RepeaterParamProcessForDataGridView(string siteId,string subId,List<DataGridElement> elementList)
        {
            if (elementList == null || elementList.Count <= 0)
                return;

           
            try
            {
                // Overwritten by the status switch for every decoded element, so this starting
                // value never reaches a row.
                SolidColorBrush bc = Brushes.Transparent;

                foreach (DataGridElement element in elementList)
                {
                    if (element == null) continue;

                    // Searches every tab, not only the visible one, so a reply still finds its row
                    // after the user switches tabs.
                    DataGridItem item = GetDataGridItemByMoidFromDataGridCollection(element.Moid);
                    if (item != null)
                    {
                        string msg = DataGridItemBusiness.BytesToString(item, element.Data);
                        if (null == msg)
                        {
                            item.BackColor = Brushes.Red;
                            item.Status = DataGridCellStatus.Error.ToString();
                        }
                        else
                        {
                            // Background shows the element's status: green for success, gray while
                            // still in progress or unset, yellows for failure or timeout, dark red
                            // for error, yellow-green for any other value.
                            switch (element.Status)
                            {
                                case DataGridCellStatus.Success:
                                    bc = Brushes.Green;
                                    break;
                                case DataGridCellStatus.Request:
                                case DataGridCellStatus.Process:
                                case DataGridCellStatus.None:
                                    bc = Brushes.Gray;
                                    break;
                                case DataGridCellStatus.Failure:
                                    bc = Brushes.LightYellow;
                                    break;
                                case DataGridCellStatus.Error:
                                    bc = Brushes.DarkRed;
                                    break;
                                case DataGridCellStatus.Timeout:
                                    bc = Brushes.Yellow;
                                    break;
                                default:
                                    bc = Brushes.YellowGreen;
                                    break;
                            }
                            if (msg.StartsWith("Alarm"))
                            {
                                item.Foreground = Brushes.Red;
                            }
                            //special value
                            if (3 == item.moid)
                            {
                                // For moid 3 the first data byte is a device type key. The text
                                // shown is the type name from the database, or a fixed unknown
                                // text when the key is not found, instead of the decoded value. An
                                // empty Data array throws here, and the outer catch then ends the
                                // loop and skips the pending send.
                                int iKey = element.Data[0];
                                DevType devType = Database.GetDevTypeByKey(iKey);
                                if (null == devType)
                                {
                                    msg = "Unknown Device Type";
                                }
                                else
                                {
                                    msg = devType.Name;
                                }
                                
                            }
                            //update repeater grid every Item
                            item.CurrentValue = msg;
                            // Replaces the gray background set when the request went out.
                            item.BackColor = bc;
                            // The same timestamp text goes into the history record below.
                            item.DateTime = DateTime.Now.ToString();
                            item.Status = element.Status.ToString();

                            // Uses this control's TableName, unlike notify processing.
                            Database.UpdateSiteMoidTableRemoteValue(this._tableName, element.Moid, msg);


                            // The string site and sub ids passed in go into the record, together
                            // with RepeaterName and the row's name. A record is inserted for each
                            // successfully decoded element.
                            Parameter parameter = new Parameter(siteId, subId, RepeaterName, item.enname, msg, item.DateTime);
                            Database.InsertParameter(parameter);
                        }
                    }
                }

                // Runs after the row updates for every non-empty reply, whatever the statuses, so
                // a failed or timed-out chunk still releases the next one. With Met's 240-byte
                // budget and three pending elements of length 100, the totals are 103, 206 and
                // 309, so two go out now and one waits for the next reply.
                if (pendingElements.Count > 0)
                {
                    int frameBytes = 0;
                    int cnt = 0;
                    int sendIntervalBytes = GetProtocolLengthByProtocolType(_mode);

                    List<DataGridElement> sendList = new List<DataGridElement>();
                    // This sends the next chunk of the leftovers that btnSet/btnInquiry put aside.
                    // It runs each time a reply is processed, so one reply drives the next request
                    // until pendingElements is empty.
                    foreach (DataGridElement element in pendingElements)
                    {
                        frameBytes += element.Length + 2 + 1; //0x01 "bytes: form begin byte, backlength  byte, and checksum byte
                        // Once the total reaches the limit it never drops again, because frameBytes only
                        // grows. So every element after the first overflow is skipped, and the
                        // accepted elements are always a prefix of pendingElements. That is why cnt
                        // leading entries can be removed from the front below. A first element
                        // that alone reaches the limit is still taken, and goes out by itself.
                        if (frameBytes < sendIntervalBytes || cnt == 0)
                        {
                            cnt++;
                            sendList.Add(element);
                        }
                    }
                    // The list is trimmed after the loop, not inside it, because foreach over
                    // pendingElements must not see the list change while it runs.
                    for (int k = 0; k < cnt; k++)
                    {
                        pendingElements.RemoveAt(0);
                    }

                    // Reuses the stored command, so the whole queue goes out as Setting or as
                    // Query, matching the click that filled it.
                    if (DataGridRequestProcessCompleted != null)
                        DataGridRequestProcessCompleted(this, new DataGridEventArgs(sendList, dataGridCommand));
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Walks the tab indexes in order and returns the first row with the moid, or null. Index i
        /// is mapped by the index overload, which knows only 0 to 6, and the first index without a
        /// collection ends the search with null.
        /// </summary>
        private DataGridItem GetDataGridItemByMoidFromDataGridCollection(ushort moid)
        {
            try

            {
                for (int i = 0; i < MainRightTabControl.Items.Count; i++)
                {
                    DataGridCollection collection = GetCurrentDataGridViewCollection(i);
                    if(null == collection)
                        return null;
                    foreach (DataGridItem item in collection)
                    {
                        if (item.moid == moid)
                            return item;
                    }
                }
               
              
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Byte budget for one request frame per communicate mode: 240 for Met and any unlisted
        /// mode, 55 for IDP and IDU, and 1009 for UdpSkl, TcpSkl, UdpMudp and UdpMudt. The buttons
        /// and reply processing compare running element sizes against it.
        /// </summary>
        int GetProtocolLengthByProtocolType(CommunicateMode mode)
        {
            int length = 0;
            switch (mode)
            {
                case CommunicateMode.Met:
                    length = 240;
                    break;
                case CommunicateMode.IDP:
                case CommunicateMode.IDU:
                    length = 55;
                    break;
                case CommunicateMode.UdpSkl:
                case CommunicateMode.TcpSkl:
                case CommunicateMode.UdpMudp:
                case CommunicateMode.UdpMudt:
                    length = 1009;
                    break;
                default:
                    length = 240;
                    break;
            }
            return length;
        }

        /// <summary>
        /// Builds request elements from the selected rows of one tab, encoding each row's current
        /// text with ToBytes. For Setting, read-only rows are left out and painted light gray with
        /// status None; Query includes them. Included rows turn gray with black text and Request
        /// status until a reply recolours them. An exception stops the scan, and the elements
        /// gathered so far are returned, never null.
        /// </summary>
        private List<DataGridElement> GetSelectDataGridItemInDataGridView(DataGridCollection collection, DataGridCommand command)
        {
            List<DataGridElement> selectedElements = new List<DataGridElement>();
            try
            {

                foreach (DataGridItem item in collection)
                {
                    if (item.IsSelected)
                    {

                        if (command == DataGridCommand.Setting && item.readOnly)
                        {
                            item.BackColor = Brushes.LightGray;
                            item.Status = DataGridCellStatus.None.ToString();
                        }
                        else
                        {
                            byte[] data = DataGridItemBusiness.ToBytes(item, item.CurrentValue);
                            DataGridElement element = new DataGridElement(item.moid, item.length, data);
                            selectedElements.Add(element);
                            item.BackColor = Brushes.Gray;
                            item.Foreground = Brushes.Black;
                            item.Status = DataGridCellStatus.Request.ToString();

                        }

                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return selectedElements;
        }
        /// <summary>
        /// Maps the visible tab index to its collection in the order repeater info, monitor, alarm
        /// info, alarm enable, RF parameter, RF status, misc. Any other index, including -1 when no
        /// tab is selected, gives null, which callers treat as nothing to do.
        /// </summary>
        private DataGridCollection GetCurrentDataGridViewCollection()
        {
            DataGridCollection collection = null;
            try
            {
                switch (MainRightTabControl.SelectedIndex)
                {
                    case 0:
                        collection = rptInfoDataGridCollection;
                        break;
                    case 1:
                        collection = monInfoDataGridCollection;
                        break;
                    case 2:
                        collection = alrmInfoDataGridCollection;
                        break;
                    case 3:
                        collection = alrmEnDataGridCollection;
                        break;
                    case 4:
                        collection = rfParamDataGridCollection;
                        break;
                    case 5:
                        collection = rfStatusDataGridCollection;
                        break;
                    case 6:
                        collection = miscStatusDataGridCollection;
                        break;
                           
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return collection;
        }
        /// <summary>
        /// Same mapping for an explicit index, used by the moid search across all tabs.
        /// </summary>
        private DataGridCollection GetCurrentDataGridViewCollection(int nSelectIndex)
        {
            DataGridCollection collection = null;
            try
            {
                switch (nSelectIndex)
                {
                    case 0:
                        collection = rptInfoDataGridCollection;
                        break;
                    case 1:
                        collection = monInfoDataGridCollection;
                        break;
                    case 2:
                        collection = alrmInfoDataGridCollection;
                        break;
                    case 3:
                        collection = alrmEnDataGridCollection;
                        break;
                    case 4:
                        collection = rfParamDataGridCollection;
                        break;
                    case 5:
                        collection = rfStatusDataGridCollection;
                        break;
                    case 6:
                        collection = miscStatusDataGridCollection;
                        break;

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return collection;
        }
        /// <summary>
        /// Same index order for the grid controls, except that any index other than 0 to 5,
        /// including -1, falls to the misc grid instead of null.
        /// </summary>
        private System.Windows.Controls.DataGrid GetCurrentDataGridView()
        {
            System.Windows.Controls.DataGrid currentDataGrid = null;
            try
            {
                switch (MainRightTabControl.SelectedIndex)
                {
                    case 0:
                        currentDataGrid = RepeaterInfoDataGrid;
                        break;
                    case 1:
                        currentDataGrid = MonitorInfoDataGrid;
                        break;
                    case 2:
                        currentDataGrid = AlarmInfoDataGrid;
                        break;
                    case 3:
                        currentDataGrid = AlarmEnableDataGrid;
                        break;
                    case 4:
                        currentDataGrid = RFParaDataGrid;
                        break;
                    case 5:
                        currentDataGrid = RFStatusDataGrid;
                        break;
                    default:
                        currentDataGrid = miscStatusDataGrid;
                        break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return currentDataGrid;
        }
        /// <summary>
        /// Starts a write. It records the Setting command and clears the background of every row in
        /// the visible tab. It then splits the selected writable rows into a first frame, sent now,
        /// and the rest, queued. In IDP mode with a 55-byte budget and lengths 20, 20 and 10, the
        /// totals are 23, 46 and 59, so two are sent and the third waits. The event fires even with
        /// nothing selected, carrying an empty list.
        /// </summary>
        private void btnSet_ClickHandler(object sender, RoutedEventArgs e)
        {
            
            try
            {
                // Set before any early return, so chunks queued later carry this command.
                dataGridCommand = DataGridCommand.Setting;
                DataGridCollection collection = GetCurrentDataGridViewCollection();
                if (null == collection) return;

                foreach (DataGridItem item in collection)
                {
                    item.BackColor = Brushes.Transparent;
                }
                List<DataGridElement> elementList = GetSelectDataGridItemInDataGridView(collection, DataGridCommand.Setting);
                if (null == elementList) return;
                int frameBytes = 0;
                int sendIntervalBytes = GetProtocolLengthByProtocolType(_mode);

                // Dropping leftovers here means a new click replaces any unfinished earlier
                // request.
                pendingElements.Clear();
                List<DataGridElement> sendList = new List<DataGridElement>();
                foreach (DataGridElement element in elementList)
                {
                    frameBytes += element.Length + 2 + 1; //0x01 "bytes: form begin byte, backlength  byte, and checksum byte
                    // The first elements that fit under the limit are sent now. Everything from
                    // the first overflow onward waits in pendingElements for
                    // RepeaterParamProcessForDataGridView to send after replies arrive. A first
                    // element that alone reaches the limit is sent by itself.
                    if (frameBytes < sendIntervalBytes || sendList.Count == 0)
                    {                      
                        sendList.Add(element);
                    }else
                    {
                        pendingElements.Add(element);
                    }
                }                    

                if (DataGridRequestProcessCompleted != null)
                    DataGridRequestProcessCompleted(this, new DataGridEventArgs(sendList, DataGridCommand.Setting));
             

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Same flow as Set with the Query command. Read-only rows are included, and the same frame
        /// budget splits the request.
        /// </summary>
        private void btnInquiry_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                // Recorded so that reply processing sends the queued chunks as queries too.
                dataGridCommand = DataGridCommand.Query;
                DataGridCollection collection = GetCurrentDataGridViewCollection();
                if (null == collection) return;

                foreach (DataGridItem item in collection)
                {
                    item.BackColor = Brushes.Transparent;
                }
                List<DataGridElement> elementList = GetSelectDataGridItemInDataGridView(collection, DataGridCommand.Query);
                if (null == elementList) return;

                int frameBytes = 0;
                int sendIntervalBytes = GetProtocolLengthByProtocolType(_mode);

                pendingElements.Clear();
                List<DataGridElement> sendList = new List<DataGridElement>();
                foreach (DataGridElement element in elementList)
                {
                    frameBytes += element.Length + 2 + 1; //0x01 "bytes: form begin byte, backlength  byte, and checksum byte
                    // Same rule as in Set: once one element overflows, every later one is queued,
                    // and a first element that alone reaches the budget goes out by itself.
                    if (frameBytes < sendIntervalBytes || sendList.Count == 0)
                    {

                        sendList.Add(element);
                    }
                    else
                    {
                        pendingElements.Add(element);
                    }
                }

                if (DataGridRequestProcessCompleted != null)
                    DataGridRequestProcessCompleted(this, new DataGridEventArgs(sendList, DataGridCommand.Query));

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Each wheel event moves the tab's outer scroll viewer one line, down for a negative delta
        /// and up otherwise, however large the delta is. The handlers below do the same for their
        /// own tabs.
        /// </summary>
        private void rptDataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta < 0)
                this.siteScrollViewer.LineDown();
            else
                this.siteScrollViewer.LineUp();
        }

        private void moniDataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta < 0)
                this.moniScrollViewer.LineDown();
            else
                this.moniScrollViewer.LineUp();
        }

        private void alrmInfoDataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta < 0)
                this.alrmInfoScrollViewer.LineDown();
            else
                this.alrmInfoScrollViewer.LineUp();
        }

        private void alrmEnDataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta < 0)
                this.alrmEnableScrollViewer.LineDown();
            else
                this.alrmEnableScrollViewer.LineUp();
        }

        private void rfParasDataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta < 0)
                this.rfParasScrollViewer.LineDown();
            else
                this.rfParasScrollViewer.LineUp();
        }

        private void rfStatusDataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta < 0)
                this.rfStatusScrollViewer.LineDown();
            else
                this.rfStatusScrollViewer.LineUp();
        }

        private void miscStatusDataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta < 0)
                this.miscStatusScrollViewer.LineDown();
            else
                this.miscStatusScrollViewer.LineUp();
        }
    }
}
