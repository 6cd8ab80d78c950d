using System;
using System.Windows;
using System.Windows.Controls;


using nms_database_lib;

namespace omc.src
{
    /// <summary>
    /// EditBTSDialog.xaml 的交互逻辑
    /// </summary>
    public partial class EditBTSDialog : Window
    {
        public event NewBtsEventHandler EditBtsEventCompleted;//新建完成基站对象后返回操作

        /// <summary>
        /// A working copy that the caller receives in the event. The caller's DataGridBts is never
        /// modified directly.
        /// </summary>
        BaseStat mCurrentBts = new BaseStat();

        public EditBTSDialog(DataGridBts bts)
        {
            InitializeComponent();

            try
            {
                // PID and code are shown but never read back, so they cannot be changed here.
                pidTextBox.Text = bts.PID.ToString();
                btsCodeTextBox.Text = bts.BtsCode.ToString();
                btsNameTextBox.Text = bts.BtsName;
                btsCIDTextBox.Text = bts.BtsCID;
                btsXTextBox.Text = bts.BtsX;
                btsYTextBox.Text = bts.BtsY;
                btsPNBCCHTextBox.Text = bts.BtsPNBCCH64;
                btsDetailTextBox.Text = bts.BtsDetail;

                // Copied last, so if an earlier field assignment throws, mCurrentBts keeps its
                // default values.
                mCurrentBts.Copy(bts.DataGridBtsToBaseStat());
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private void btnCreate_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only these six fields take user input. Text is not trimmed, unlike the create
                // dialogs.
                mCurrentBts.BaseStatName = btsNameTextBox.Text;
                mCurrentBts.CID = btsCIDTextBox.Text;
                mCurrentBts.X = btsXTextBox.Text;
                mCurrentBts.Y = btsYTextBox.Text;
                mCurrentBts.PNBCCH64 = btsPNBCCHTextBox.Text;
                mCurrentBts.Detail = btsDetailTextBox.Text;

                // Nothing is written to the database here; persisting the change is left to the
                // event subscriber.
                DataGridBts dataGridBts = new DataGridBts(mCurrentBts);
                if (EditBtsEventCompleted != null)
                {
                    // The dialog closes only after subscribers return. An exception from a handler
                    // leaves it open.
                    EditBtsEventCompleted(this, new NewBtsEventArgs(dataGridBts));
                }
                this.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                MessageBox.Show(ex.Message, "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }

        }

        private void btnCancel_ClickHandler(object sender, RoutedEventArgs e)
        {
            this.Close();
        }


       
    }
}
