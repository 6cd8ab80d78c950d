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
    }
}
