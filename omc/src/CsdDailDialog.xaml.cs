using System;
using System.Windows;
using System.Windows.Controls;

namespace omc.src
{
    /// <summary>
    /// CsdDailDialog.xaml 的交互逻辑
    /// </summary>
    public partial class CsdDailDialog : Window
    {
        /// <summary>
        /// These are reset in the constructor and otherwise changed only by the owner through the
        /// properties.
        /// </summary>
        bool _isStartCSD = false;
        int _idleCount = 0;

        public event EventHandler CsdDailEventHandler;

        public CsdDailDialog()
        {
            InitializeComponent();

            _idleCount = 0;
            _isStartCSD = false;
        }

        public bool IsStartCSD
        {
            get { return _isStartCSD; }
            set { _isStartCSD = value; }
        }
        public int IdleCount
        {
            get { return _idleCount; }
            set { _idleCount = value; }
        }

        public void SetCsdDailPhoneNumber(string phone)
        {
            this.boxPhoneNumber.Text = phone;
        }
        public void SetCsdDailClue(string strText)
        {
            this.boxClue.Text = strText;
        }
        public void SetCsdResult(string strText)
        {
            this.boxResult.Text = strText;
        }
        public void SetParametersAll(string strPhone,string strClue,string strResult)
        {
            this.boxClue.Text = strClue;
            this.boxResult.Text = strResult;
            this.boxPhoneNumber.Text = strPhone;
        }

        /// <summary>
        /// Subscribers are notified before the window is hidden.
        /// </summary>
        private void btnCancel_ClickHandler(object sender, RoutedEventArgs e)
        {
            if (CsdDailEventHandler!=null)
            {
                CsdDailEventHandler(this, new EventArgs());
            }
            // The window is collapsed rather than closed, so the same instance can be shown again
            // (Connect shows it when it is Collapsed) and updated through the setters.
            this.Visibility = Visibility.Collapsed;
        }
    }
}
