/*
 * Runs the main window of a network management client. The client keeps areas, base stations and
 * repeater sites in a database-backed tree and talks to sites over serial, modem, CSD dial-up,
 * TCP, UDP and GPRS links held by communicateBase. User actions build packets with CmccModule and
 * hand them to SendTo, which sends each one and records it as a pending entry in
 * mSendQueueCollection. A background send thread times those entries out. Every receive event is
 * marshalled through the Dispatcher to OnCommunDataReceiveHandler, which decodes replies, clears
 * pending entries, counts alarms, queues alarm sounds for a second thread and updates the
 * parameter grid.
 */
using System;
using System.IO;
using System.Media;
using System.Text;
using System.Windows;
using System.Net;
using System.Resources;
using System.ComponentModel;
using System.Collections.Generic;
using System.Threading;

using nms_comm_lib;
using CmccLib.Cmcc;
using nms_database_lib;
using nms_usercontrol_libs.src;
using nms_excel_lib;

namespace omc.src
{
    public partial class Main : Window
    {
        /// <summary>
        /// 获取当前Tree node类型
        /// </summary>
        private TreeNodeType mCurrentTreeNodeType = TreeNodeType.None;

        /// <summary>
        /// 当前登录用户
        /// </summary>
        private User mCurrentUser = new User();

        /// <summary>
        /// 当前登录区域
        /// </summary>
        private Area mCurrentArea = new Area();

        /// <summary>
        /// 当前选择站点
        /// </summary>
        private Site mCurrentSite = new Site();

        /// <summary>
        /// 当前选择节点
        /// </summary>
        private Tree mCurrentTree = new Tree();

        /// <summary>
        /// 当前选择BTS
        /// </summary>
        private BaseStat mCurrentBaseStat = new BaseStat();

        /// <summary>
        /// 当前发送CMCC包序列
        /// </summary>
        private ushort mCmccPacketIdx = 1;

        /// <summary>
        /// 通信对象
        /// </summary>
        private CommunicateBase communicateBase = new CommunicateBase();

        /// <summary>
        /// 点表格业务
        /// </summary>
        private MoidListBusiness moidListBusiness = new MoidListBusiness();

        /// <summary>
        /// 解析server元素集合
        /// </summary>
        private XmlElementCollection modeXmlElementCollection = new XmlElementCollection();

        /// <summary>
        /// 实时告警总数
        /// </summary>
        private int mRealtimeAlarmTotalCount = 0;

        #region 告警实时刷新
        private BackgroundWorker mWorkerRefresh = new BackgroundWorker();
        #endregion

        #region 告警历史数据
        /// <summary>
        /// One record list per alarm level, each shown by its own status-bar dialog. The receive
        /// handler adds to the list of the incoming level. On a Clear it removes from the first
        /// list holding a match, keeping the three status-bar counters in step with the lists.
        /// </summary>
        private AlarmHistoryCollection majorAlarmCollection = new AlarmHistoryCollection();
        private AlarmHistoryCollection minorAlarmCollection = new AlarmHistoryCollection();
        private AlarmHistoryCollection warningAlarmCollection = new AlarmHistoryCollection();
        #endregion

        #region 告警、警告当前选择响铃参数
        /// <summary>
        /// Loaded from nms_alarm_args.ini in the constructor and replaced through Copy when the
        /// system-parameters dialog completes. The sound thread polls IsOpenSound on every pass.
        /// The three texts are the wave file paths queued for each alarm level.
        /// </summary>
        private SystemParametersArgs mCurrentSystemParameters = new SystemParametersArgs();
        #endregion

        #region 解析CSD过程中AT指令是否成功初始化
        /// <summary>
        /// Request to close the current CSD link. The UI thread sets it on Disconnect and on
        /// received NO CARRIER text, and the send thread sets it when the idle limit is reached.
        /// Only the send thread acts on it and clears it.
        /// </summary>
        private bool mCsdHangupRequested = false;
        /// <summary>
        /// Modem initialisation attempts shown in the dial dialog. It is reset to 0 each time
        /// Connect opens the CSD port and goes up by one per InitializeRetry step.
        /// </summary>
        private int mCurrentInitializeTimes = 0;
        #endregion

        #region CSD呼叫过程对话框
        /// <summary>
        /// A single dial dialog reused for every CSD call, shown and hidden through Visibility. Its
        /// IdleCount and IsStartCSD are shared with the send thread, which uses them for the idle
        /// hangup.
        /// </summary>
        private CsdDailDialog mCsdDailDialog = new CsdDailDialog();
        #endregion

        #region 发送子线程
        private Thread mSendThread = null;
        /// <summary>
        /// Loop flag for the send thread. It is set before the thread starts and cleared on window
        /// close, where the thread is also aborted.
        /// </summary>
        private bool mSendThreadComponentRunning = false;
        /// <summary>
        /// Pending requests awaiting a reply, and also the lock object. SendTo adds under lock, the
        /// receive handler removes by packet id under lock, and the send thread removes timed-out
        /// entries under Monitor, all on this instance.
        /// </summary>
        private SendQueueCollection mSendQueueCollection = new SendQueueCollection();
        #endregion

        #region 告警、警告响铃文件名队列集合
        /// <summary>
        /// Wave file paths in arrival order. Alarm handling appends to it, and the sound thread
        /// plays and removes the head one at a time.
        /// </summary>
        private SoundPathfileCollection mSoundPathfileCollection = new SoundPathfileCollection();
        private Thread mSoundThread = null;
        /// <summary>
        /// True from the moment the server is started until it is stopped or the window closes.
        /// Both stop paths check it, so the sound thread is aborted only once.
        /// </summary>
        private bool mSoundThreadComponentRunning = false;
        #endregion

        /// <summary>
        /// Order matters here. The named controls must exist before handlers are attached, and the
        /// user must be copied before the first log call because the log reads the user name. The
        /// send thread starts last and runs for the window's whole life, while the sound thread
        /// starts only when the server is started.
        /// </summary>
        public Main(User user)
        {
            InitializeComponent();

            this.mCurrentUser.Copy(user);
            // First log entry of the session, written after the user copy so it carries the login
            // name.
            this.LogAsciiComponentProcess(MessageType.INF, "Login system");

            this.InitializeToolBarComponent();
            this.InitializeTreeViewComponent();
            this.InitializeDataGridComponent();
            this.InitializeCommunicateComponent();
            this.InitializeStatusBarComponent();
            this.CurSiteInfoComponentInitialize();
            this.ReadInitializeSystemParametersFromINI();

            // When the dial dialog raises its event, the connect menu is enabled again and the
            // current site's CSD link is disposed here on the UI thread, without waiting for the
            // send thread.
            this.mCsdDailDialog.CsdDailEventHandler += new EventHandler((s, e) =>
            {
                this.TreeViewContentMenuConnect(true);
                this.communicateBase.DisponseCsdServer(this.mCurrentSite.SiteId, this.mCurrentSite.SubId);
                // The close is logged as a warning whatever DisponseCsdServer returned.
                this.LogAsciiComponentProcess(MessageType.WAR, String.Format("Close the serial {0} port of csd successfully", this.mCurrentSite.CommName));
            });

            this.InitializeSendThreadComponent();
        }

        #region private

        /// <summary>
        /// Runs each time the server is started and creates a new thread every time. The queue is
        /// cleared first so sounds left from an earlier run are not played.
        /// </summary>
        private void InitializeSoundThreadComponent()
        {
            this.mSoundPathfileCollection.Clear();
            this.mSoundThreadComponentRunning = true;
            this.mSoundThread = new Thread(OnSoundThreadComponentRoutine);
            this.mSoundThread.Start();
        }

        /// <summary>
        /// Acts only while the flag is set, so stopping twice does nothing. The flag is cleared
        /// before Abort, so the loop condition would end the thread as well.
        /// </summary>
        private void CleanupSoundThreadComponent()
        {
            if (this.mSoundThreadComponentRunning == true)
            {
                this.mSoundThreadComponentRunning = false;
                this.mSoundThread.Abort();
            }
        }

        /// <summary>
        /// Plays queued alarm sounds one at a time, pausing about 100 ms between passes. While
        /// sound is switched off the queue is left untouched. With three paths queued and sound on,
        /// they play in order over at least three passes.
        /// </summary>
        private void OnSoundThreadComponentRoutine()
        {
            SoundPathfileCollection lockedCollection = null;
            bool lockTaken;

            do
            {
                // In a do-while, continue jumps to the loop condition, so clearing the running
                // flag still ends the thread while sound is off.
                if (this.mCurrentSystemParameters.IsOpenSound == false)
                {
                    Thread.Sleep(100);
                    continue;
                }

                lockTaken = false;

                try
                {
                    // The collection itself is the lock object, and lockedCollection keeps the exact
                    // instance that was entered so Exit releases that same object.
                    Monitor.Enter(lockedCollection = this.mSoundPathfileCollection, ref lockTaken);

                    // Only the head entry is handled per pass, and the lock is released before the
                    // pause.
                    if (0 < this.mSoundPathfileCollection.Count)
                    {
                        String strSoundPath = this.mSoundPathfileCollection[0];
                        if (File.Exists(strSoundPath))
                        {
                            SoundPlayer sp = new SoundPlayer();
                            sp.SoundLocation = strSoundPath;
                            // PlaySync blocks this thread until the file finishes, so sounds never
                            // overlap. The queue lock stays held for that time.
                            sp.PlaySync(); 
                            sp.Dispose();
                        }

                        // The head is removed whether or not the file existed, so a path that is
                        // missing on disk is dropped instead of stalling the queue.
                        this.mSoundPathfileCollection.RemoveAt(0);
                    }
                }
                finally
                {
                    if (lockTaken == true)
                        Monitor.Exit(lockedCollection);
                }

                Thread.Sleep(100);

            } while (this.mSoundThreadComponentRunning);

            // Reached only when the loop ends through its flag. An abort does not get here.
            this.mSoundPathfileCollection.Clear();
        }

        /// <summary>
        /// Called once from the constructor. The queue is emptied before the flag is raised and the
        /// thread started.
        /// </summary>
        private void InitializeSendThreadComponent()
        {
            this.mSendQueueCollection.Clear();
            this.mSendThreadComponentRunning = true;
            this.mSendThread = new Thread(OnSendThreadComponentRoutine);
            this.mSendThread.Start();
        }

        /// <summary>
        /// Each pass, about 100 ms apart, does three things in order. It removes and reports
        /// timed-out requests under the queue lock, closes the CSD link if a hangup was requested,
        /// and counts CSD idle passes while a call is up.
        /// </summary>
        private void OnSendThreadComponentRoutine()
        {
            // Timed-out entries are gathered in this separate list and removed in a second loop.
            // This way the queue is never changed while the first loop is walking it.
            SendQueueCollection timeoutDatasCollection = new SendQueueCollection();
            CommuEventArgs args;
            String strValue;
            bool lockTaken;
            SendQueueCollection lockedQueue = null;

            do
            {
                lockTaken = false;

                try
                {
                    Monitor.Enter(lockedQueue = this.mSendQueueCollection, ref lockTaken);

                    foreach (SendBody info in this.mSendQueueCollection)
                    {
                        if (info == null)
                            continue;

                        // Entries that report a timeout are only collected here. The rest stay
                        // queued for a later pass or for the reply that removes them.
                        if (info.IsTimeout() == true)
                        {
                            timeoutDatasCollection.Add(info);
                            continue;
                        }
                    }


                    foreach (SendBody info in timeoutDatasCollection)
                    {
                        if (info == null)
                            continue;

                        this.mSendQueueCollection.Remove(info);

                        // The timeout is reported as if it were received data. The args carry the
                        // original request bytes and mode, and IsReceive set to true sends the
                        // receive handler down its timeout path. There the request is decoded
                        // again to find the grid rows to mark.
                        args = new CommuEventArgs(info.Data, info.Mode);
                        args.IsReceive = true;

                        // BeginInvoke only queues the timeout for the UI thread, so the queue lock is
                        // not held while the UI thread, which takes the same lock, handles it.
                        this.Dispatcher.BeginInvoke(new CommunDataReceiveHandler(OnCommunDataReceiveHandler), info, args);
                    }

                    // Emptied so the next pass starts fresh; the reported entries are already gone
                    // from the queue.
                    timeoutDatasCollection.Clear();
                }
                finally
                {
                    if (lockTaken == true)
                        Monitor.Exit(lockedQueue);
                }

                // Handled outside the queue lock, so a slow close does not hold up SendTo or the
                // receive handler.
                if (this.mCsdHangupRequested == true)
                {
                    strValue = string.Empty;
                    // The flag is cleared before the link is closed, so a request raised during
                    // the close is seen on the next pass instead of being lost.
                    this.mCsdHangupRequested = false;

                    if (this.communicateBase.DisponseCSDServer(this.mCurrentSite.SiteId, this.mCurrentSite.SubId) == true)
                    {
                        strValue = String.Format("Stop the serial {0} port of csd successfully", this.mCurrentSite.CommName);
                    }
                    else
                    {
                        strValue = String.Format("Stop the serial {0} port of csd fail", this.mCurrentSite.CommName);
                    }

                    // Invoke waits for the UI thread to log the result. The message travels as the
                    // sender argument, which DailHangupInvoke casts back to a string.
                    this.Dispatcher.Invoke(new EventHandler(DailHangupInvoke), strValue, new EventArgs());

                }

                // Idle counting runs only while a CSD call is up. Connect sets IsStartCSD.
                // NoCarrier, Hangup, DailFail, received NO CARRIER text and the idle limit clear
                // it.
                if (this.mCsdDailDialog.IsStartCSD == true)
                {
                    // IdleCount goes up once per pass of this loop, and each pass sleeps about
                    // 100 ms, so 2400 passes is roughly 240 s of CSD idle time. Receiving data and
                    // sending data both reset it to 0, so only a silent link reaches the limit and
                    // is hung up.
                    if (this.mCsdDailDialog.IdleCount++ >= 2400)
                    {
                        // Setting the flag here makes the next pass, about 100 ms later, close the
                        // link. The counter is reset and counting stops until the next Connect.
                        this.mCsdHangupRequested = true;
                        this.mCsdDailDialog.IdleCount = 0;
                        this.mCsdDailDialog.IsStartCSD = false;
                    }
                }

                Thread.Sleep(100);

            }while(this.mSendThreadComponentRunning);

            // Empties whatever is still pending once the loop has ended through its flag.
            this.mSendQueueCollection.Clear();
        }


