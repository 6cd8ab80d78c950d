/*
 * Gives three buttons that each raise DataGridRequestProcessCompleted with a one-element
 * DataGridRequest, leaving it to whoever handles the event to act on it; the dialog itself sends
 * nothing elsewhere. The three requests differ only in their single payload byte: 2, 5 or 3. The
 * create and cancel buttons both just close the window.
 */
using System;
using System.Windows;
using System.Collections.Generic;

using nms_usercontrol_libs.src;

namespace omc.src
{
    /// <summary>
    /// DebugToolsDialog.xaml 的交互逻辑
    /// </summary>
    public partial class DebugToolsDialog : Window
    {
        /// <summary>
        /// When no handler is attached, the three request buttons do nothing.
        /// </summary>
        public event DataGridRequestProcessHandler DataGridRequestProcessCompleted;
        public DebugToolsDialog()
        {
            InitializeComponent();
        }

        private void btnOpenStation_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataGridRequestProcessCompleted != null)
                {
                    List<DataGridElement> elements = new List<DataGridElement>();
                    // Each click builds a fresh list holding one element tagged
                    // NMSLIB_GET_SYSCONFIG_RESPONSE, with length 1 and the one-byte payload { 2 };
                    // the other two buttons use { 5 } and { 3 }.
                    elements.Add(new DataGridElement((ushort)DataGridTag.NMSLIB_GET_SYSCONFIG_RESPONSE, 1, new byte[] { 2 }));
                    this.DataGridRequestProcessCompleted(this, new DataGridEventArgs(elements,DataGridCommand.DataGridRequest));
                }
            }
            catch (Exception ex)
            {
                // An exception thrown by a handler is only written to the console; no message is
                // shown and the dialog stays open.
                Console.WriteLine(ex.Message);
            }
        }

        private void btnConfigureReport_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataGridRequestProcessCompleted != null)
                {
                    List<DataGridElement> elements = new List<DataGridElement>();
                    elements.Add(new DataGridElement((ushort)DataGridTag.NMSLIB_GET_SYSCONFIG_RESPONSE, 1, new byte[] { 5 }));
                    this.DataGridRequestProcessCompleted(this, new DataGridEventArgs(elements, DataGridCommand.DataGridRequest));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private void btnPatrolReport_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataGridRequestProcessCompleted != null)
                {
                    List<DataGridElement> elements = new List<DataGridElement>();
                    elements.Add(new DataGridElement((ushort)DataGridTag.NMSLIB_GET_SYSCONFIG_RESPONSE, 1, new byte[] { 3 }));
                    this.DataGridRequestProcessCompleted(this, new DataGridEventArgs(elements, DataGridCommand.DataGridRequest));
                }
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
                // Makes no request; it closes the window the same way cancel does.
                this.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private void btnCancel_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }
}
