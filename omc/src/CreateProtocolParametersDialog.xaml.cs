/*
 * Lets the user define a new protocol parameter and store it through the database library. The
 * create handler checks that the MOID and English name are filled, parses the MOID as hex and
 * rejects one that ExistingMoid reports. It then copies the other fields into a
 * ProtocolParametersElement, converts it with ToMoid and inserts it. Subscribers to
 * CreateProtocolParametersCompleted hear of a successful insert before the success message
 * appears. Closing the type drop-down fills the length box from the chosen type text.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using nms_utility_lib;
using nms_usercontrol_libs.src;
using nms_database_lib;

namespace omc.src
{
    /// <summary>
    ///  add a new protocol parameters
    /// </summary>
    public partial class CreateProtocolParametersDialog : Window
    {
        /// <summary>
        /// Raised once per successful insert, before the success message and before the dialog
        /// closes; it is not raised when validation or the insert fails.
        /// </summary>
        public event EventHandler CreateProtocolParametersCompleted;
        public CreateProtocolParametersDialog()
        {
            InitializeComponent();
        }
        private void btnCreate_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                // Both required fields are checked before any parsing, so an empty MOID never
                // reaches Convert.ToUInt16.
                if(string.IsNullOrEmpty(this.moidBox.Text.Trim())== true )
                {
                    MessageBox.Show("The moid can`t empty,please input try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                if(string.IsNullOrEmpty(this.ennameBox.Text.Trim()) == true)
                {
                    MessageBox.Show("The english name can`t empty,please input try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                ProtocolParametersElement element = new ProtocolParametersElement();
                
                if (string.IsNullOrEmpty(this.moidBox.Text.Trim()) == false)
                {
                    // The MOID is always read as hex, as the label says, and a "0x" prefix is
                    // accepted too. Text that is not hex, or a value over 0xFFFF, throws; the
                    // exception is shown and the dialog stays open.
                    element.Moid = Convert.ToUInt16(this.moidBox.Text.Trim(),16);
                }

                // A MOID that ExistingMoid reports stops the create here, before the other fields
                // are read, so nothing is inserted.
                if( nms_database_lib.Database.ExistingMoid(element.Moid) == true )
                {
                    MessageBox.Show("The moid always exist,please input try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                int size = 1;
                // When the length text is not an integer, Length is not assigned and keeps
                // whatever the new element starts with.
                if (int.TryParse(this.lengthBox.Text.Trim(), out size) == true)
                {
                    element.Length = size;
                }

                element.Unit = this.unitBox.Text.Trim();
                element.Enname = this.ennameBox.Text.Trim();
                // A type text containing "Select" stores an empty type. Square brackets in the box
                // become angle brackets for storage, and the edit dialog maps them back when it
                // shows the value.
                if (this.typeBox.Text.Trim().IndexOf("Select") < 0)
                {
                    element.Type = this.typeBox.Text.Trim().Replace('[', '<').Replace(']', '>');
                }
                else
                {
                    element.Type = string.Empty;
                }
                // The alarm level is saved as the selected index in text, for example "2" for the
                // third entry, or "-1" when nothing is selected.
                element.AlarmLevel = this.alarmLevelBox.SelectedIndex.ToString();
                // Only the exact text "True" counts as read-only; anything else, including an
                // empty box, stores false.
                element.Readonly = (this.readonlyBox.Text.Trim() == "True" ? true : false);
                
   

                Moid moid = element.ToMoid();
                if (nms_database_lib.Database.InsertMoid(moid) == true)
                {
                    if (this.CreateProtocolParametersCompleted != null)
                    {
                        this.CreateProtocolParametersCompleted(this, new EventArgs());
                    }

                    MessageBox.Show("Create the moid successfully", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                else
                {
                    MessageBox.Show("Create the moid fail,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                // The dialog closes only after a successful insert.
                this.Close();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                MessageBox.Show(ex.Message, "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        private void btnCancel_ClickHandler(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Derives a length from the chosen type text and writes it to lengthBox.
        /// </summary>
        private void typeComboBox_DropDownClosed(object sender, EventArgs e)
        {
            int number = 0;
            string value = this.typeBox.Text.Trim();

            if (string.IsNullOrEmpty(value) == true)
            {
                return;
            }

            if (value.IndexOf("Select") > 0)
            {
                return;
            }

            // Text containing "IPv" loses its first three characters and the rest is parsed, so
            // "IPv4" gives 4 and "IPv6" gives 6.
            if (value.IndexOf("IPv") >= 0)
            {
                value = value.Remove(0, 3);
                if (int.TryParse(value, out number) == true)
                {
                    this.lengthBox.Text = number.ToString();
                }
            }
            else
            {
                // Other text loses its first character and is cut at the first '[', so a value
                // such as "A32[4]" becomes "32" and gives 32.
                int index = -1;
                value = value.Remove(0, 1);
                index = value.IndexOf("[");
                if (index >= 0)
                {
                    value = value.Remove(index);
                }
                if (int.TryParse(value, out number) == true)
                {
                    this.lengthBox.Text = number.ToString();
                }
            }

            // This runs for every text that got past the checks above; when parsing failed, number
            // is 0 and the length box shows 0.
            this.lengthBox.Text = number.ToString();
        }
    }
}