        /// <summary>
        /// Runs on the UI thread through Dispatcher.Invoke from the send thread and expects the
        /// message text as its sender.
        /// </summary>
        private void DailHangupInvoke(object sender, EventArgs e)
        {
            String strInfo = (String)sender;
            this.LogAsciiComponentProcess(MessageType.INF, strInfo);
        }


        /// <summary>
        /// Wires the status-bar buttons. An exception while wiring is logged, and the handlers
        /// after it are left unattached.
        /// </summary>
        private void InitializeStatusBarComponent()
        {
            try
            {
                this.botStatusBar.MajorAlarmEventHandler += new EventHandler((s, e) =>
                {
                    // All three alarm levels open the same dialog class; only the list passed in
                    // and the title change.
                    MajorAlarmDialog dialog = new MajorAlarmDialog(this.majorAlarmCollection, "Major Dialog");
                    dialog.ShowDialog();
                });

                this.botStatusBar.MinorAlarmEventHandler += new EventHandler((s, e) =>
                {
                    MajorAlarmDialog dialog = new MajorAlarmDialog(this.minorAlarmCollection, "Minor Dialog");
                    dialog.ShowDialog();
                });

                this.botStatusBar.WarningAlarmEventHandler += new EventHandler((s, e) =>
                {
                    MajorAlarmDialog dialog = new MajorAlarmDialog(this.warningAlarmCollection, "Warning Dialog");
                    dialog.ShowDialog();
                });

                this.botStatusBar.UserCurrentEventHandler += new EventHandler((s, e) =>
                {
                    CurrentUserDialog dialog = new CurrentUserDialog(mCurrentUser);
                    dialog.ShowInTaskbar = false;
                    dialog.ShowDialog();
                });

                this.botStatusBar.SerialCurrentEventHandler += new EventHandler((s, e) =>
                {
                    // After the settings window completes, the XML file is read again into the
                    // same collection. If the file does not exist, the old settings stay. Links
                    // that are already open are not reopened by this.
                    ComParametersWin window = new ComParametersWin(this.modeXmlElementCollection);
                    window.ComParametersEventCompleted += new ComParametersEventHandler((ss, ee) =>
                    {
                        ExportXml parser = new ExportXml("nms_mode_args.xml");
                        if (File.Exists(parser.FullFileName) == true)
                        {
                            this.modeXmlElementCollection.Clear();
                            parser.FromXml(this.modeXmlElementCollection);
                        }
                    });
                    window.ShowDialog();
                });

                this.botStatusBar.SetCurrentLoginName(this.mCurrentUser.UserName);
            }
            catch (Exception ex)
            {
                this.LogAsciiComponentProcess(MessageType.ERR, ex.Message);
            }
        }

