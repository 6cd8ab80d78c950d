/*
 * Lets the user pick three .wav files, one each for major, minor and warning sounds, and turn
 * sound on or off. The constructor seeds the three full paths from an incoming
 * SystemParametersArgs and shows only each file's name. The browse handlers replace a path and its
 * displayed name. On OK, a new SystemParametersArgs built from the stored paths and the checkbox
 * state goes to SystemParametersEventCompleted subscribers, and then the window closes. Cancel
 * closes the window without raising the event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using nms_usercontrol_libs.src;

namespace omc.src
{
    /// <summary>
    /// SystemParameterDialog.xaml 的交互逻辑
    /// </summary>
    public partial class SystemParameterDialog : Window
    {
        /// <summary>
        /// Full paths are kept separately from the text boxes, which show only the file name. These
        /// fields, not the box text, are what OK sends.
        /// </summary>
        private string majorPath;
        private string minorPath;
        private string warningPath;
        public event SystemParametersEventHandler SystemParametersEventCompleted;

        public SystemParameterDialog(SystemParametersArgs args)
        {
            InitializeComponent();

            int index = 0;

            // The full path is kept even when it contains no backslash. In that case this
            // constructor does not set the text box at all.
            majorPath = args.MajorText;
            string fileName = args.MajorText;
            index = fileName.LastIndexOf("\\");
            if (index >= 0)
            {
                // Example: for C:\Sounds\alarm.wav the last backslash is at index 9 and the length
                // is 19, so Substring(10, 9) yields alarm.wav.
                fileName = fileName.Substring(index + 1, fileName.Length - index - 1);
                majorPathTextBox.Text = fileName;
            }

            fileName = args.MinorText;
            minorPath = args.MinorText;
            index = fileName.LastIndexOf("\\");
            if (index >= 0)
            {
                fileName = fileName.Substring(index + 1, fileName.Length - index - 1);
                minorPathTextBox.Text = fileName;
            }

            fileName = args.WarningText;
            warningPath = args.WarningText;
            index = fileName.LastIndexOf("\\");
            if (index >= 0)
            {
                fileName = fileName.Substring(index + 1, fileName.Length - index - 1);
                warningPathTextBox.Text = fileName;
            }

            // IsOpenSound is a plain bool, so the checkbox starts either checked or unchecked.
            boxOpenSound.IsChecked = args.IsOpenSound;
        }

        /// <summary>
        /// The three browse handlers differ only in which path field and text box they update. A
        /// cancelled file dialog leaves both unchanged.
        /// </summary>
        private void btnMajor_ClickHandler(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // Only .wav files are listed. With a single filter pair, that pair is the one in
            // effect regardless of FilterIndex.
            openFileDialog.Filter = "Sound Files (*.wav) | *.wav";
            openFileDialog.Title = "Open Sound File";
            openFileDialog.FilterIndex = 0;
            // RestoreDirectory makes the dialog put the current directory back after it closes.
            openFileDialog.RestoreDirectory = true;
            if (openFileDialog.ShowDialog() == true)
            {
                // The path is stored before the name is extracted, so it changes even when the
                // text box update is skipped for lack of a backslash.
                majorPath = openFileDialog.FileName;
                int index = 0;
                string fileName = majorPath;
                index = fileName.LastIndexOf("\\");
                if (index >= 0)
                {
                    fileName = fileName.Substring(index + 1, fileName.Length - index - 1);
                    majorPathTextBox.Text = fileName;
                }
            }
        }

        private void btnMinor_ClickHandler(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Sound Files (*.wav) | *.wav";
            openFileDialog.Title = "Open Sound File";
            openFileDialog.FilterIndex = 0;
            openFileDialog.RestoreDirectory = true;
            if (openFileDialog.ShowDialog() == true)
            {
                minorPath = openFileDialog.FileName;
                int index = 0;
                string fileName = minorPath;
                index = fileName.LastIndexOf("\\");
                if (index >= 0)
                {
                    fileName = fileName.Substring(index + 1, fileName.Length - index - 1);
                    minorPathTextBox.Text = fileName;
                }
            }
        }

        private void btnWarning_ClickHandler(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Sound Files (*.wav) | *.wav";
            openFileDialog.Title = "Open Sound File";
            openFileDialog.FilterIndex = 0;
            openFileDialog.RestoreDirectory = true;
            if (openFileDialog.ShowDialog() == true)
            {
                warningPath = openFileDialog.FileName;
                int index = 0;
                string fileName = warningPath;
                index = fileName.LastIndexOf("\\");
                if (index >= 0)
                {
                    fileName = fileName.Substring(index + 1, fileName.Length - index - 1);
                    warningPathTextBox.Text = fileName;
                }
            }
        }

        private void btnOk_ClickHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SystemParametersEventCompleted != null)
                {
                    // The checkbox state is read only when someone is subscribed.
                    bool isOpenSound = boxOpenSound.IsChecked.Value;
                    // Full paths go out, not the displayed file names. Any path the user did not
                    // browse for is the one passed to the constructor.
                    SystemParametersEventCompleted(this, new SystemParametersArgs(isOpenSound, majorPath, minorPath, warningPath));
                }
                // Close runs after the event, so an exception from a subscriber skips it and the
                // dialog stays open.
                this.Close();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Closes without raising SystemParametersEventCompleted, so any paths picked in this
        /// session are discarded.
        /// </summary>
        private void btnCancel_ClickHandler(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }

    /// <summary>
    /// Carries the sound toggle and three sound file paths. Its fields change only through a
    /// constructor or Copy, and the parameterless constructor leaves the paths null and sound off.
    /// </summary>
    public class SystemParametersArgs
    {
        private bool _isOpenSound;
        private string _majorText;
        private string _minorText;
        private string _warningText;

        public bool IsOpenSound
        {
            get { return _isOpenSound; }
        }

        public string MajorText
        {
            get { return _majorText; }
        }

        public string MinorText
        {
            get { return _minorText;}
        }

        public string WarningText
        {
            get { return _warningText; }
        }

        public SystemParametersArgs()
        { }

        public SystemParametersArgs(bool isSound, string major, string minor, string warning)
        {
            _majorText = major;
            _minorText = minor;
            _warningText = warning;
            _isOpenSound = isSound;
        }

        /// <summary>
        /// Overwrites all four values with those of other, so an existing holder can be updated in
        /// place. other must not be null, since its properties are read directly.
        /// </summary>
        public void Copy(SystemParametersArgs other)
        {
            _majorText = other.MajorText;
            _minorText = other.MinorText;
            _warningText = other.WarningText;
            _isOpenSound = other.IsOpenSound;
        }
    }
}
