using nms_database_lib;
using System;
using System.Windows;
using System.Windows.Controls;

namespace omc.src
{
    /// <summary>
    /// CreateFactoryInfoDialog.xaml 的交互逻辑
    /// </summary>
    public partial class CreateFactoryInfoDialog : Window
    {
        /// <summary>
        /// Raised only after the insert succeeds. The sender is the new Factory object, not this
        /// dialog.
        /// </summary>
        public event EventHandler CreateFactoryCompleted;//新建厂家信息完毕返回操作

        public CreateFactoryInfoDialog()
        {
            InitializeComponent();
        }

        private void btnCreate_ClickHandler(object sender, RoutedEventArgs e)//新建完成
        {
            try
            {
                int code = 0;
                // A blank or non-numeric code is stored as 0 rather than rejected.
                if (!int.TryParse(factoryCodeBox.Text.Trim(), out code))
                {
                    code = 0;
                }
                string name = factoryNameBox.Text.Trim();
                string manufactureflag = factoryFlagBox.Text.Trim();
                string addr = factoryAddrBox.Text.Trim();
                string linkman = linkManBox.Text.Trim();
                string tel = linkTelBox.Text.Trim();
                string email = emailBox.Text.Trim();
                string note = noteBox.Text.Trim();

                // The timestamp uses DateTime.ToString() with the current culture, so its format
                // depends on machine settings, unlike the fixed format used for areas and sites.
                Factory factory = new Factory(code, name, manufactureflag, addr, linkman, tel, email, DateTime.Now.ToString(), note);
                // The dialog stays open on a failed insert so the user can retry with the entered
                // values.
                if (Database.InsertFactory(factory))
                {
                    if (CreateFactoryCompleted != null)
                    {
                        CreateFactoryCompleted(factory, new EventArgs());
                    }
                    MessageBox.Show("Create factory information successfully", "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                    this.Close();
                }
                else
                {
                    MessageBox.Show("Create factory information fail,please try again", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            catch (Exception err)
            {
                // Any exception is only written to the console; no message box is shown and the
                // dialog stays open.
                Console.WriteLine(err.Message);
            }
           
        }

        private void btnCancel_ClickHandler(object sender, RoutedEventArgs e)//关闭
        {
            this.Close();
        }


    }
}
