/*
 * Shows an existing protocol parameter for editing and writes changes back through the database
 * library. The constructor copies the element into mCurrentElement and fills the controls. The
 * Loaded handler then locks the fields unless the user name starts with "Admin". On save, the
 * control values are parsed into mCurrentElement, converted with ToMoid and passed to UpdateMoid,
 * and EditProtocolParametersCompleted is raised only when that succeeds. The type drop-down fills
 * the length box the same way as in the create dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using nms_usercontrol_libs.src;
using nms_database_lib;

namespace omc.src
{
    /// <summary>
    /// EditProtocolParametersDialog.xaml 的交互逻辑
    /// </summary>
    public partial class EditProtocolParametersDialog : Window
    {
        public event EventHandler EditProtocolParametersCompleted;

        /// <summary>
        /// Holds what Copy took from the element passed in; save overwrites the shown fields and
        /// sends this whole element to UpdateMoid.
        /// </summary>
        private ProtocolParametersElement mCurrentElement = new ProtocolParametersElement();
        private string authUser = string.Empty;
        public EditProtocolParametersDialog(ProtocolParametersElement element, string authuser)
        {
            InitializeComponent();
            this.authUser = authuser;
            this.mCurrentElement.Copy(element);
            InitializeProtocolParametersComponent(element);
        }

        private void EditProtocol_Loaded(object sender, RoutedEventArgs e)
        {
            bool readOnly = true;
            // Only a user name beginning with the exact, case-sensitive text "Admin" makes the
            // fields editable; alarmLevelBox is not changed here.
            if ( this.authUser.StartsWith("Admin") == true )
            {
                readOnly = false;
            }

            this.ennameBox.IsReadOnly = readOnly;
            this.moidBox.IsReadOnly = readOnly;
            this.typeBox.IsEnabled = (readOnly == true ? false : true);
            this.unitBox.IsReadOnly = readOnly;
            this.lengthBox.IsReadOnly = readOnly;
            this.readonlyBox.IsEnabled = (readOnly == true ? false : true);
        }

        private void InitializeProtocolParametersComponent(ProtocolParametersElement element)
        {
            try
            {
                int alarmLevel = 0;

                this.ennameBox.Text = element.Enname;
                // Shown as "0x" plus at least four upper-case hex digits, for example 161 as
                // "0x00A1", so save reads it back as hex.
                this.moidBox.Text = string.Format("0x{0:X4}", element.Moid);
                // Angle brackets from storage are shown as square brackets, the reverse of what
                // save does.
                this.typeBox.Text = element.Type.Replace('<', '[').Replace('>', ']');
                this.unitBox.Text = element.Unit;
                this.lengthBox.Text = element.Length.ToString();
                this.readonlyBox.Text = element.Readonly == true ? "True" : "False";
                

                // A missing or non-numeric alarm level selects the first entry.
                if (int.TryParse(element.AlarmLevel, out alarmLevel) == false)
                {
                    alarmLevel = 0;
                }

                this.alarmLevelBox.SelectedIndex = alarmLevel;
            }
            catch (Exception ex)
            {
                // A failure while filling the controls is only logged; the dialog still opens with
                // whatever was filled so far.
                System.Console.WriteLine(ex.Message);
            }
        }

        private void btnCreate_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(this.moidBox.Text.Trim()) == false)
                {
                    // Only a lower-case "0x" prefix selects hex; any other text is read as
                    // decimal, so "0X1F" or "1F" throws and the catch below reports it without
                    // saving.
                    if (this.moidBox.Text.Trim().StartsWith("0x") == true)
                    {
                        this.mCurrentElement.Moid = Convert.ToUInt16(this.moidBox.Text.Trim(), 16);
                    }
                    else
                    {
                        this.mCurrentElement.Moid = Convert.ToUInt16(this.moidBox.Text.Trim(), 10);
                    }
                }

                int size = 0;
                // If the length text is not an integer, Length keeps the value copied from the
                // original element.
                if (int.TryParse(this.lengthBox.Text.Trim(), out size) == true)
                {
                    this.mCurrentElement.Length = size;
                }

                if(this.readonlyBox.Text.Trim() == "True")
                {
                    this.mCurrentElement.Readonly = true;
                }
                else
                {
                    this.mCurrentElement.Readonly = false;
                }

                if (this.typeBox.Text.Trim().IndexOf("Select") < 0)
                {
                    this.mCurrentElement.Type = this.typeBox.Text.Trim().Replace('[', '<').Replace(']', '>');
                }
                else
                {
                    this.mCurrentElement.Type = string.Empty;
                }

                this.mCurrentElement.Unit = this.unitBox.Text.Trim();
                this.mCurrentElement.Enname = this.ennameBox.Text.Trim();
                // Stored as the selected index in text, matching how the constructor reads it
                // back.
                this.mCurrentElement.AlarmLevel = this.alarmLevelBox.SelectedIndex.ToString();

                Moid moid = this.mCurrentElement.ToMoid();

                // On failure a message is shown and the dialog stays open; the completion event
                // fires only on success.
                if (nms_database_lib.Database.UpdateMoid(moid) == true)
                {
                    if (this.EditProtocolParametersCompleted != null)
                    {
                        this.EditProtocolParametersCompleted(this, new EventArgs());
                    }
                }
                else
                {
                    MessageBox.Show("Update the moid fail,please try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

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
        /// Same derivation as in the create dialog: "IPv" text drops three characters, other text
        /// drops one and is cut at the first '[', and the box shows 0 when parsing fails.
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

            this.lengthBox.Text = number.ToString();
        }
    }
}
