using nms_database_lib;
using System;
using System.Windows;
using System.Windows.Controls;

namespace omc.src
{
    public delegate void CreateSiteDialogEventHandler(object sender, CreateSiteEventArgs e);
    public class CreateSiteEventArgs : EventArgs
    {
        /// <summary>
        /// Read-only after construction. Handlers receive the inserted Station instance.
        /// </summary>
        public Station Site { get { return _site; } }
        public CreateSiteEventArgs(Station site)
        {
            _site = site;
        }
        Station _site;
    }



    /// <summary>
    /// CreateSiteDialog.xaml 的交互逻辑
    /// </summary>
    public partial class CreateSiteDialog : Window
    {
        public event CreateSiteDialogEventHandler CreateSiteCompletedEvent;

        public CreateSiteDialog()
        {
            InitializeComponent();
        }

        private void btnCreate_ClickHandler(object sender, RoutedEventArgs e)//基站
        {
            try
            {
                int result = 0;
                // A missing or non-numeric ID falls back to 0.
                if (!int.TryParse(textboxSiteId.Text.Trim(), out result))
                {
                    result = 0;
                }

                string sitename = textboxSiteName.Text.Trim();
                // This is -1 when nothing is selected, and the value is passed on unchanged.
                int sitetype = comboxChoose.SelectedIndex;
                string addr = textboxSiteAddr.Text.Trim();

                // The two timestamps come from separate DateTime.Now calls and can differ if a
                // second boundary falls between them. The coordinates, the 0 and the status text
                // are fixed for every new site.
                Station site = new Station(result, sitename, sitetype, addr,
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "112.35", "24.54", 0, "正常");

                // The target name passed is the type name, "Station".
                if (Database.InsertStation(site.GetType().Name, site))
                {
                    if (CreateSiteCompletedEvent != null)
                    {
                        CreateSiteCompletedEvent(this, new CreateSiteEventArgs(site));
                    }
                     MessageBox.Show("Create the station successfully", "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                    this.Close();
                }
                else
                {
                    MessageBox.Show("Create the station fail,please try again", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(err.Message);
            }
        }

        private void btnCancel_ClickHandler(object sender, RoutedEventArgs e)//关闭
        {
            this.Close();
        }


    }
}
