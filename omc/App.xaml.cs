namespace omc
{
    using System.Windows;
    using System.Windows.Controls;
    
    
    /// <summary>
    /// App
    /// </summary>
    public partial class App : System.Windows.Application
    {
        
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public App()
        {
        }
        #endregion

        /// <summary>
        /// The login window comes first; Cancel ends the program. Main needs the logged-in user,
        /// and closing Main ends the program. ShutdownMode stays OnExplicitShutdown until Main is
        /// shown, because the login window is the first window and would be taken as MainWindow.
        /// </summary>
        private void App_Startup(object sender, StartupEventArgs e)
        {
            omc.src.LoginDialog login = new omc.src.LoginDialog();
            if (login.ShowDialog() != true)
            {
                Shutdown();
                return;
            }

            omc.src.Main main = new omc.src.Main(login.LoggedInUser);
            MainWindow = main;
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            main.Show();
        }
    }
}
