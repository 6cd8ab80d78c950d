/*
 * Dialog that creates a site in the selected area and, if chosen, a run of sub-sites under it. The
 * constructor takes the area and tree node, loads device types and prefills the site number from
 * the area code and the next site index. On Create, the inputs are checked and the main site is
 * saved through DatabaseBusiness.CreateSiteToDatabase. If a positive sub-site count is chosen,
 * each sub-site is then saved with the batch overload under the main site's tree node.
 * CreateSiteHandler is raised with plain EventArgs just before each close that follows a
 * successful save, and Cancel closes without raising it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


using nms_database_lib;

using System.Windows.Media.Animation;
namespace omc.src
{
    //创建站点对话框界面
    public partial class CreateSiteDialog : Window
    {

        #region Event
        /// <summary>
        /// Listeners receive the dialog as sender and empty EventArgs, so the event itself carries
        /// no site data.
        /// </summary>
        public event EventHandler CreateSiteHandler;
        #endregion

        #region Member Variable
        /// <summary>
        /// mCurrentArea gives the area code for the number preview, and its ID becomes site.AreaID.
        /// mCurrentTree.ID becomes the main site's PID.
        /// </summary>
        Area mCurrentArea = new Area();
        Tree mCurrentTree = new Tree();

        List<string> devTypeList = new List<string>();
        /// <summary>
        /// The index is stored on the main site and then raised by one for each sub-site.
        /// </summary>
        int mSiteIndex = 0;
        #endregion


        #region Constructed Functions

        public CreateSiteDialog(Area area, Tree tree)
        {
            InitializeComponent();
            mCurrentArea.Copy(area);
            mCurrentTree.Copy(tree);
            //初始化界面显示的区域和站点编号
            CreateSiteDialogUIInitializeComponent();
        }

        /// <summary>
        /// Device types become strings such as "5. " followed by the name. The number preview pads
        /// the area code to 2 digits and the index to 6, so code 21 with index 5 shows 21000005.
        /// </summary>
        void CreateSiteDialogUIInitializeComponent()
        {
            List<DevType> devTypes = Database.GetDevTypeAll();
            
            //将从数据库中读取到的devType转换成字符串列表
            devTypeList.Clear();
            foreach (DevType devType in devTypes)
            {
                devTypeList.Add(String.Format("{0}. {1}",devType.Key,devType.Name));
            }

            //显示当前区域名称
            areaTextBox.Text = mCurrentArea.AreaName;

            ///获取新站点的ID值
            mSiteIndex = Database.GetSiteIndexByPid(mCurrentArea.ID);
            mSiteIndex++;

            siteNumberTextBox.Text = String.Format("{0:D2}{1:D6}", mCurrentArea.AreaID, mSiteIndex);
        }

        #endregion


        /// <summary>
        /// 执行保存设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnCreate_ClickHandler(object sender, RoutedEventArgs e)
        {
            // Each validation failure shows a message and returns with the dialog still open; an
            // exception from the database layer also leaves it open, through the catch below.
            try
            {

                //站点名称不能为空
                if (String.IsNullOrEmpty(siteNameTextBox.Text.Trim()))
                {
                    MessageBox.Show("Site name not empty,please input try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }


                //从文本框中初始化对象
                UInt32 sid = 0;
                // The number is read back from the text box, so a value the user edited is used
                // instead of the preview, as long as it parses as UInt32.
                if (!UInt32.TryParse(siteNumberTextBox.Text.Trim(),out sid))
                {
                    MessageBox.Show("Site number error,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                Byte subId = 0;
                // SubId must fit in a byte, 0 to 255; the combo box handlers below set it to 0 or
                // 255.
                if (!Byte.TryParse(subNumberTextBox.Text.Trim(), out subId))
                {
                    MessageBox.Show("Sub number error,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                //判断是否已经存在了站点，如果已经存在了站点，则给予提示
                if (Database.GetSiteBySiteId(sid, subId) != null)
                {
                    // This check covers only the main site's pair; sub-site pairs are not checked
                    // here.
                    MessageBox.Show("The site always exist,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                //数据处理类
                DatabaseBusiness db = new DatabaseBusiness();

                //创建站点，并向数据库中插入新的站点
                Site site = new Site();
                // CreateSiteToDatabase uses PID as the new node's parent, so the site is placed
                // under the selected node.
                site.PID = mCurrentTree.ID;
                site.SiteId = sid;
                site.SubId = subId;
                site.AreaID = mCurrentArea.ID;
                site.SiteIndex = mSiteIndex;
                site.CreateDate = DateTime.Now.ToString();
                site.SiteName = siteNameTextBox.Text.Trim();
                site.sProtocol = protocolTypeComboBox.Text.Trim();

                if(!db.CreateSiteToDatabase(site))
                {
                    MessageBox.Show("Create the site fail,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

                //首先获取要添加的子站点数量，如果数量是0则返回
                int subSiteCount = 0;
                // Text that does not parse as an integer is handled exactly like a count of zero
                // below.
                if (!Int32.TryParse(subSiteCountComboBox.Text.Trim(), out subSiteCount))
                {
                    if (CreateSiteHandler != null)
                    {
                        CreateSiteHandler(this, new EventArgs());
                    }
                    MessageBox.Show("Create the site successfully", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    this.Close();
                    return;
                }

                if (subSiteCount <= 0)
                {
                    if (CreateSiteHandler != null)
                    {
                        CreateSiteHandler(this, new EventArgs());
                    }
                    MessageBox.Show("Create the site successfully", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    this.Close();
                    return;
                }

                //如果子站点个数大于0,则需要批量添加子站点代码
                Site mainSite = Database.GetSiteBySiteId(site.SiteId, site.SubId);
                // Re-reading the main site gives its database ID, which becomes each sub-site's
                // PID and is the key for finding its tree node.
                if (mainSite == null)
                {
                   
                    MessageBox.Show("Create the sub site fail,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;

                }

                // The flag records any sub-site failure; the loop keeps going, so later sub-sites
                // are still tried.
                bool subSitesSaved = true;
                // One Site object is reused for every sub-site: SiteId and name stay the main
                // site's, while SiteIndex, PID and SubId change on each pass. For example, a count
                // of 3 with main index 12 gives SubIds 1, 2, 3 with indexes 13, 14, 15.
                for (int i = 1; i <= subSiteCount; i++)
                {
                    //批量更新站点的信息，注意站点信息和父节点
                    site.SiteIndex += 1;
                    
                    //子站点的父节点为主站点
                    site.PID = mainSite.ID;

                    //子站点编号
                    site.SubId = Convert.ToByte(i);

                    //获取主站点的树节点
                    Tree mainTree = Database.GetTreeByID((int)eTreeType.SITE, mainSite.ID);
                    //将子站点保存到数据库中
                    if (mainTree == null || !db.CreateSiteToDatabase(site, mainTree))
                    {
                        subSitesSaved = false;
                    }
                }
                //触发添加站点事件完成后的参数
                if(CreateSiteHandler != null)
                {
                    CreateSiteHandler(this,new EventArgs() );
                }
                // The main site exists by now, so listeners are notified even if some sub-sites
                // failed; only the message text changes.
                MessageBox.Show(subSitesSaved ? "Create the site successfully" : "Create the sub site fail,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                this.Close();

            }catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
                MessageBox.Show(exp.Message, "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }

        }


        /// <summary>
        /// 取消站点创建
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnCancel_ClickHandler(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Returns the number before the first dot, so "5. Name" gives 5. Text without a dot is
        /// parsed whole, and a part that is not a byte yields false with output 0.
        /// </summary>
        private bool Parser(string strText, out Byte output)
        {
            output = 0;
            Byte i = 0;

            string[] strVals = strText.Split(new char[] { '.' });

            if(strVals.Length >0 && !Byte.TryParse(strVals[0],out i))
            {
                return false;
            }
            output = i;
             return true;
            
        }

        #region Combox Event
        /// <summary>
        /// 监控类型的Combox的SelectionChanged事件处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mainEquipTypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = (ComboBox)sender;
            int index = cmb.SelectedIndex;

            // The third item sets SubId 0 and the second count entry; any other item sets 255 and
            // the first entry. Changing the count box's index also fires its own handler, which
            // writes the same SubId.
            if (index == 2)
            {
                subNumberTextBox.Text = "0";
                subSiteCountComboBox.SelectedIndex = 1;
            }
            else
            {
                subNumberTextBox.Text = "255";
                subSiteCountComboBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// 子站点个数选择后,访问触发函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void subSiteCountComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cbox = (ComboBox)sender;
            int index = cbox.SelectedIndex;
            //如果选项为None
            if (index == 0)
            {
                subNumberTextBox.Text = "255";
                return;
            }

            subNumberTextBox.Text = "0";
        }
        #endregion
    }
}
