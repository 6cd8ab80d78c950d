/*
 * Collects an area code and name in a window and hands them to subscribers through
 * CreateAreaEventCompleted. The code is parsed as an integer, and any text that does not parse
 * becomes 0. The window closes after the event is raised.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace omc.src
{
    public partial class CreateAreaExDialog : Window
    {
        public event EditAreaEventHandler CreateAreaEventCompleted;

        public CreateAreaExDialog()
        {
            InitializeComponent();
        }

        private void btnCreate_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                int id = 0;
                // The text is trimmed before parsing, so " 12 " gives 12, while "" or "abc" fails
                // to parse and leaves id at 0.
                if (!Int32.TryParse(areaCodeTextBox.Text.Trim(), out id))
                {
                    id = 0;
                }

                string name = areaNameTextBox.Text.Trim();

                EditAreaEventArgs element = new EditAreaEventArgs(id, name);
                if (null != CreateAreaEventCompleted)
                {
                    CreateAreaEventCompleted(this, element);
                }

                // Close runs only if no handler threw; an exception skips it and keeps the window
                // open with a message box.
                this.Close();
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
                MessageBox.Show(exp.Message, "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        private void btnCancel_ClickHandler(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
