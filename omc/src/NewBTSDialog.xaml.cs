/*
 * Collects the details of a new base station for a given area and hands them to subscribers of
 * NewBtsEventCompleted; the dialog writes nothing to the database itself. The constructor copies
 * the area and looks up the BTS index for its ID once. The create handler builds a BaseStat from
 * that index and the text boxes, wraps it in a DataGridBts stamped with the current time and
 * raises the event. NewBtsEventArgs carries that DataGridBts to the handlers.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using nms_utility_lib;
using nms_database_lib;
using nms_usercontrol_libs.src;

namespace omc.src
{
    /// <summary>
    /// NewBTSDialog.xaml 的交互逻辑
    /// </summary>
    public partial class NewBTSDialog : Window
    {
        public event NewBtsEventHandler NewBtsEventCompleted;

        private Area mCurrentArea = new Area();
        private int mCurrentIndex = 0;

        public NewBTSDialog(Area area)
        {
            InitializeComponent();
            this.mCurrentArea.Copy(area);
            // Read once here; every create from this dialog uses this index.
            this.mCurrentIndex = nms_database_lib.Database.GetBtsIndexByPid(area.ID);
        }

        private void btnCreate_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                BaseStat baseStat = new BaseStat();
                baseStat.AreaID = mCurrentArea.ID;

                if ( string.IsNullOrEmpty(btsNameTextBox.Text.Trim()) == true)
                {
                    MessageBox.Show("The name can`t empty,please try again", "Warning", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                baseStat.BtsIndex = mCurrentIndex;

                int code = 0;
                // A non-integer code leaves BaseStatCode unassigned.
                if (int.TryParse(this.btsCodeTextBox.Text.Trim(), out code) == true)
                {
                    baseStat.BaseStatCode = code;
                }

                // The name is checked trimmed but stored untrimmed, like the other text fields.
                baseStat.BaseStatName = btsNameTextBox.Text;
                baseStat.CID = btsCIDTextBox.Text;
                baseStat.X = btsXTextBox.Text;
                baseStat.Y = btsYTextBox.Text;
                baseStat.PNBCCH64 = btsPNBCCHTextBox.Text;
                baseStat.Detail = btsDetailTextBox.Text;

                DataGridBts dataGridBts = new DataGridBts(baseStat);
                // The current local time in the current culture's default format.
                dataGridBts.CreateDate = System.DateTime.Now.ToString();

                if (this.NewBtsEventCompleted != null)
                {
                    this.NewBtsEventCompleted(this, new NewBtsEventArgs(dataGridBts));
                }

                // The dialog closes after the event handlers return; an exception in a handler
                // skips the close and is shown in a message box.
                this.Close();

            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                MessageBox.Show(ex.Message, "Warning", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        private void btnCancel_ClickHandler(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }


    public class NewBtsEventArgs : System.EventArgs
    {
        private DataGridBts _dataGridBts;
        public DataGridBts DataGridBts
        {
            get { return _dataGridBts; }
        }

        public NewBtsEventArgs()
        {
            this._dataGridBts = new DataGridBts();
        }

        public NewBtsEventArgs(DataGridBts bts)
        {
            // Keeps the result of bts.Clone() rather than bts itself; a null bts throws before
            // anything is stored.
            this._dataGridBts = (DataGridBts)bts.Clone();
        }
    }

}
