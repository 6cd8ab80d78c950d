/*
 * Dialog for editing serial-port settings. The constructor fills the port list with the ports the
 * system reports, then shows the caller's name, baud rate and timeout. Save parses the edited text
 * into a new ComConfigEventArgs, raises ComConfigEventCompleted with it and closes the dialog.
 * Cancel closes without raising the event, so subscribers hear only about saved settings.
 */
using System;
using System.Windows;
using System.IO.Ports;

namespace nms_usercontrol_libs.src
{
    public partial class ComConfigDialog : Window
    {
        public event ComConfigEventHandler ComConfigEventCompleted;

        public ComConfigDialog(ComConfigEventArgs e)
        {
            InitializeComponent();
            GetSerialNameListBindingComboBox(e);
        }

        private void GetSerialNameListBindingComboBox(ComConfigEventArgs e)
        {
            string[] portNames = SerialPort.GetPortNames();
            if(portNames != null && portNames.Length > 0)
            {
                localComName.ItemsSource = portNames;
                localComName.SelectedIndex = 0;
            }

            // Text is set after the list is filled and the first port selected, so the caller's
            // port name takes the place of that first entry.
            localComName.Text = e.ComName;
            localBaudrate.Text= e.Baudrate.ToString();
            localTimeout.Text = e.Timeout.ToString();
        }

        private void btnSave_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                int nBaudrate = 0;
                // Baud text that does not parse falls back to 9600 and timeout text to 30, e.g.
                // "abc" saves 9600, so the dialog never rejects input.
                if(!int.TryParse(localBaudrate.Text.Trim(), out nBaudrate))
                {
                    nBaudrate = 9600;
                }

                int nTimeout = 0;
                if(!int.TryParse(localTimeout.Text.Trim(), out nTimeout))
                {
                    nTimeout = 30;
                }

                string portName = localComName.Text.Trim();

                // With no subscriber the settings are dropped, but the dialog still closes.
                if(ComConfigEventCompleted != null)
                {
                    ComConfigEventArgs args = new ComConfigEventArgs(portName, nBaudrate, nTimeout);
                    ComConfigEventCompleted(this, args);
                }

                Close();
            }
            catch(Exception ex)
            {
                // An exception skips Close, so the dialog stays open and the message goes only to
                // the console.
                Console.WriteLine(ex.Message);
            }
        }

        private void btnCancel_ClickHandler(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
