/*
 * Shows an existing factory's fields for editing and writes the edited values back through
 * Database.UpdateFactory. The constructor fills the text boxes from the given
 * FactoryInformationElement and calls Copy on a private element, whose ID and CreateTime are
 * reused on save because no box holds them. On save, the trimmed box values form a new Factory.
 * Success raises EditFactoryEventCompleted and closes the window, while a failed update or an
 * exception leaves it open with a warning.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using nms_database_lib;
using nms_utility_lib;

namespace omc.src
{
    /// <summary>
    /// Interaction logic for EditFactoryDialog.xaml
    /// </summary>
    public partial class EditFactoryDialog : Window
    {
        /// <summary>
        /// Event
        /// </summary>
        public event EventHandler EditFactoryEventCompleted;

        /// <summary>
        /// Holds the record's ID and CreateTime between construction and save. It starts as a new
        /// element, so those values stay at that element's defaults until
        /// InitializeComponentFactoryEditControls calls Copy.
        /// </summary>
        private FactoryInformationElement mFactoryInformationElement = new FactoryInformationElement();

        public EditFactoryDialog(FactoryInformationElement element)
        {
            InitializeComponent();
            // Needs a non-null element, because its members are read directly. The controls must
            // already exist, which is why this runs after InitializeComponent.
            this.InitializeComponentFactoryEditControls(element);
        }

        private void InitializeComponentFactoryEditControls(FactoryInformationElement element)
        {
            factoryCodeBox.Text = element.FactoryID.ToString();
            factoryNameBox.Text = element.FactoryName;
            factoryFlagBox.Text = element.FactoryFlag;
            factoryAddrBox.Text = element.FactoryAddr;
            linkManBox.Text = element.LinkMan;
            linkTelBox.Text = element.LinkTel;
            emailBox.Text = element.Email;
            noteBox.Text = element.Note;

            mFactoryInformationElement.Copy(element);
        }

        private void btnCreate_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                Int32 fid = 0;
                // A factory code that is empty or not a whole number, for example "A12" or "3.5",
                // is saved as 0 instead of being rejected.
                if (!Int32.TryParse(factoryCodeBox.Text.Trim(), out fid))
                    fid = 0;

                var fname = factoryNameBox.Text.Trim();
                var fflag = factoryFlagBox.Text.Trim();
                var faddr = factoryAddrBox.Text.Trim();
                var fman = linkManBox.Text.Trim();
                var ftel = linkTelBox.Text.Trim();
                var fmail = emailBox.Text.Trim();
                var fnote = noteBox.Text.Trim();

                // ID and CreateTime come from the stored element rather than the boxes, so the
                // update keeps the record's identity and its creation time.
                Factory factory = new Factory(mFactoryInformationElement.ID, fid, fname, fflag, faddr, fman, ftel, fmail, mFactoryInformationElement.CreateTime, fnote);
                if (Database.UpdateFactory(factory))
                {
                    // Listeners receive the saved Factory as sender, not the dialog, and are
                    // notified before the success message and Close.
                    if (EditFactoryEventCompleted != null)
                        EditFactoryEventCompleted(factory, new EventArgs());

                    MessageBox.Show("Update factory information successfully", "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                    this.Close();
                }
                else
                {
                    MessageBox.Show("Update factory information fail,please try again", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            catch (Exception ex)
            {
                // Errors are shown and logged, and the dialog stays open.
                Console.WriteLine(ex.Message);
                MessageBox.Show(ex.Message, "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void btnCancel_ClickHandler(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