        /// <summary>
        /// Wires the site-info panel. Its properties button looks at mCurrentTreeNodeType and looks
        /// items up by mCurrentTree.NodeID. It therefore targets the node last stored by a
        /// selection or search, not a node passed with the click.
        /// </summary>
        private void CurSiteInfoComponentInitialize()
        {
            this.siteBaseInformation.AlarmHistoryRoutedEventHandler += (s, e) =>
            {
                AlarmHistoryDialog alarmDialog = new AlarmHistoryDialog(this.mCurrentSite);
                alarmDialog.ShowDialog();
            };

            this.siteBaseInformation.SitePropertiesRoutedEventHandler += (s, e) =>
            {
                switch (this.mCurrentTreeNodeType)
                {
                    case TreeNodeType.Site:
                        // A missing site row ends the click with a prompt and no dialog.
                        Site site = Database.GetSiteById(this.mCurrentTree.NodeID);
                        if (site == null)
                        {
                            MessageBox.Show("The site no propertys", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            return;
                        }
                        PropertiesSiteDailog siteDialog = new PropertiesSiteDailog(site);
                        siteDialog.PropertiesSiteDialogEventCompleted += new PropertiesSiteDialogEventHandler((ss, ee) =>
                        {
                            // On save, the current site, the grid's table name and link mode, the
                            // info panel and the tree are all brought in line with the saved site
                            // before the success prompt.
                            this.mCurrentSite.Copy(ee.Site);  
                            this.RepeaterParaDataGridTab.TableName = ee.Site.TableName;
                            this.RepeaterParaDataGridTab.CommunicateMode = (CommunicateMode)ee.Site.CommMode;

                            CommunicateMode mode = (CommunicateMode)ee.Site.CommMode;
                            this.SiteBaseInformationDisplay(ee.Site.SiteId, ee.Site.SubId, ee.Site.ModelNumber, ee.Site.IPAddress.ToString(),
                                ee.Site.Port.ToString(), ee.Site.Telphone, ee.Site.ModelNumber, ee.Site.CommName, mode.ToString()
                                );
                            this.siteTreeView.TreeViewRefreshComponent();
                            MessageBox.Show("Save successfully", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        });

                        siteDialog.ShowDialog();
                        break;

                    case TreeNodeType.BST:
                        BaseStat baseStat = Database.GetBaseStatByID(this.mCurrentTree.NodeID);
                        if (baseStat == null)
                        {
                            MessageBox.Show("Please select BTS information try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Hand);
                            return;
                        }
                        DataGridBts dgBts = new DataGridBts(baseStat);
                        EditBTSDialog btsDialog = new EditBTSDialog(dgBts);
                        btsDialog.EditBtsEventCompleted += new NewBtsEventHandler((ss, ee) =>
                        {
                            // A converted BTS and its tree row must both exist before anything is
                            // written. Because && stops at the first false, a failed base-station
                            // update leaves the tree row untouched. If the base-station update
                            // succeeds but the tree update fails, the failure prompt still shows.
                            BaseStat bts = ee.DataGridBts.DataGridBtsToBaseStat();
                            if (bts == null)
                            {
                                MessageBox.Show("Update BTS information fail,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Hand);
                                return;
                            }
                            Tree tree = Database.GetTreeByID((int)TreeNodeType.BST, bts.ID);
                            if (tree == null)
                            {
                                MessageBox.Show("Update BTS information fail,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Hand);
                                return;
                            }
                            tree.DispName = bts.BaseStatName;

                            if (Database.UpdateBaseStat(bts) && Database.UpdateTreeElement(tree))
                            {
                                MessageBox.Show("Update BTS information successfully", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            }
                            else
                            {
                                MessageBox.Show("Update BTS information fail,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Hand);
                            }
                        });
                        btsDialog.ShowDialog();
                        break;

                    case TreeNodeType.Area:
                        // Area edits start from mCurrentArea. On completion the area code and name
                        // come from the dialog event and the rest from dgArea's conversion. The
                        // tree row's display name is set to the new name.
                        DataGridArea dgArea = new DataGridArea(this.mCurrentArea);
                        EditAreaDialog areaDialog = new EditAreaDialog(dgArea);
                        areaDialog.EditAreaEventCompleted += new EditAreaEventHandler((ss, ee) =>
                        {
                            Area area = dgArea.DataGridAreaToArea();
                            area.AreaID = ee.AreaCode;
                            area.AreaName = ee.AreaName;
                            Tree tree = Database.GetTreeByID((int)TreeNodeType.Area, area.ID);
                            tree.DispName = ee.AreaName;
                            if (Database.UpdateArea(area) && Database.UpdateTreeElement(tree))
                            {
                                MessageBox.Show("Update area information successfully", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            }
                            else
                            {
                                MessageBox.Show("Update area information fail,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Hand);
                            }
                        });
                        areaDialog.ShowDialog();
                        break;

                    default:
                        break;
                }
                
            };
        }

        /// <summary>
        /// Loads link settings, then connects communicateBase's three events. Each handler passes
        /// its work to the UI thread with Dispatcher.Invoke, which blocks the raising thread until
        /// the UI handler returns. Each received packet is therefore fully handled before the
        /// raising thread continues.
        /// </summary>
        private void InitializeCommunicateComponent()
        {
            try
            {
                ExportXml parser = new ExportXml("nms_mode_args.xml");
                if (File.Exists(parser.FullFileName) == true)
                {
                    this.modeXmlElementCollection.Clear();
                    // A file that does not parse is reported, and the handlers below are still wired.
                    try { parser.FromXml(this.modeXmlElementCollection); }
                    catch (Exception ex) { this.LogAsciiComponentProcess(MessageType.ERR, ex.Message); }
                }

                this.communicateBase.CommunDataReceiveCompleted += new CommunDataReceiveHandler((s, e) =>
                {
                    this.Dispatcher.Invoke(new CommunDataReceiveHandler(OnCommunDataReceiveHandler), s, e);
                });

                this.communicateBase.CommunCsdOpsReceiveCompleted += new SerialCsdOpsReceiveHandler((s, e) =>
                {
                    // CSD steps are dispatched through the dial dialog's Dispatcher rather than
                    // the window's.
                    this.mCsdDailDialog.Dispatcher.Invoke(new SerialCsdOpsReceiveHandler(OnSerialCsdOpsReceiveHandler), s, e);
                });

                this.communicateBase.CommunSmsAtInitResultHandler += new CommunSmsAtInitResultHandler((text) =>
                {
                    this.Dispatcher.Invoke(new CommunSmsAtInitResultHandler(OnCommunSmsAtInitResultHandler), text);
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        #endregion

        #region protected

        /// <summary>
        /// Turns each CSD step into dialog text and shared state. Connect sets IsStartCSD and
        /// disables the connect menu, while NoCarrier and Hangup clear it and enable the menu
        /// again. NoCarrier, Hangup, Connect and DailFail each reset IdleCount to 0, so the send
        /// thread's idle count starts fresh.
        /// </summary>
        public void OnSerialCsdOpsReceiveHandler(object sender, CsdEventArgs e)
        {
            try
            {
                switch (e.Step)
                {
                    case CsdEnumStep.InitializeSuccess:
                        this.mCsdDailDialog.SetCsdResult("Success");
                        // Shows how many retries InitializeRetry has counted for this dial.
                        this.mCsdDailDialog.SetCsdDailClue(string.Format("The modem initialize {0} times", this.mCurrentInitializeTimes));
                        break;

                    // The CSD port is closed directly on the UI thread and the dialog hidden.
                    // Hangup, by contrast, only updates state and the menu.
                    case CsdEnumStep.NoCarrier:
                        this.mCsdDailDialog.IdleCount = 0;
                        this.mCsdDailDialog.IsStartCSD = false;
                        this.TreeViewContentMenuConnect(true);
                        this.mCsdDailDialog.SetCsdResult("No Carrier");
                        this.mCsdDailDialog.Visibility = Visibility.Collapsed;
                        this.communicateBase.DisponseCsdServer(this.mCurrentSite.SiteId, this.mCurrentSite.SubId);
                        this.LogAsciiComponentProcess(MessageType.WAR, String.Format("Close the serial {0} port of csd successfully", this.mCurrentSite.CommName));
                        break;

                    case CsdEnumStep.Hangup:
                        this.mCsdDailDialog.IdleCount = 0;
                        this.mCsdDailDialog.IsStartCSD = false;
                        this.TreeViewContentMenuConnect(true);
                        this.mCsdDailDialog.SetCsdResult("Hangup");
                        this.LogAsciiComponentProcess(MessageType.INF, "Disconnect 9600");
                        break;

                    case CsdEnumStep.InitializeRetry:
                        // Pre-increment, so the first retry shows 1. Starting from 0 after Connect
                        // opened the port, one retry displays "The modem initialize 1 times".
                        this.mCsdDailDialog.SetCsdDailClue(string.Format("The modem initialize {0} times", ++this.mCurrentInitializeTimes));
                        break;

                    // IsStartCSD turns on the send thread's idle counting, and the connect menu
                    // stays disabled while the call is up.
                    case CsdEnumStep.Connect:
                        this.mCsdDailDialog.IdleCount = 0;
                        this.mCsdDailDialog.IsStartCSD = true;
                        this.TreeViewContentMenuConnect(false);
                        this.mCsdDailDialog.SetCsdResult("Connect");
                        this.mCsdDailDialog.Visibility = Visibility.Collapsed;
                        this.LogAsciiComponentProcess(MessageType.INF, "Connect 9600");
                        break;

                    // A failed dial clears the call state but leaves the menu and the dialog as
                    // they are.
                    case CsdEnumStep.DailFail:
                        this.mCsdDailDialog.IdleCount = 0;
                        this.mCsdDailDialog.IsStartCSD = false;
                        this.mCsdDailDialog.SetCsdResult("No Carrier");
                        break;

                    case CsdEnumStep.Dailing:
                        break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Passes the modem initialisation text straight into the log.
        /// </summary>
        public void OnCommunSmsAtInitResultHandler(string text)
        {
            this.LogAsciiComponentProcess(MessageType.INF, text);
        }

        /// <summary>
        /// Handles every received packet and every timeout on the UI thread. The steps run in
        /// order: text filtering and logging, CSD idle and NO CARRIER handling, SMS sender
        /// extraction, decoding, removal of the pending request, the SMS sender check, timeout
        /// reporting and flag checks. Then come the commands: alarm reports are recorded and
        /// acknowledged, moid-list pages drive the next request, and Alter and Set replies update
        /// the grid for the selected site only. Any exception is logged.
        /// </summary>
        private void OnCommunDataReceiveHandler(object sender, CommuEventArgs e)
        {
            try
            {
                // The ASCII text is used only for the text checks, SMS parsing and the log. The
                // protocol decode further down uses the raw bytes.
                string strText = Encoding.ASCII.GetString(e.Data);
                // A reply holding ERROR or error anywhere is dropped before it is even logged.
                if (strText.Contains("ERROR") || strText.Contains("error"))
                    return;

                // Data starting with a tilde is logged as hex; anything else is logged as text.
                if (strText.StartsWith("~"))
                {
                    this.LogHexDataProcess(e.Data, MessageType.RCV);
                }
                else
                {
                    this.LogAsciiComponentProcess(MessageType.INF, strText);
                }

                // On a CSD link any received data restarts the idle count. NO CARRIER is matched
                // case-insensitively through ToUpper, and the send thread then closes the port.
                if (e.Mode == CommunicateMode.CSD)
                {
                    this.mCsdDailDialog.IdleCount = 0;
                    if (strText.ToUpper().IndexOf("NO CARRIER") >= 0)
                    {
                        this.mCsdHangupRequested = true;
                        this.mCsdDailDialog.IsStartCSD = false;
                    }
                }

                string strPhone = string.Empty;
                if (e.Mode == CommunicateMode.SMS)
                {
                    // The sender is the text between the first and last quote of the part before
                    // the first comma. For +CMT: "123",,"t" the head is +CMT: "123", the quotes
                    // sit at 6 and 10, and the phone is 123.
                    if (strText.Contains("+CMT:"))
                    {
                        string strHead = strText.Substring(0, strText.IndexOf(","));
                        int start = strHead.IndexOf("\"");
                        int end = strHead.LastIndexOf("\"");
                        if (start > 0 && end > 0)
                        {
                            strPhone = strHead.Substring(start + 1, end - start - 1);
                            e.PhoneText = strPhone;
                        }
                    }
                    else if (strText.Contains("+CMGL:"))
                    {
                        // The sender is the third comma-separated field with its quotes stripped.
                        // +CMGL: 1,"REC READ","123",,"t" splits into five fields. Field 2 is "123"
                        // with quotes at 0 and 4, so the phone is 123. Fewer than four fields
                        // leaves the phone empty.
                        string[] fields = strText.Split(new char[] { ',' });
                        if (fields.Length > 3)
                        {
                            string strField = fields[2];
                            int start = strField.IndexOf("\"");
                            int end = strField.LastIndexOf("\"");
                            if (start >= 0 && end > 0)
                            {
                                strPhone = strField.Substring(start + 1, end - start - 1);
                                e.PhoneText = strPhone;
                            }
                        }
                    }
                    else if (strText.Contains("OK") || strText.Contains("ERROR") || strText.Contains(":"))
                    {
                        return;
                    }
                }

                APLayer ap = new APLayer();
                NPLayer np = new NPLayer();
                MapLayer map = new MapLayer();
                // Unpacket fills the three layers from the raw bytes. Anything that does not
                // decode stops here, after having been logged.
                CmccUnpacketResult result = CmccModule.Unpacket(e.Data, ref ap, ref np, ref map);
                if (result != CmccUnpacketResult.Success)
                    return;

                // The matching pending request is removed by packet id before the status checks,
                // so even an error reply stops that request from timing out later. The send thread
                // walks the queue under its lock, so the queue is changed under it too.
                lock (this.mSendQueueCollection)
                    this.mSendQueueCollection.RemoveGenericSiteModelData(np.packetId);

                if (e.Mode == CommunicateMode.SMS)
                {
                    // For SMS, the site named by the packet must exist and its stored telephone
                    // must occur somewhere in the sender number. Stored 123 matches sender 00123
                    // because IndexOf finds it at 2. Otherwise the packet is dropped, with its
                    // pending entry already removed.
                    Site smsSite = Database.GetSiteBySiteId(np.siteId, np.subId);
                    if (smsSite == null || strPhone.IndexOf(smsSite.Telphone) < 0)
                        return;
                }

                // In the shown code only the send thread sets IsReceive, so this is the timeout
                // path. The decoded request's objects are marked as timed out in the grid under
                // the current site's ids, and the user is told.
                if (e.IsReceive)
                {
                    DataGridBusiness timeoutBusiness = new DataGridBusiness();
                    List<DataGridElement> timeoutElements = timeoutBusiness.RepeaterParamInformationProcess(np, map, DataGridCommand.Timeout);
                    if (timeoutElements != null && timeoutElements.Count > 0)
                    {
                        string strSubId = this.mCurrentSite.SubId.ToString();
                        string strSiteId = this.mCurrentSite.SiteId.ToString();
                        timeoutBusiness.RepeaterParamProcessForDataGridView(this.RepeaterParaDataGridTab, strSiteId, strSubId, timeoutElements);
                    }
                    MessageBox.Show("The data packet send timeout,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                // npFlag only produces log warnings: 0x01 as busy, 0x00 and 0x80 silently,
                // anything else as unknown. Handling continues in every case.
                switch (np.npFlag)
                {
                    case 0x01:
                        this.LogAsciiComponentProcess(MessageType.WAR, "The device busy,please try again");
                        break;
                    case 0x00:
                    case 0x80:
                        break;
                    default:
                        this.LogAsciiComponentProcess(MessageType.WAR, "Unknown error,please check try again");
                        break;
                }

                // Only ackFlag 0x00 and 0xFF go on. Every other value shows its message and stops,
                // so for it no alarm is recorded or acknowledged and no grid is updated.
                switch (map.ackFlag)
                {
                    case 0x00:
                    case 0xFF:
                        break;
                    case 0x01:
                        MessageBox.Show("The data packet partial error,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    case 0x02:
                        MessageBox.Show("The data packet command code error", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    case 0x03:
                        MessageBox.Show("The data packet length error,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    case 0x04:
                        MessageBox.Show("The data packet crc error,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    case 0xFE:
                        MessageBox.Show("The data packet other error,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    default:
                        MessageBox.Show("The data packet unknown error", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                }

                // Command 0x01 carries reports from the device. A lone object with Moid 0x0141 is
                // handled by its first data byte and ends without an acknowledgement. Other
                // reports are recorded as alarms, shown in the grid and acknowledged.
                if (map.commandId == 0x01)
                {
                    if (map.objects.Length == 1)
                    {
                        MonitorObject reportObject = map.objects[0];
                        if (reportObject == null)
                            return;

                        if (reportObject.Moid == 0x0141)
                        {
                            // 0x02 only logs that the ids are unknown. 0x06 on a GPRS link writes
                            // the packet's site and sub ids onto the sender connection object.
                            // Other values are ignored.
                            switch (reportObject.Data[0])
                            {
                                case 0x02:
                                    this.LogAsciiComponentProcess(MessageType.WAR, "The site id or equipment number no exist");
                                    break;
                                case 0x06:
                                    if (e.Mode == CommunicateMode.GPRS)
                                    {
                                        TcpObject tcpObject = (TcpObject)sender;
                                        if (tcpObject != null)
                                        {
                                            tcpObject.Subid = np.subId;
                                            tcpObject.SiteId = np.siteId;
                                        }
                                    }
                                    break;
                            }
                            return;
                        }
                    }

                    // An unknown site is only logged; its alarms are still processed and
                    // acknowledged.
                    Site reportSite = Database.GetSiteBySiteId(np.siteId, np.subId);
                    if (reportSite == null)
                    {
                        this.LogAsciiComponentProcess(MessageType.WAR, "The site id or equipment number no exist");
                    }

                    DataGridBusiness alarmBusiness = new DataGridBusiness();
                    // Runs for each alarm that AlarmInformationProcess raises. A new alarm raises
                    // its level's status-bar count, queues that level's sound path when one is
                    // set, and stores a record numbered by mRealtimeAlarmTotalCount. A Clear
                    // undoes the count of whichever level held it.
                    alarmBusiness.AlarmDataGridEventHandler += new AlarmDataGridBusinessHandler((alarm) =>
                    {
                        switch (alarm.AlarmLevel)
                        {
                            // Major is searched first, then minor, then warning. Only the first
                            // list with a matching site, sub id, name and area loses a record, and
                            // only its counter drops. A Clear that matches nothing changes
                            // nothing.
                            case "Clear":
                                if (this.majorAlarmCollection.DeleteGenericAlarmHistoryData(alarm.SiteId, alarm.SubId, alarm.AlarmName, alarm.AlarmArea))
                                {
                                    this.botStatusBar.DecMajorAlarmCount();
                                }
                                else if (this.minorAlarmCollection.DeleteGenericAlarmHistoryData(alarm.SiteId, alarm.SubId, alarm.AlarmName, alarm.AlarmArea))
                                {
                                    this.botStatusBar.DecMinorAlarmCount();
                                }
                                else if (this.warningAlarmCollection.DeleteGenericAlarmHistoryData(alarm.SiteId, alarm.SubId, alarm.AlarmName, alarm.AlarmArea))
                                {
                                    this.botStatusBar.DecWarningAlarmCount();
                                }
                                break;

                            case "Warning":
                                this.botStatusBar.IncWarningAlarmCount();
                                if (!string.IsNullOrEmpty(this.mCurrentSystemParameters.WarningText))
                                {
                                    this.mSoundPathfileCollection.Add(this.mCurrentSystemParameters.WarningText);
                                }
                                // Post-increment numbers records across all levels: a first
                                // warning gets 0 and a following major alarm gets 1.
                                this.warningAlarmCollection.CreateGenericAlarmHistoryData(this.mRealtimeAlarmTotalCount++, alarm.SiteId, alarm.SubId, alarm.SiteName,
                                    alarm.AlarmName, alarm.AlarmLevel, alarm.AlarmArea, alarm.AlarmDetail, alarm.AlarmTime);
                                break;

                            case "Minor":
                                this.botStatusBar.IncMinorAlarmCount();
                                if (!string.IsNullOrEmpty(this.mCurrentSystemParameters.MinorText))
                                {
                                    this.mSoundPathfileCollection.Add(this.mCurrentSystemParameters.MinorText);
                                }
                                this.minorAlarmCollection.CreateGenericAlarmHistoryData(this.mRealtimeAlarmTotalCount++, alarm.SiteId, alarm.SubId, alarm.SiteName,
                                    alarm.AlarmName, alarm.AlarmLevel, alarm.AlarmArea, alarm.AlarmDetail, alarm.AlarmTime);
                                break;

                            case "Major":
                                this.botStatusBar.IncMajorAlarmCount();
                                if (!string.IsNullOrEmpty(this.mCurrentSystemParameters.MajorText))
                                {
                                    this.mSoundPathfileCollection.Add(this.mCurrentSystemParameters.MajorText);
                                }
                                this.majorAlarmCollection.CreateGenericAlarmHistoryData(this.mRealtimeAlarmTotalCount++, alarm.SiteId, alarm.SubId, alarm.SiteName,
                                    alarm.AlarmName, alarm.AlarmLevel, alarm.AlarmArea, alarm.AlarmDetail, alarm.AlarmTime);
                                break;
                        }
                    });
                    // The handler is attached before this call, so alarms raised during it are
                    // counted.
                    alarmBusiness.AlarmInformationProcess(np, map);

                    DataGridBusiness notifyBusiness = new DataGridBusiness();
                    // Notify rows use the packet's own site and sub ids, so reports from sites
                    // other than the selected one still reach the grid component.
                    List<DataGridElement> notifyElements = notifyBusiness.RepeaterParamInformationProcess(np, map, DataGridCommand.Notify);
                    if (notifyElements != null && notifyElements.Count > 0)
                    {
                        notifyBusiness.RepeaterNotifyProcessForDataGridView(this.RepeaterParaDataGridTab, np.siteId, np.subId, notifyElements);
                    }

                    // The acknowledgement reuses the decoded layers with both flags cleared and is
                    // sent with the incoming args e. It goes out even when the site lookup above
                    // failed.
                    np.npFlag = 0x00;
                    map.ackFlag = 0x00;
                    byte[] ackData = CmccModule.Packet(ap, np, map);
                    if (ackData != null)
                    {
                        this.communicateBase.Send(ackData, e);
                    }
                    // Returning here keeps reports away from the site check and the Alter/Set
                    // handling below.
                    return;
                }

                if (map.commandId == 0x02)
                {
                    MonitorObject firstObject = map.objects[0];
                    // A moid-list page: the first two data bytes are the page total and this
                    // page's index, stored before the page's contents are shown.
                    if (map.objects.Length == 1 && firstObject.Moid == this.moidListBusiness.MoidList)
                    {
                        byte total = firstObject.Data[0];
                        byte index = firstObject.Data[1];
                        this.moidListBusiness.SetTotalBusiness(total, index);

                        DataGridBusiness moidBusiness = new DataGridBusiness();
                        moidBusiness.ProcessMoidListForCmccResponse(this.RepeaterParaDataGridTab, this.mCurrentSite, map);
                        // When more pages remain, the reply's layers are reused as the next
                        // request. Index and packet id both go up by one, and npFlag and ackFlag
                        // are set to 0x80 and 0xFF. For a reply to packet 5 on page 1 of 3, page 2
                        // is requested as packet 6.
                        if (this.moidListBusiness.HasMorePages)
                        {
                            index++;
                            np.packetId++;
                            np.npFlag = 0x80;
                            map.ackFlag = 0xFF;
                            byte[] nextData = moidBusiness.GetMoidListPacket(np.packetId, total, index, ap, np, map);
                            // A null packet ends the download here without the device-type query.
                            if (nextData != null)
                            {
                                this.SendTo(nextData, np.packetId);
                            }
                        }
                        else
                        {
                            // After the last page, the same packet-id step is used to send a
                            // device-type query.
                            np.packetId++;
                            np.npFlag = 0x80;
                            map.ackFlag = 0xFF;
                            byte[] typeData = moidBusiness.GetDeviceTypePacket(np.packetId, ap, np, map);
                            if (typeData != null)
                            {
                                this.SendTo(typeData, np.packetId);
                                // IsDeviceTypePending marks the device-type query as outstanding. Only
                                // the reply below, while the flag is set, stores DeviceType and
                                // clears it.
                                this.moidListBusiness.IsDeviceTypePending = true;
                            }
                        }
                        return;
                    }

                    // A device-type reply is accepted only while the query is pending and the
                    // object's Moid equals MoidType. Other command 0x02 replies fall through to
                    // the site check.
                    if (map.objects.Length == 1 && this.moidListBusiness.MoidType == firstObject.Moid && this.moidListBusiness.IsDeviceTypePending)
                    {
                        // The first data byte becomes the current site's DeviceType.
                        this.mCurrentSite.DeviceType = firstObject.Data[0];
                        this.moidListBusiness.IsDeviceTypePending = false;
                        MessageBox.Show("Get moid list successfully", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return;
                    }
                }

                // From here on, only replies for the selected site and sub id are shown. Any other
                // pair gets a prompt and is dropped.
                if (np.siteId != this.mCurrentSite.SiteId || np.subId != this.mCurrentSite.SubId)
                {
                    MessageBox.Show("The data packet site id or equipment number fail", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                // Alter and Set replies become grid rows under the selected site's ids.
                if (map.commandId == 0x02 || map.commandId == 0x03)
                {
                    DataGridCommand command = DataGridCommand.None;
                    DataGridBusiness dgBusiness = new DataGridBusiness();
                    switch (map.commandId)
                    {
                        case 0x02: command = DataGridCommand.Alter; break;
                        case 0x03: command = DataGridCommand.Set; break;
                    }

                    List<DataGridElement> elements = dgBusiness.RepeaterParamInformationProcess(np, map, command);
                    if (elements != null && elements.Count > 0)
                    {
                        string strSubId = this.mCurrentSite.SubId.ToString();
                        string strSiteId = this.mCurrentSite.SiteId.ToString();
                        dgBusiness.RepeaterParamProcessForDataGridView(this.RepeaterParaDataGridTab, strSiteId, strSubId, elements);
                    }
                }
            }
            catch (Exception ex)
            {
                this.LogAsciiComponentProcess(MessageType.ERR, ex.Message);
            }
        }

        /// <summary>
        /// Wrapper so a failure in the info panel is logged instead of escaping into the handler
        /// that called it.
        /// </summary>
        private void SiteBaseInformationDisplay(uint siteId, byte subId, string deviceNo,
        string ipv4Address, string ipv4Port, string telephone, string nmsTelephone, string serialName, string mode
        )
        {
            try
            {
                this.siteBaseInformation.DisplaySiteBaseInformation(siteId, subId, deviceNo,
                ipv4Address, ipv4Port, telephone, nmsTelephone, serialName, mode);
            }
            catch (Exception ex)
            {
                this.LogAsciiComponentProcess(MessageType.ERR, ex.Message);
            }
        }

        /// <summary>
        /// Passes true to offer Connect again once a link is gone, and false while a call is up.
        /// </summary>
        private void TreeViewContentMenuConnect(bool enabled)
        {
            this.siteTreeView.TreeViewContentMenuConnect(enabled);
        }

        /// <summary>
        /// Builds one log line from raw bytes. 0x7E and 0x21 are written as their ASCII characters
        /// and every other byte as two upper-case hex digits, so 0x7E 0x01 0xAB gives ~01AB.
        /// </summary>
        private void LogHexDataProcess(byte[] data, MessageType type)
        {
            try
            {
                string strValue = string.Empty;
                foreach (byte dataByte in data)
                {
                    if (dataByte == 0x7E || dataByte == 0x21)
                    {
                        strValue += string.Format("{0}", (char)dataByte);
                    }
                    else
                    {
                        strValue += string.Format("{0:X2}", dataByte);
                    }
                }
                this.LogAsciiComponentProcess(type, strValue);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Sends a packet to the current site and, once it has gone out, records it as pending with
        /// a timeout. It refuses to run while communications are stopped unless the site uses CSD,
        /// whose port is opened per call through Connect. The settings element for the mode
        /// supplies the timeout.
        /// </summary>
        private void SendTo(byte[] data, ushort packet)
        {
            try
            {
                if (communicateBase.IsCommunicateBaseStart == false && this.mCurrentSite.CommMode != (byte)CommunicateMode.CSD)
                {
                    MessageBox.Show(
                    "The communicate interface not open,please open try again", "Prompt ...",
                    MessageBoxButton.OK, MessageBoxImage.Exclamation
                    );
                    return;
                }

                bool sent = false;
                XmlElemetEx modeXmlElementEx = null;

                CommunicateMode mode = (CommunicateMode)this.mCurrentSite.CommMode;
                // Serial-based modes (CSD, KZG, SMS) look up settings by the site's port name.
                // GPRS and TCP take the first TCP element, and UDP takes the first UDP element.
                switch (mode)
                {
                    case CommunicateMode.CSD:
                        // A send counts as activity, so the CSD idle count restarts.
                        this.mCsdDailDialog.IdleCount = 0;
                        modeXmlElementEx = this.GetXmlElementEx(XmlType.CsdElement, this.mCurrentSite.CommName);
                        sent = communicateBase.SendToCsd(data, this.mCurrentSite.SiteId, this.mCurrentSite.SubId);
                        break;

                    case CommunicateMode.GPRS:
                        modeXmlElementEx = this.GetXmlElementEx(XmlType.TcpElement, null);
                        // GPRS and TCP send the same way, addressed by site and sub id.
                        sent = communicateBase.Send(data, new CommuEventArgs(data,  this.mCurrentSite.SiteId, this.mCurrentSite.SubId));
                        break;

                    case CommunicateMode.KZG:
                        modeXmlElementEx = this.GetXmlElementEx(XmlType.KzgElement, this.mCurrentSite.CommName);
                        sent = communicateBase.Send(
                        data,
                        new CommuEventArgs(data,  this.mCurrentSite.CommName, CommunicateMode.KZG)
                        );
                        break;

                    case CommunicateMode.SMS:
                        // SMS needs the site's telephone; without it nothing is sent or queued.
                        if (String.IsNullOrEmpty(this.mCurrentSite.Telphone))
                        {
                            MessageBox.Show(
                            "The telephone not`t emtry,please reinput try again", "Prompt ...",
                            MessageBoxButton.OK, MessageBoxImage.Exclamation
                            );
                            return;
                        }
                        modeXmlElementEx = this.GetXmlElementEx(XmlType.ModemElement, this.mCurrentSite.CommName);
                        sent = communicateBase.Send(
                        data,
                        new CommuEventArgs(data, this.mCurrentSite.CommName, this.mCurrentSite.Telphone)
                        );
                        break;

                    case CommunicateMode.TCP:
                        modeXmlElementEx = this.GetXmlElementEx(XmlType.TcpElement, null);
                        sent = communicateBase.Send(data, new CommuEventArgs(data, this.mCurrentSite.SiteId, this.mCurrentSite.SubId));
                        break;

                    case CommunicateMode.UDP:
                        modeXmlElementEx = this.GetXmlElementEx(XmlType.UdpElement, null);
                        // IPAddress.Parse throws on a malformed address. The catch below logs the
                        // message, and nothing is queued.
                        IPAddress ip = IPAddress.Parse(this.mCurrentSite.IPAddress);
                        sent = communicateBase.Send(data, new CommuEventArgs(data, new IPEndPoint(ip, this.mCurrentSite.Port)));
                        break;

                    // WebService sends nothing, so sent stays false and the not-open prompt
                    // follows.
                    case CommunicateMode.WebService:
                        break;

                    default:
                        // An unknown mode also leaves sent false, so the warning is followed by
                        // the not-open prompt.
                        this.LogAsciiComponentProcess(MessageType.WAR, "The communicate mode unknown,please try again");
                        break;
                }

                if (sent == false)
                {
                    MessageBox.Show(
                    "The communicate mode not open,please open it try again", "Prompt ...",
                    MessageBoxButton.OK, MessageBoxImage.Exclamation
                    );
                    return;
                }

                // Without a matching settings element, the data has gone out but is neither logged
                // as sent nor queued. A prompt is shown, and no timeout will ever be reported for
                // it.
                if (modeXmlElementEx != null)
                {
                    if (mode == CommunicateMode.SMS)
                    {
                        // SMS data is logged as text, every other mode as hex.
                        this.LogAsciiComponentProcess(MessageType.SND, Encoding.ASCII.GetString(data));
                    }
                    else
                    {
                        this.LogHexDataProcess(data, MessageType.SND);
                    }
                    // The entry carries the element's timeout, the packet id used for reply
                    // matching, and the mode, which the send thread passes back with a timeout.
                    lock (this.mSendQueueCollection)
                        this.mSendQueueCollection.CreateGenericSiteModelData(modeXmlElementEx.Timeout, 0, packet, mode, data);
                }
                else
                {
                    MessageBox.Show(
                    "The communicate mode not open,please first open communicate mode try again", "Prompt ...",
                    MessageBoxButton.OK, MessageBoxImage.Exclamation
                    );
                }
            }
            catch (Exception e)
            {
                this.LogAsciiComponentProcess(MessageType.ERR, e.Message);
            }
        }

        /// <summary>
        /// Text variant: ASCII-encodes the line and reuses the byte overload. Null or empty text is
        /// logged as a warning, and nothing is sent.
        /// </summary>
        private void SendTo(string strLine, ushort packet, bool isTimeout)
        {
            if (string.IsNullOrEmpty(strLine))
            {
                this.LogAsciiComponentProcess(MessageType.WAR, "Send data empty,please check try again");
                return;
            }

            // Characters outside ASCII become '?' in the encoded bytes.
            byte[] data = Encoding.ASCII.GetBytes(strLine);
            this.SendTo(data, packet);
        }

        /// <summary>
        /// Only elements of the given type match. Serial links (Kzg, Modem and CSD) match by port
        /// name. The first TCP or UDP element is returned regardless of name. An unrecognised
        /// element type ends the search with null.
        /// </summary>
        private XmlElemetEx GetXmlElementEx(XmlType type, string strName)
        {
            foreach (XmlElemetEx element in this.modeXmlElementCollection)
            {
                if (element.Type != type)
                    continue;

                switch (element.Type)
                {
                    case XmlType.KzgElement:
                        // String == is ordinal and case-sensitive, so a setting for COM1 does not
                        // match a site port named com1.
                        if (strName == element.CommName)
                            return element;
                        break;

                    case XmlType.ModemElement:
                        if (strName == element.CommName)
                            return element;
                        break;

                    case XmlType.TcpElement:
                    case XmlType.UdpElement:
                        return element;

                    case XmlType.CsdElement:
                        if (strName == element.CommName)
                            return element;
                        break;

                    default:
                        return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Wires the toolbar buttons. A failure while wiring is logged, and the buttons after it
        /// stay unwired.
        /// </summary>
        private void InitializeToolBarComponent()
        {
            try
            {
                this.ToolBar.btnExit_ClickEvent += new UserLoginClickEventHandler((s, e) =>
                {
                    // Close raises the Closing confirmation; the exit is logged afterwards.
                    this.Close();
                    this.LogAsciiComponentProcess(MessageType.ERR, "Exit system");
                });

                this.ToolBar.btnUserManage_ClickEvent += new ButtonClickEventHandler((s, e) =>
                {
                    // Only users whose AuthUser begins with "Admin" may open user management.
                    // Others get a logged refusal and a prompt.
                    if (this.mCurrentUser.AuthUser.StartsWith("Admin") == true)
                    {
                        try
                        {
                            UserManageWin window = new UserManageWin();
                            window.ShowDialog();
                        }
                        catch (Exception ex)
                        {
                            this.LogAsciiComponentProcess(MessageType.ERR, ex.Message);
                        }
                    }
                    else
                    {
                        this.LogAsciiComponentProcess(MessageType.INF, "The user not limits of authority");
                        MessageBox.Show(
                        "The user not limits of authority", "Prompt ...",
                        MessageBoxButton.OK, MessageBoxImage.Exclamation
                        );
                        return;
                    }
                });

                // Same reload rule as the status-bar serial button: the XML is read again only if
                // the file exists.
                this.ToolBar.btnPortSetting_ClickEvent += new ButtonClickEventHandler((s, e) =>
                {
                    ComParametersWin window = new ComParametersWin(this.modeXmlElementCollection);
                    window.ComParametersEventCompleted += new ComParametersEventHandler((ss, ee) =>
                    {
                        ExportXml parser = new ExportXml("nms_mode_args.xml");
                        if (File.Exists(parser.FullFileName) == true)
                        {
                            this.modeXmlElementCollection.Clear();
                            parser.FromXml(this.modeXmlElementCollection);
                        }
                    });
                    window.ShowDialog();
                });

                this.ToolBar.btnSearchSite_ClickEvent += new ButtonClickEventHandler((s, e) =>
                {
                    QuerySiteDialog searchDialog = new QuerySiteDialog();
                    // A site chosen in the search dialog is selected through SiteQueryHandler.
                    searchDialog.QuerySiteEventHandler += new SiteQueryHandler(this.SiteQueryHandler);
                    searchDialog.ShowDialog();
                });

                this.ToolBar.btnAlarmHistory_ClickEvent += new ButtonClickEventHandler((s, e) =>
                {
                    AlarmHistoryDialog alarmDialog = new AlarmHistoryDialog(this.mCurrentSite);
                    alarmDialog.ShowDialog();
                });

                this.ToolBar.btnHomeServer_ClickEvent += new ButtonClickEventHandler((s, e) =>
                {
                    // The home button does nothing.
                    return;
                });

                // Toggles communications and returns the new state to the toolbar: true after
                // starting, false after stopping. Starting opens one link per settings element and
                // logs each result. The started flag and the sound thread are set up afterwards
                // whatever those results were.
                this.ToolBar.btnStartServer_ClickEvent += new RetButtonClickEventHandler((s, e) =>
                {
                    if (this.communicateBase.IsCommunicateBaseStart == false)
                    {
                        String strInfo = string.Empty;

                        foreach (XmlElemetEx element in this.modeXmlElementCollection)
                        {
                            switch (element.Type)
                            {
                                case XmlType.KzgElement:
                                    // Serial and modem links pass the element's port, baud rate
                                    // and timeout. A successful open also shows the port in the
                                    // status bar, so with several ports the last one opened is
                                    // shown.
                                    if (this.communicateBase.CreateRS232Server(element.CommName, element.Baudrate, element.Timeout) == true)
                                    {
                                        strInfo = String.Format("Open the serial {0} port of successfully", element.CommName);
                                        this.botStatusBar.SetCurrentSerialPortName(element.CommName);                                     
                                        this.LogAsciiComponentProcess(MessageType.INF, strInfo);
                                    }
                                    else
                                    {
                                        strInfo = String.Format("Open the serial {0} port fail", element.CommName);
                                        this.LogAsciiComponentProcess(MessageType.INF, strInfo);
                                    }                                    
                                    break;

                                case XmlType.TcpElement:
                                    if (this.communicateBase.CreateTCPServer(element.Port) == true)
                                    {
                                        this.LogAsciiComponentProcess(MessageType.INF, "Open the GPRS port successfully");
                                    }
                                    else
                                    {
                                        this.LogAsciiComponentProcess(MessageType.INF, "Open the GPRS port fail");
                                    }                                                                        
                                    break;

                                case XmlType.UdpElement:
                                    if (this.communicateBase.CreateUDPServer(element.Port) == true)
                                    {
                                        this.LogAsciiComponentProcess(MessageType.INF, "Open the UDP port successfully");
                                    }
                                    else
                                    {
                                        this.LogAsciiComponentProcess(MessageType.INF, "Open the UDP port fail");
                                    }                                                              
                                    break;

                                case XmlType.ModemElement:
                                    if (this.communicateBase.CreateModemServer(element.CommName, element.Baudrate, element.Timeout) == true)
                                    {
                                        strInfo = String.Format("Open the serial {0} port of SMS successfully", element.CommName);
                                        this.botStatusBar.SetCurrentSerialPortName(element.CommName);
                                        this.LogAsciiComponentProcess(MessageType.INF, strInfo);
                                    }
                                    else
                                    {
                                        strInfo = String.Format("Open the serial {0} port of SMS fail", element.CommName);
                                        this.LogAsciiComponentProcess(MessageType.INF, strInfo);
                                    }
                                    break;

                                case XmlType.CsdElement:
                                    // CSD elements are not opened here; a CSD port is opened per
                                    // call from the tree's Connect command.
                                    break;
                            }
                        }

                        this.InitializeSoundThreadComponent();
                        this.communicateBase.IsCommunicateBaseStart = true;
                        return true;
                    }
                    else
                    {
                        // Stopping closes every link, ends the sound thread and clears the port
                        // shown in the status bar.
                        this.communicateBase.Stop();
                        this.CleanupSoundThreadComponent();
                        this.botStatusBar.SetCurrentSerialPortName("");
                        this.communicateBase.IsCommunicateBaseStart = false;
                        this.LogAsciiComponentProcess(MessageType.INF, "Close the communicate interface successfully");
                        return false;
                    }
                });
            }
            catch (Exception ex)
            {
                this.LogAsciiComponentProcess(MessageType.ERR, ex.Message);
            }
        }

        /// <summary>
        /// Selects a site found by the search dialog the same way a tree selection does. It also
        /// sets the node type and the current tree node to the site so the property and debug
        /// actions target it.
        /// </summary>
        private void SiteQueryHandler(object ss, SiteEventArgs ee)
        {
            // An unknown id leaves every selection field unchanged.
            Site site = Database.GetSiteById(ee.ID);
            if (site == null)
                return;

            this.mCurrentTreeNodeType = TreeNodeType.Site;
            // If no tree row exists for the site, mCurrentTree keeps the previous node.
            Tree node = Database.GetTreeByID((int)TreeNodeType.Site, site.ID);
            if (node != null)
                this.mCurrentTree.Copy(node);

            DataGridBusiness dgBusiness = new DataGridBusiness();

            // As with a tree selection, the grid gets the site's ids, table, name and mode before
            // its contents are loaded, so grid requests address this site.
            this.mCurrentSite.Copy(site);
            this.RepeaterParaDataGridTab.SubId = this.mCurrentSite.SubId;
            this.RepeaterParaDataGridTab.SiteId = this.mCurrentSite.SiteId;
            this.RepeaterParaDataGridTab.TableName = this.mCurrentSite.TableName;
            this.RepeaterParaDataGridTab.RepeaterName = this.mCurrentSite.SiteName;
            this.RepeaterParaDataGridTab.CommunicateMode = (CommunicateMode)this.mCurrentSite.CommMode;

            CommunicateMode mode = (CommunicateMode)site.CommMode;
            this.SiteBaseInformationDisplay(site.SiteId, site.SubId, site.ModelNumber, site.IPAddress.ToString(),
                site.Port.ToString(), site.Telphone, site.ModelNumber, site.CommName, mode.ToString()
                );
            // The grid's result is not used; the selection stands either way.
            dgBusiness.InitializeDataGridComponentBySite(this.RepeaterParaDataGridTab, site);
        }

        /// <summary>
        /// Wires every tree event. The two business objects are created once here and shared by all
        /// the handlers below.
        /// </summary>
        private void InitializeTreeViewComponent()
        {
            try
            {
                DatabaseBusiness dbBusiness = new DatabaseBusiness();
                DataGridBusiness dgBusiness = new DataGridBusiness();

                this.siteTreeView.TreeViewAfterSelect += new TreeViewRequestProcessHandler(
                (s, e) =>
                {
                    // The tree row is found by the row id e.Id, while the site, BTS or area behind
                    // it is found by e.NodeId.
                    Tree node = dbBusiness.GetCurrentSelectTreeById(e.Id);
                    if (node != null)
                        this.mCurrentTree.Copy(node);

                    switch (e.NodeType)
                    {
                        case TreeNodeType.Site:
                            this.mCurrentTreeNodeType = TreeNodeType.Site;
                            Site site = dbBusiness.GetCurrentSelectSiteById(e.NodeId);
                            // When the site row is missing, the node type is already Site but
                            // mCurrentSite still holds the previous site.
                            if (site == null)
                                break;                           

                            this.mCurrentSite.Copy(site);

                            this.RepeaterParaDataGridTab.SubId = this.mCurrentSite.SubId;
                            this.RepeaterParaDataGridTab.SiteId = this.mCurrentSite.SiteId;
                            this.RepeaterParaDataGridTab.TableName = this.mCurrentSite.TableName;
                            this.RepeaterParaDataGridTab.RepeaterName = this.mCurrentSite.SiteName;
                            this.RepeaterParaDataGridTab.CommunicateMode = (CommunicateMode)this.mCurrentSite.CommMode;

                            CommunicateMode mode = (CommunicateMode)site.CommMode;
                            this.SiteBaseInformationDisplay(site.SiteId, site.SubId, site.ModelNumber, site.IPAddress.ToString(),
                                site.Port.ToString(), site.Telphone, site.ModelNumber, site.CommName, mode.ToString()
                                );
                            if (dgBusiness.InitializeDataGridComponentBySite(this.RepeaterParaDataGridTab, site) == true)
                                return;
                            break;

                        case TreeNodeType.BST:
                            this.mCurrentTreeNodeType = TreeNodeType.BST;
                            BaseStat baseStat = Database.GetBaseStatByID(e.NodeId);
                            if (baseStat != null)
                                this.mCurrentBaseStat.Copy(baseStat);
                            break;

                        case TreeNodeType.Area:
                            this.mCurrentTreeNodeType = TreeNodeType.Area;

                            // NodeId 0 is the root. Instead of a lookup, a placeholder area named
                            // "Area Name" and stamped with the current time is used.
                            if (e.NodeId == 0)
                            {
                                Area area = new Area(0, 1, "Area Name", DateTime.Now.ToString());
                                this.mCurrentArea.Copy(area);
                            }
                            else
                            {
                                Area area = dbBusiness.GetCurrentSelectAreaById(e.NodeId);
                                if (area != null)
                                    this.mCurrentArea.Copy(area);
                            }
                            break;

                        // Any other node type sets None, which the menu handlers refuse.
                        default:
                            this.mCurrentTreeNodeType = TreeNodeType.None;
                            break;
                    }
                });

                // Double-click opens the same property editors as the Properties menu. Only here
                // does a saved area edit also refresh the tree.
                this.siteTreeView.TreeViewNodeDoubleClick += new TreeViewRequestProcessHandler(
                (s, e) =>
                {
                    switch (e.NodeType)
                    {
                        case TreeNodeType.Site:
                            Site site = Database.GetSiteById(e.NodeId);
                            if (site == null)
                            {
                                MessageBox.Show("The site no propertys", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                return;
                            }
                            PropertiesSiteDailog siteDialog = new PropertiesSiteDailog(site);
                            siteDialog.PropertiesSiteDialogEventCompleted += new PropertiesSiteDialogEventHandler((ss, ee) =>
                            {
                                this.mCurrentSite.Copy(ee.Site);  
                                this.RepeaterParaDataGridTab.TableName = ee.Site.TableName;
                                this.RepeaterParaDataGridTab.CommunicateMode = (CommunicateMode)ee.Site.CommMode;

                                CommunicateMode mode = (CommunicateMode)ee.Site.CommMode;
                                this.SiteBaseInformationDisplay(ee.Site.SiteId, ee.Site.SubId, ee.Site.ModelNumber, ee.Site.IPAddress.ToString(),
                                    ee.Site.Port.ToString(), ee.Site.Telphone, ee.Site.ModelNumber, ee.Site.CommName, mode.ToString()
                                );

                                this.siteTreeView.TreeViewRefreshComponent();
                                MessageBox.Show("Save successfully", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            });
                           
                            siteDialog.ShowDialog();
                            break;

                        case TreeNodeType.BST:
                            BaseStat baseStat = Database.GetBaseStatByID(e.NodeId);
                            if (baseStat == null)
                            {
                                MessageBox.Show("Please select BTS information try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Hand);
                                return;
                            }
                            DataGridBts dgBts = new DataGridBts(baseStat);
                            EditBTSDialog btsDialog = new EditBTSDialog(dgBts);
                            btsDialog.EditBtsEventCompleted += new NewBtsEventHandler((ss, ee) =>
                            {
                                BaseStat bts = ee.DataGridBts.DataGridBtsToBaseStat();
                                if (bts == null)
                                {
                                    MessageBox.Show("Update BTS information fail,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Hand);
                                    return;
                                }
                                Tree tree = Database.GetTreeByID((int)TreeNodeType.BST, bts.ID);
                                if (tree == null)
                                {
                                    MessageBox.Show("Update BTS information fail,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Hand);
                                    return;
                                }
                                tree.DispName = bts.BaseStatName;

                                if (Database.UpdateBaseStat(bts) && Database.UpdateTreeElement(tree))
                                {
                                    MessageBox.Show("Update BTS information successfully", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                }
                                else
                                {
                                    MessageBox.Show("Update BTS information fail,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Hand);
                                }
                            });
                            btsDialog.ShowDialog();
                            break;

                        case TreeNodeType.Area:
                            DataGridArea dgArea = new DataGridArea(this.mCurrentArea);
                            EditAreaDialog areaDialog = new EditAreaDialog(dgArea);
                            areaDialog.EditAreaEventCompleted += new EditAreaEventHandler((ss, ee) =>
                            {
                                Area area = dgArea.DataGridAreaToArea();
                                area.AreaID = ee.AreaCode;
                                area.AreaName = ee.AreaName;
                                Tree tree = Database.GetTreeByID((int)TreeNodeType.Area, area.ID);
                                tree.DispName = ee.AreaName;
                                if (Database.UpdateArea(area) && Database.UpdateTreeElement(tree))
                                {
                                    this.siteTreeView.TreeViewRefreshComponent();
                                    MessageBox.Show("Update area information successfully", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                }
                                else
                                {
                                    MessageBox.Show("Update area information fail,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Hand);
                                }
                            });

                            areaDialog.ShowDialog();
                            break;
                    }
                });

                this.siteTreeView.TreeViewCopy_ClickHandler += new TreeViewRequestProcessHandler(
                (s, e) =>
                {
                    switch (e.NodeType)
                    {
                        case TreeNodeType.Site:
                            Site site = Database.GetSiteById(e.NodeId);
                            if (site == null)
                                return;

                            // Copy results are reported; the area branch offers no copy.
                            if (dbBusiness.CopySiteToDatabase(site))
                            {
                                MessageBox.Show("Copy the site successfully", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            }
                            else
                            {
                                MessageBox.Show("Copy the site fail", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            }
                            break;

                        case TreeNodeType.BST:
                            BaseStat bts = Database.GetBaseStatByID(e.NodeId);
                            if (bts == null)
                                return;

                            if (dbBusiness.CopyBtsToDatabase(bts))
                            {
                                MessageBox.Show("Copy the bts successfully", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            }
                            else
                            {
                                MessageBox.Show("Copy the bts fail", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            }
                            break;

                        case TreeNodeType.Area:
                            MessageBox.Show("The area not support copy operation,please create it", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            break;
                    }
                });

                this.siteTreeView.TreeViewDelete_ClickHandler += new TreeViewRequestProcessHandler(
                (s, e) =>
                {
                    switch (e.NodeType)
                    {
                        case TreeNodeType.Site:
                            Site site = Database.GetSiteById(e.NodeId);
                            if (site == null)
                            {
                                MessageBox.Show("Please select valid site try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                return;
                            }

                            // A false result is reported as the node still having children.
                            if (dbBusiness.DeleteSiteFromDatabase(site))
                            {                                
                                MessageBox.Show("Delete the site successfully", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            }
                            else
                            {
                                MessageBox.Show("Please delete children node try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            }
                            break;

                        case TreeNodeType.BST:
                            BaseStat bts = Database.GetBaseStatByID(e.NodeId);
                            if (bts == null)
                            {
                                MessageBox.Show("Please select valid bts try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                return;
                            }

                            if (dbBusiness.DeleteBtsFromDatabase(bts))
                            {                              
                                MessageBox.Show("Delete the bts successfully", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            }
                            else
                            {
                                MessageBox.Show("Please delete children node try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            }
                            break;

                        case TreeNodeType.Area:
                            Area area = Database.GetAreaByID(e.NodeId);

                            if (area == null)
                            {
                                MessageBox.Show("Please select valid site try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                return;
                            }

                            if (dbBusiness.DeleteAreaFromDatabase(area))
                            {                               
                                MessageBox.Show("Delete the site successfully", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            }
                            else
                            {
                                MessageBox.Show("Please delete children node try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            }
                            break;
                    }
                });

                // A new area can only be created under an area node. Its name and its code must
                // each be unused, and mCurrentArea is passed along when the area is created.
                this.siteTreeView.TreeViewNewArea_ClickHandler += new TreeViewRequestProcessHandler(
                (s, e) =>
                {
                    switch (e.NodeType)
                    {
                        case TreeNodeType.Site:
                            MessageBox.Show("The site no support create area,please select area node in tree view", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            break;
                        case TreeNodeType.BST:
                            MessageBox.Show("The site no support create area,please select area node in tree view", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            break;
                        case TreeNodeType.Area:
                            CreateAreaDialog areaDialog = new CreateAreaDialog(this.mCurrentArea);
                            areaDialog.CreateAreaDialogEventCompleted += (ss, ee) =>
                            {
                                if (dbBusiness.IsAreaInDatabase(ee.Area))
                                {
                                    MessageBox.Show("The area exsits,please reinput area name", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                    return;
                                }

                                // Name is checked before code, so a clash on both reports the
                                // name.
                                if (dbBusiness.IsAreaInDatabaseByCode(ee.Area))
                                {
                                    MessageBox.Show("The area exsits,please reinput area code", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                    return;
                                }

                                if (dbBusiness.CreateAreaToDatabase(ee.Area, this.mCurrentArea))
                                {
                                    MessageBox.Show("Create area successfully", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                    this.siteTreeView.TreeViewRefreshComponent();
                                    return;
                                }
                                else
                                {
                                    MessageBox.Show("Create area fail,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                }
                            };
                            areaDialog.ShowDialog();
                            break;

                        default:
                            MessageBox.Show("please select tree node try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            break;
                    }
                });

                this.siteTreeView.TreeViewNewBTS_ClickHandler += new TreeViewRequestProcessHandler(
                (s, e) =>
                {
                    switch (e.NodeType)
                    {
                        case TreeNodeType.Site:
                        case TreeNodeType.BST:
                            MessageBox.Show("The device no support create site,please select area try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            break;

                        case TreeNodeType.Area:
                            CreateBTSDialog btsDialog = new CreateBTSDialog(this.mCurrentArea);
                            btsDialog.CreateBtsEventCompleted += new NewBtsEventHandler((ss, ee) =>
                            {
                                BaseStat baseStat = ee.DataGridBts.DataGridBtsToBaseStat();
                                // The new BTS's parent is the selected tree row. A name already in
                                // use is refused before anything is written.
                                baseStat.PID = this.mCurrentTree.ID;

                                if (dbBusiness.IsBtsInDatabaseByName(baseStat))
                                {
                                    MessageBox.Show("The bts exsits,please reinput area code", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                    return;
                                }
                                if (dbBusiness.CreateBtsToDatabase(baseStat, this.mCurrentArea))
                                {
                                    this.siteTreeView.TreeViewRefreshComponent();
                                    MessageBox.Show("Create bts successfully", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                }
                                else
                                {
                                    MessageBox.Show("Create bts fail,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                }
                            });
                            btsDialog.ShowDialog();
                            break;
                    }
                });

                // A new site can be created under an area other than the root, under a BTS, or
                // under a site whose SubId is 0. The dialog gets the parent's area and the
                // selected tree row.
                this.siteTreeView.TreeViewNewSite_ClickHandler += new TreeViewRequestProcessHandler(
                (s, e) =>
                {
                    CreateSiteDialog siteDialog = null;

                    switch (e.NodeType)
                    {
                        case TreeNodeType.Site:
                            Site site = Database.GetSiteById(e.NodeId);
                            if (site == null)
                            {
                                this.LogAsciiComponentProcess(MessageType.WAR, "Get site information error,please check select site id");
                                return;
                            }
                            // SubId is a byte, so refusing 0xFF and 1 to 254 leaves only 0. A site
                            // with SubId 0 can hold new sites; one with SubId 5 cannot.
                            if (site.SubId == 0xFF || (site.SubId >= 1 && site.SubId <= 254))
                            {
                                MessageBox.Show("The device no support create site,please select area try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                return;
                            }

                            // mCurrentArea follows only area selections, so the new site takes the
                            // area of the site it is created under.
                            siteDialog = new CreateSiteDialog(Database.GetAreaByID(site.AreaID) ?? this.mCurrentArea, this.mCurrentTree);
                            siteDialog.CreateSiteHandler += new EventHandler((ss, ee) =>
                            {
                                this.siteTreeView.TreeViewRefreshComponent();
                            });
                            siteDialog.ShowDialog();
                            break;

                        case TreeNodeType.BST:
                            BaseStat baseStat = Database.GetBaseStatByID(e.NodeId);
                            if (baseStat == null)
                            {
                                this.LogAsciiComponentProcess(MessageType.WAR, "Get bts information error,please check select site id");
                                return;
                            }

                            // Same rule for a BTS parent: its own area, or mCurrentArea when that
                            // area is not found.
                            siteDialog = new CreateSiteDialog(Database.GetAreaByID(baseStat.AreaID) ?? this.mCurrentArea, this.mCurrentTree);
                            siteDialog.CreateSiteHandler += new EventHandler((ss, ee) =>
                            {
                                this.siteTreeView.TreeViewRefreshComponent();
                            });
                            siteDialog.ShowDialog();
                            break;

                        case TreeNodeType.Area:
                            if (e.NodeId == 0)
                            {
                                MessageBox.Show("The root node can`t create site,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                return;
                            }

                            // Under an area node the area just stored by the selection is used
                            // directly.
                            siteDialog = new CreateSiteDialog(this.mCurrentArea, this.mCurrentTree);
                            siteDialog.CreateSiteHandler += new EventHandler((ss, ee) =>
                            {
                                this.siteTreeView.TreeViewRefreshComponent();
                            });
                            siteDialog.ShowDialog();
                            break;
                    }
                });

                // Dials the selected site over CSD at 9600 baud. On success the retry count is
                // reset and the dial dialog is shown. The call state then follows the CSD steps
                // handled in OnSerialCsdOpsReceiveHandler.
                this.siteTreeView.TreeViewConnect_ClickHandler += new TreeViewRequestProcessHandler(
                (s, e) =>
                {
                    try
                    {
                        String strInfo = string.Empty;

                        switch (e.NodeType)
                        {
                            case TreeNodeType.Site:
                                // Dialling is allowed only for sites whose CommMode is CSD. The
                                // same test guards Disconnect.
                                if (this.mCurrentSite.CommMode != (byte)CommunicateMode.CSD)
                                {
                                    MessageBox.Show(
                                    "The site communicate mode no support connect,please select site node in tree view", "Prompt ...",
                                    MessageBoxButton.OK, MessageBoxImage.Exclamation
                                    );
                                    return;
                                }

                                // mCurrentSite is used, not e.NodeId, so this targets whatever
                                // site was last selected.
                                if (this.communicateBase.CreateCSDServer(this.mCurrentSite.CommName, 9600, this.mCurrentSite.SiteId, this.mCurrentSite.SubId, this.mCurrentSite.Telphone) == true)
                                {                                 
                                    this.mCurrentInitializeTimes = 0;
                                    this.mCsdDailDialog.SetParametersAll(this.mCurrentSite.Telphone, string.Format("The modem initialize {0} times", this.mCurrentInitializeTimes), "Initialize Modem");
                                    // If the dialog is already visible, it is only refreshed and
                                    // no open is logged.
                                    if (this.mCsdDailDialog.Visibility == Visibility.Collapsed)
                                    {
                                        strInfo = String.Format("Open the serial {0} port of csd successfully", this.mCurrentSite.CommName);
                                        this.LogAsciiComponentProcess(MessageType.INF, strInfo);
                                        this.mCsdDailDialog.Visibility = Visibility.Visible;
                                    }

                                   
                                }
                                else
                                {
                                    // On failure the connect menu is enabled again.
                                    this.TreeViewContentMenuConnect(true);
                                    strInfo = String.Format("Open the serial {0} port of csd fail", this.mCurrentSite.CommName);
                                    this.LogAsciiComponentProcess(MessageType.INF, strInfo);
                                }
                                break;

                            case TreeNodeType.BST:
                                MessageBox.Show("The bts no support connect,please select site node in tree view", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                break;

                            case TreeNodeType.Area:
                                MessageBox.Show("The area no support connect,please select site node in tree view", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        this.LogAsciiComponentProcess(MessageType.ERR, ex.Message);
                    }
                });

                this.siteTreeView.TreeViewDisconnect_ClickHandler += new TreeViewRequestProcessHandler(
                (s, e) =>
                {
                    try
                    {
                        String strInfo = string.Empty;

                        switch (e.NodeType)
                        {
                            case TreeNodeType.Site:
                                // Same CSD-only test as Connect.
                                if (this.mCurrentSite.CommMode != (byte)CommunicateMode.CSD)
                                {
                                    MessageBox.Show(
                                    "The site communicate mode no support connect,please select site node in tree view", "Prompt ...",
                                    MessageBoxButton.OK, MessageBoxImage.Exclamation
                                    );
                                    return;
                                }
                                // Disconnect only raises the request. The send thread closes the
                                // port within about 100 ms and logs the outcome.
                                this.mCsdHangupRequested = true;
                                break;

                            case TreeNodeType.BST:
                                MessageBox.Show("The bts no support connect,please select site node in tree view", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                break;

                            case TreeNodeType.Area:
                                MessageBox.Show("The area no support connect,please select site node in tree view", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                });

                // Same editors as double-click and the site-info panel, except that a saved area
                // does not refresh the tree.
                this.siteTreeView.TreeViewProperties_ClickHandler += new TreeViewRequestProcessHandler(
                (s, e) =>
                {
                    switch (e.NodeType)
                    {
                        case TreeNodeType.Site:
                            Site site = Database.GetSiteById(e.NodeId);
                            if (site == null)
                            {
                                MessageBox.Show("The site no propertys", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                return;
                            }
                            PropertiesSiteDailog siteDialog = new PropertiesSiteDailog(site);
                            siteDialog.PropertiesSiteDialogEventCompleted += new PropertiesSiteDialogEventHandler((ss, ee) =>
                            {
                                this.mCurrentSite.Copy(ee.Site);
                                this.RepeaterParaDataGridTab.TableName = ee.Site.TableName;
                                this.RepeaterParaDataGridTab.CommunicateMode = (CommunicateMode)ee.Site.CommMode;

                                CommunicateMode mode = (CommunicateMode)ee.Site.CommMode;
                                this.SiteBaseInformationDisplay(ee.Site.SiteId, ee.Site.SubId, ee.Site.ModelNumber, ee.Site.IPAddress.ToString(),
                                    ee.Site.Port.ToString(), ee.Site.Telphone, ee.Site.ModelNumber, ee.Site.CommName, mode.ToString()
                                );
                                this.siteTreeView.TreeViewRefreshComponent();
                                MessageBox.Show("Save successfully", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            });
                            siteDialog.ShowDialog();
                            break;

                        case TreeNodeType.BST:
                            BaseStat baseStat = Database.GetBaseStatByID(e.NodeId);
                            if (baseStat == null)
                            {
                                MessageBox.Show("Please select BTS information try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Hand);
                                return;
                            }
                            DataGridBts dgBts = new DataGridBts(baseStat);
                            EditBTSDialog btsDialog = new EditBTSDialog(dgBts);
                            btsDialog.EditBtsEventCompleted += new NewBtsEventHandler((ss, ee) =>
                            {
                                BaseStat bts = ee.DataGridBts.DataGridBtsToBaseStat();
                                if (bts == null)
                                {
                                    MessageBox.Show("Update BTS information fail,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Hand);
                                    return;
                                }
                                Tree tree = Database.GetTreeByID((int)TreeNodeType.BST, bts.ID);
                                if (tree == null)
                                {
                                    MessageBox.Show("Update BTS information fail,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Hand);
                                    return;
                                }
                                tree.DispName = bts.BaseStatName;

                                if (Database.UpdateBaseStat(bts) && Database.UpdateTreeElement(tree))
                                {
                                    MessageBox.Show("Update BTS information successfully", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                }
                                else
                                {
                                    MessageBox.Show("Update BTS information fail,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Hand);
                                }
                            });
                            btsDialog.ShowDialog();
                            break;

                        case TreeNodeType.Area:
                            DataGridArea dgArea = new DataGridArea(this.mCurrentArea);
                            EditAreaDialog areaDialog = new EditAreaDialog(dgArea);
                            areaDialog.EditAreaEventCompleted += new EditAreaEventHandler((ss, ee) =>
                            {
                                Area area = dgArea.DataGridAreaToArea();
                                area.AreaID = ee.AreaCode;
                                area.AreaName = ee.AreaName;
                                Tree tree = Database.GetTreeByID((int)TreeNodeType.Area, area.ID);
                                tree.DispName = ee.AreaName;
                                if (Database.UpdateArea(area) && Database.UpdateTreeElement(tree))
                                {
                                    MessageBox.Show("Update area information successfully", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                }
                                else
                                {
                                    MessageBox.Show("Update area information fail,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Hand);
                                }
                            });

                            areaDialog.ShowDialog();
                            break;
                    }
                });

                // Starts a moid-list download for the selected site. The grid's existing list is
                // cleared, then a first request with total 1 and index 1 is sent as an OPTIONS
                // operation. The replies drive the remaining pages in the receive handler.
                this.siteTreeView.TreeViewGetMoids_ClickHandler += new TreeViewRequestProcessHandler(
                (s, e) =>
                {
                    switch (e.NodeType)
                    {
                        case TreeNodeType.Site:
                            byte bType = 0x00;

                            // Link mode to socket type: CSD, KZG and unknown modes use Socket9600;
                            // GPRS, TCP and WebService use Tcp; SMS uses Sms; UDP uses Udp. The
                            // grid and debug requests use the same mapping.
                            switch ((CommunicateMode)this.mCurrentSite.CommMode)
                            {
                                case CommunicateMode.CSD: bType = (byte)CmccSocketType.Socket9600; break;
                                case CommunicateMode.GPRS: bType = (byte)CmccSocketType.Tcp; break;
                                case CommunicateMode.KZG: bType = (byte)CmccSocketType.Socket9600; break;
                                case CommunicateMode.SMS: bType = (byte)CmccSocketType.Sms; break;
                                case CommunicateMode.TCP: bType = (byte)CmccSocketType.Tcp; break;
                                case CommunicateMode.UDP: bType = (byte)CmccSocketType.Udp; break;
                                case CommunicateMode.WebService: bType = (byte)CmccSocketType.Tcp; break;
                                default: bType = (byte)CmccSocketType.Socket9600; break;
                            }

                            APLayer ap;
                            NPLayer np;
                            MapLayer map;

                            dgBusiness.CleanMoidListForCmccResponse(this.RepeaterParaDataGridTab, this.mCurrentSite);
                            dgBusiness.CmccClassInformationInit(this.mCurrentSite.SiteId, this.mCurrentSite.SubId, (byte)NMS_OPS_TYPE.OPTIONS, bType, out ap, out np, out map);
                            byte[] data = dgBusiness.GetMoidListPacket(this.mCmccPacketIdx, 1,
                                1, ap, np, map);
                            // When no packet is built, nothing is sent and the packet index stays
                            // the same.
                            if (data == null)
                            {
                                break;
                            }
                            this.SendTo(data, this.mCmccPacketIdx);
                            // The index advances after SendTo whether or not the send succeeded.
                            ++this.mCmccPacketIdx;
                            break;

                        case TreeNodeType.Area:
                            MessageBox.Show("The area no support connect,please select site node in tree view", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            break;
                    }
                });
            }
            catch (Exception ex)
            {
                this.LogAsciiComponentProcess(MessageType.ERR, ex.Message);
            }
        }

        /// <summary>
        /// Central logger. Newlines become spaces so each entry stays on one line, then the entry
        /// goes to the database with user, time, text and area, and to the log grid. Any failure,
        /// including null content, goes only to the console, so logging never throws into its
        /// caller.
        /// </summary>
        private void LogAsciiComponentProcess(MessageType type, string content)
        {
            try
            {
                content = content.Replace('\n', ' ');
                content = content.Replace('\r', ' ');
                OpsLog log = new OpsLog(type.ToString(), this.mCurrentUser.UserName, DateTime.Now.ToString(), content, this.mCurrentArea.AreaName);
                Database.InsertOpsLog(log);
                this.logDataGridView.AddOperationLogIntoList(type, content, DateTime.Now.ToString());
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        #endregion

        #region private

        /// <summary>
        /// Turns a grid request into a packet for the selected site. Empty selections and None or
        /// Get commands are refused. Each selected element becomes one object whose buffer has the
        /// element's length. Only Set copies the element's bytes; Alter sends zero-filled buffers,
        /// so an Alter of a two-byte element carries 0x00 0x00.
        /// </summary>
        private void InitializeDataGridComponent()
        {
            try
            {
                this.RepeaterParaDataGridTab.DataGridRequestProcessCompleted += new DataGridRequestProcessHandler((s, e) =>
                {
                    try
                    {
                        byte bOps = 0x00;

                        if (e.DataGridElements == null)
                        {
                            MessageBox.Show("Please select item or your select item is readonly", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Hand);
                            return;
                        }
                        if (e.DataGridElements.Count == 0)
                        {
                            MessageBox.Show("Please select item or your select item is readonly", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Hand);
                            return;
                        }
                        if (e.Command == DataGridCommand.None || e.Command == DataGridCommand.Get)
                        {
                            MessageBox.Show("Please select valid operation try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Hand);
                            return;
                        }

                        List<MonitorObject> moidObjects = new List<MonitorObject>();
                        MonitorObject moIdObject = null;
                        for (int i = 0; i < e.DataGridElements.Count; i++)
                        {
                            moIdObject = new MonitorObject();
                            moIdObject.Moid = e.DataGridElements[i].Moid;
                            moIdObject.Data = new byte[e.DataGridElements[i].Length];
                            if (e.Command == DataGridCommand.Set)
                            {
                                for (int j = 0; j < e.DataGridElements[i].Length; j++)
                                {
                                    moIdObject.Data[j] = e.DataGridElements[i].Data[j];
                                }
                            }
                            moidObjects.Add(moIdObject);
                        }
                        // Only Set and Alter produce an operation code; any other value logs an
                        // error and stops.
                        switch (e.Command)
                        {
                            case DataGridCommand.Set: bOps = (byte)NMS_OPS_TYPE.SET; break;
                            case DataGridCommand.Alter: bOps = (byte)NMS_OPS_TYPE.ALTER; break;
                            case DataGridCommand.None:
                            case DataGridCommand.Get:
                                this.LogAsciiComponentProcess(MessageType.ERR, "Command code error,please try again");
                                break;
                            default:
                                this.LogAsciiComponentProcess(MessageType.ERR, "Command code error,please try again");
                                return;
                        }

                        byte bType = 0x01;

                        switch ((CommunicateMode)this.mCurrentSite.CommMode)
                        {
                            case CommunicateMode.CSD: bType = (byte)CmccSocketType.Socket9600; break;
                            case CommunicateMode.GPRS: bType = (byte)CmccSocketType.Tcp; break;
                            case CommunicateMode.KZG: bType = (byte)CmccSocketType.Socket9600; break;
                            case CommunicateMode.SMS: bType = (byte)CmccSocketType.Sms; break;
                            case CommunicateMode.TCP: bType = (byte)CmccSocketType.Tcp; break;
                            case CommunicateMode.UDP: bType = (byte)CmccSocketType.Udp; break;
                            case CommunicateMode.WebService: bType = (byte)CmccSocketType.Tcp; break;
                            default: bType = (byte)CmccSocketType.Socket9600; break;
                        }

                        APLayer ap;
                        NPLayer np;
                        MapLayer map;

                        DataGridBusiness dgBusiness = new DataGridBusiness();

                        // The packet layers are built for the selected site and operation, then
                        // their object list is replaced by the selected objects.
                        dgBusiness.CmccClassInformationInit(this.mCurrentSite.SiteId, this.mCurrentSite.SubId, bOps, bType, out ap, out np, out map);
                        map.objects = moidObjects.ToArray();

                        // Takes the current index and then advances it: with the field at 7, this
                        // packet carries 7 and the next carries 8.
                        np.packetId = this.mCmccPacketIdx++;
                        byte[] data = CmccModule.Packet(ap, np, map);
                        if (data == null)
                        {
                            MessageBox.Show("Encode cmcc packet error,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Hand);
                            return;
                        }

                        // SendTo queues the packet under this same id so the reply can clear it.
                        this.SendTo(data, np.packetId);

                    }
                    catch (Exception ex)
                    {
                        this.LogAsciiComponentProcess(MessageType.ERR, ex.Message);
                    }

                });
            }
            catch (Exception ex)
            {
                this.LogAsciiComponentProcess(MessageType.ERR, ex.Message);
            }
        }

        #endregion

        #region protected

        /// <summary>
        /// Asks first; a No cancels the close. A Yes stops the send and sound threads, closes any
        /// open links and shuts the application down.
        /// </summary>
        private void MainWindow_Closing(Object sender, CancelEventArgs e)
        {
            if (MessageBox.Show("Are you sure to exit application?", "Exit Application", 
                MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                if (this.mSendThreadComponentRunning == true)
                {
                    this.mSendThreadComponentRunning = false;
                    this.mSendThread.Abort();
                }
                if (this.mSoundThreadComponentRunning == true)
                {
                    this.mSoundThreadComponentRunning = false;
                    this.mSoundThread.Abort();
                }
                if (this.communicateBase.IsCommunicateBaseStart == true)
                {
                    this.communicateBase.Stop();
                    this.communicateBase.IsCommunicateBaseStart = false;
                }
                Application.Current.Shutdown();
            }
            else
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// The debug tool opens only for a site node. Its requests are packed and sent the same way
        /// as grid requests, with the packet id taken from mCmccPacketIdx.
        /// </summary>
        private void TopMenuDebugToolsOption_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                switch (this.mCurrentTreeNodeType)
                {
                    case TreeNodeType.Area:
                    case TreeNodeType.BST:
                        MessageBox.Show("Please select repeater try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        break;

                    case TreeNodeType.Site:
                        DebugToolsDialog debugTool = new DebugToolsDialog();
                        debugTool.DataGridRequestProcessCompleted += new DataGridRequestProcessHandler((s, r) =>
                            {
                                byte bOps = 0x00;

                                if (r.DataGridElements == null)
                                {
                                    MessageBox.Show("Please select item try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Hand);
                                    return;
                                }

                                if (r.DataGridElements.Count == 0)
                                {
                                    MessageBox.Show("Please select item try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Hand);
                                    return;
                                }

                                List<MonitorObject> moidObjects = new List<MonitorObject>();
                                MonitorObject moIdObject = null;
                                for (int i = 0; i < r.DataGridElements.Count; i++)
                                {
                                    moIdObject = new MonitorObject();
                                    moIdObject.Moid = r.DataGridElements[i].Moid;
                                    moIdObject.Data = new byte[r.DataGridElements[i].Length];
                                    if (r.Command == DataGridCommand.Set)
                                    {
                                        for (int j = 0; j < r.DataGridElements[i].Length; j++)
                                        {
                                            moIdObject.Data[j] = r.DataGridElements[i].Data[j];
                                        }
                                    }
                                    moidObjects.Add(moIdObject);
                                }

                                switch (r.Command)
                                {
                                    case DataGridCommand.Set: bOps = (byte)NMS_OPS_TYPE.SET; break;
                                    case DataGridCommand.Alter: bOps = (byte)NMS_OPS_TYPE.ALTER; break;
                                    case DataGridCommand.None:
                                    case DataGridCommand.Get:
                                        this.LogAsciiComponentProcess(MessageType.ERR, "Command code error,please try again");
                                        break;
                                    default:
                                        this.LogAsciiComponentProcess(MessageType.ERR, "Command code error,please try again");
                                        return;
                                }

                                byte bType = 0x01;

                                switch ((CommunicateMode)this.mCurrentSite.CommMode)
                                {
                                    case CommunicateMode.CSD: bType = (byte)CmccSocketType.Socket9600; break;
                                    case CommunicateMode.GPRS: bType = (byte)CmccSocketType.Tcp; break;
                                    case CommunicateMode.KZG: bType = (byte)CmccSocketType.Socket9600; break;
                                    case CommunicateMode.SMS: bType = (byte)CmccSocketType.Sms; break;
                                    case CommunicateMode.TCP: bType = (byte)CmccSocketType.Tcp; break;
                                    case CommunicateMode.UDP: bType = (byte)CmccSocketType.Udp; break;
                                    case CommunicateMode.WebService: bType = (byte)CmccSocketType.Tcp; break;
                                    default: bType = (byte)CmccSocketType.Socket9600; break;
                                }

                                APLayer ap;
                                NPLayer np;
                                MapLayer map;

                                DataGridBusiness dgBusiness = new DataGridBusiness();

                                dgBusiness.CmccClassInformationInit(this.mCurrentSite.SiteId, this.mCurrentSite.SubId, bOps, bType, out ap, out np, out map);
                                map.objects = moidObjects.ToArray();

                                np.packetId = this.mCmccPacketIdx++;
                                byte[] data = CmccModule.Packet(ap, np, map);
                                if (data == null)
                                {
                                    MessageBox.Show("Encode cmcc packet error,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Hand);
                                    return;
                                }

                                this.SendTo(data, np.packetId);
                            });
                        debugTool.ShowDialog();
                        break;

                    default:
                        MessageBox.Show("Please select repeater try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        break;
                }
            }
            catch (Exception ex)
            {
                this.LogAsciiComponentProcess(MessageType.ERR, ex.Message);
            }
        }

        private void TopMenuFactoryInfo_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                FactoryInformationDialog factory = new FactoryInformationDialog();
                factory.ShowDialog();
            }
            catch (Exception ex)
            {
                this.LogAsciiComponentProcess(MessageType.ERR, ex.Message);
            }
        }

        /// <summary>
        /// Same area creation as the tree's New Area menu, keyed on the stored node type instead of
        /// the clicked node.
        /// </summary>
        private void TopMenuArea_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                DatabaseBusiness dbBusiness = new DatabaseBusiness();
                switch (this.mCurrentTreeNodeType)
                {
                    case TreeNodeType.Site:
                    case TreeNodeType.BST:
                        MessageBox.Show("The device no support create area, please select area try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        break;

                    case TreeNodeType.Area:
                        CreateAreaDialog window = new CreateAreaDialog(this.mCurrentArea);
                        window.CreateAreaDialogEventCompleted += new CreateAreaDialogEventHandler((ss, ee) =>
                        {
                            if (dbBusiness.IsAreaInDatabase(ee.Area))
                            {
                                MessageBox.Show("The area exsits,please reinput area name", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                return;
                            }

                            if (dbBusiness.IsAreaInDatabaseByCode(ee.Area))
                            {
                                MessageBox.Show("The area exsits,please reinput area code", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                return;
                            }

                            if (dbBusiness.CreateAreaToDatabase(ee.Area, this.mCurrentArea))
                            {
                                MessageBox.Show("Create area successfully", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                this.siteTreeView.TreeViewRefreshComponent();
                            }
                            else
                            {
                                MessageBox.Show("Create area fail,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            }
                        });
                        window.ShowDialog();
                        break;
                    default:
                        MessageBox.Show("Please select area try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        break;
                }
            }
            catch (Exception ex)
            {
                this.LogAsciiComponentProcess(MessageType.ERR, ex.Message);
            }
        }

        /// <summary>
        /// Same BTS creation as the tree's New BTS menu, keyed on the stored node type.
        /// </summary>
        private void TopMenuBSParameters_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                DatabaseBusiness dbBusiness = new DatabaseBusiness();
                switch (this.mCurrentTreeNodeType)
                {
                    case TreeNodeType.Site:
                    case TreeNodeType.BST:
                        MessageBox.Show("The device no support create bts,please select area try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        break;

                    case TreeNodeType.Area:
                        CreateBTSDialog window = new CreateBTSDialog(this.mCurrentArea);
                        window.CreateBtsEventCompleted += new NewBtsEventHandler((ss, ee) =>
                        {
                            BaseStat baseStat = ee.DataGridBts.DataGridBtsToBaseStat();
                            baseStat.PID = this.mCurrentTree.ID;

                            if (dbBusiness.IsBtsInDatabaseByName(baseStat))
                            {
                                MessageBox.Show("The bts exsits,please reinput area code", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                return;
                            }
                            if (dbBusiness.CreateBtsToDatabase(baseStat, this.mCurrentArea))
                            {
                                this.siteTreeView.TreeViewRefreshComponent();
                                MessageBox.Show("Create bts successfully", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            }
                            else
                            {
                                MessageBox.Show("Create bts fail,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            }
                        });

                        window.ShowDialog();
                        break;
                    default:
                        MessageBox.Show("Please select area try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        break;
                }
            }
            catch (Exception ex)
            {
                this.LogAsciiComponentProcess(MessageType.ERR, ex.Message);
            }
        }

        /// <summary>
        /// Same Admin check as the toolbar's user-management button.
        /// </summary>
        private void TopMenuMaintenancePerson_ClickHandler(object sender, RoutedEventArgs e)
        {
            if (this.mCurrentUser.AuthUser.StartsWith("Admin") == true)
            {
                try
                {
                    UserManageWin userManager = new UserManageWin();
                    userManager.ShowDialog();
                }
                catch (Exception ex)
                {
                    this.LogAsciiComponentProcess(MessageType.ERR, ex.Message);
                }
            }
            else
            {
                this.LogAsciiComponentProcess(MessageType.INF, "The user not limits of authority");
                MessageBox.Show("The user not limits of authority", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

        }

        private void TopMenuExit_ClickHandler(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void TopMenuProtocolParameters_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                ProtocolParametersDialog protocol = new ProtocolParametersDialog();
                protocol.CurrentUser = this.mCurrentUser;
                protocol.ShowDialog();
            }
            catch (Exception ex)
            {
                this.LogAsciiComponentProcess(MessageType.ERR, ex.Message);
            }
        }

        /// <summary>
        /// Reads alarm sound settings, falling back to Major.wav, Minor.wav, Warning.wav and sound
        /// on when keys are missing. Sound is on only for the exact text "True"; "true" or any
        /// other value turns it off. A read failure is logged and the defaults already in memory
        /// stay.
        /// </summary>
        private void ReadInitializeSystemParametersFromINI()
        {
            try
            {
                ExportIni parser = new ExportIni("nms_alarm_args.ini");
                string sMajorText = parser.ReadValue("AlarmSound", "MajorAlarm", "Major.wav");
                string sMinorText = parser.ReadValue("AlarmSound", "MinorAlarm", "Minor.wav");
                string sWarningText = parser.ReadValue("AlarmSound", "WarningAlarm", "Warning.wav");
                bool isOpenSound = (parser.ReadValue("AlarmSelect", "IsOpenSound", "True") == "True");

                SystemParametersArgs element = new SystemParametersArgs(isOpenSound, sMajorText, sMinorText, sWarningText);
                this.mCurrentSystemParameters.Copy(element);
            }
            catch (Exception ex)
            {
                this.LogAsciiComponentProcess(MessageType.ERR, ex.Message);
            }
        }

        /// <summary>
        /// Writes the settings back under the same sections and keys the reader uses. For
        /// IsOpenSound, the reader treats every value except "True" as off.
        /// </summary>
        private void UpdateInitializeSystemParametersToINI(SystemParametersArgs element)
        {
            try
            {
                ExportIni parser = new ExportIni("nms_alarm_args.ini");
                parser.WriteValue("AlarmSound", "MajorAlarm", element.MajorText);
                parser.WriteValue("AlarmSound", "MinorAlarm", element.MinorText);
                parser.WriteValue("AlarmSound", "WarningAlarm", element.WarningText);
                parser.WriteValue("AlarmSelect", "IsOpenSound", element.IsOpenSound == true ? "True" : "Flase");
            }
            catch (Exception ex)
            {
                this.LogAsciiComponentProcess(MessageType.ERR, ex.Message);
            }
        }

        /// <summary>
        /// The in-memory settings are updated before the file is written, so the sound thread uses
        /// them on its next pass even if the write fails.
        /// </summary>
        private void TopMenuSystemParameters_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                SystemParameterDialog dialog = new SystemParameterDialog(this.mCurrentSystemParameters);
                dialog.SystemParametersEventCompleted += new SystemParametersEventHandler((ss, ee) =>
                {
                    this.mCurrentSystemParameters.Copy(ee);
                    this.UpdateInitializeSystemParametersToINI(ee);
                });
                dialog.ShowDialog();
            }
            catch (Exception ex)
            {
                this.LogAsciiComponentProcess(MessageType.ERR, ex.Message);
            }
        }

        /// <summary>
        /// Same reload rule as the toolbar and status-bar settings buttons.
        /// </summary>
        private void TopMenuComParameters_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                ComParametersWin window = new ComParametersWin(this.modeXmlElementCollection);
                window.ComParametersEventCompleted += new ComParametersEventHandler((ss, ee) =>
                {
                    ExportXml parser = new ExportXml("nms_mode_args.xml");
                    if (File.Exists(parser.FullFileName) == true)
                    {
                        this.modeXmlElementCollection.Clear();
                        parser.FromXml(this.modeXmlElementCollection);
                    }
                });
                window.ShowDialog();
            }
            catch (Exception ex)
            {
                this.LogAsciiComponentProcess(MessageType.ERR, ex.Message);
            }
        }

        private void TopMenuOperationLog_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                OperationLogDialog opsDialog = new OperationLogDialog();
                opsDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                this.LogAsciiComponentProcess(MessageType.ERR, ex.Message);
            }
        }

        private void TopMenuAlarmLog_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                // The alarm history opens for the current site.
                AlarmHistoryDialog alarmDialog = new AlarmHistoryDialog(this.mCurrentSite);
                alarmDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                this.LogAsciiComponentProcess(MessageType.ERR, ex.Message);
            }
        }

        private void TopMenuParasHistoryLog_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                ParasHistoryLogDialog paraDialog = new ParasHistoryLogDialog();
                paraDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                this.LogAsciiComponentProcess(MessageType.ERR, ex.Message);
            }
        }

        /// <summary>
        /// help.pdf is looked up relative to the working directory and opened by starting a process
        /// on the file name.
        /// </summary>
        private void TopMenuHelp_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if(File.Exists("help.pdf") == false)
                {
                    MessageBox.Show("The help.pdf not found", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.StartInfo.FileName = "help.pdf";
                p.Start();
            }
            catch (Exception ex)
            {
                this.LogAsciiComponentProcess(MessageType.ERR, ex.Message);
            }
        }

        private void TopMenuAbout_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                AboutPromptDialog aboutDialog = new AboutPromptDialog();
                aboutDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                this.LogAsciiComponentProcess(MessageType.ERR, ex.Message);
            }
        }

        #endregion
   
    } // class
} // namespace
