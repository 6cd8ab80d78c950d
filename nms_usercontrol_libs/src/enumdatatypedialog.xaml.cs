/*
 * Dialog that lets the user pick one of an enumeration's values from a combo box. The confirm
 * button raises EnumEventCompleted with the trimmed selection and then closes the window; cancel
 * closes it without raising anything.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace nms_usercontrol_libs.src
{
    /// <summary>
    /// EnumDatatypeDialog.xaml 的交互逻辑
    /// </summary>
    public partial class EnumDataTypeDialog : Window
    {
        public event EnumEventHandler EnumEventCompleted;

        /// <summary>
        /// The combo box lists each object's Value in the given order, and its text starts at the
        /// current value. A null objects throws.
        /// </summary>
        public EnumDataTypeDialog(String name, String value, nms_datatype_lib.EnumObject[] objects)
        {
            InitializeComponent();
            localPrompt.Content = name;
            List<string> source = new List<string>();
            foreach (var it in objects)
            {
                source.Add(it.Value);
            }
            enumComboBox.ItemsSource = source;
            enumComboBox.Text = value;
        }

        private void btnCreate_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (EnumEventCompleted != null)
                {
                    // If a handler throws, Close is skipped and only the message is written to the
                    // console, so the dialog stays open.
                    EnumEventCompleted(this, new EnumEventArgs(enumComboBox.Text.Trim()));
                }
                this.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private void btnCancel_ClickHandler(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
