/*
 * Shows one value as a switch, a combo box or a text box, picked from a type string. TextType is
 * parsed with TypeParser against the EnumObjectList entries. A BOOL type naming one of five word
 * pairs shows the switch, any other BOOL type shows the combo box, and every other type shows the
 * text box, while Readonly forces a grey text box. Text holds the shared value: each editor writes
 * into it, and for word-pair types it sets IsChecked, which moves the switch and raises Checked or
 * UnChecked. Text is only pushed into an editor that is already visible, so TextType has to be set
 * before Text arrives.
 */
using nms_datatype_lib;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace nms_usercontrol_libs.src
{
    public partial class MultiCellComponent : UserControl
    {
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof(bool), typeof(MultiCellComponent), new PropertyMetadata(false, OnIsCheckedChanged));

        public static readonly DependencyProperty TextTypeProperty =
            DependencyProperty.Register("TextType", typeof(string), typeof(MultiCellComponent), new PropertyMetadata(null, OnTextTypeChanged));

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(MultiCellComponent), new PropertyMetadata(null, OnTextChanged));

        public static readonly DependencyProperty ReadonlyProperty =
            DependencyProperty.Register("Readonly", typeof(bool), typeof(MultiCellComponent), new PropertyMetadata(false, OnReadonlyChanged));

        /// <summary>
        /// Choices for the combo box that BOOL types without a word pair use; OnItemsSourceChanged
        /// hands the list to that combo box.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(List<string>), typeof(MultiCellComponent), new PropertyMetadata(null, OnItemsSourceChanged));
        public MultiCellComponent()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Raised only from OnIsCheckedChanged, after the switch picture is updated. WPF calls that
        /// callback only when the value actually changes, so setting the same value again raises
        /// neither event.
        /// </summary>
        public event RoutedEventHandler Checked;
        public event RoutedEventHandler UnChecked;
        public bool IsChecked
        {
            set { SetValue(IsCheckedProperty, value); }
            get { return (bool)GetValue(IsCheckedProperty); }
        }
        public string TextType
        {
            set { SetValue(TextTypeProperty, value); }
            get { return (string)GetValue(TextTypeProperty); }
        }

        public string Text
        {
            set { SetValue(TextProperty, value); }
            get { return (string)GetValue(TextProperty); }
        }
        public bool Readonly
        {
            set { SetValue(ReadonlyProperty, value); }
            get { return (bool)GetValue(ReadonlyProperty); }
        }
        public List<string> ItemsSource
        {
            set { SetValue(ItemsSourceProperty, value); }
            get { return (List<string>)GetValue(ItemsSourceProperty); }
        }
        private static void OnIsCheckedChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as MultiCellComponent).OnIsCheckedChanged(args);
        }

        private void OnIsCheckedChanged(DependencyPropertyChangedEventArgs args)
        {
            // When on, the fill shows and slideBorder moves to the right edge; when off, the fill
            // collapses and slideBorder moves to the left.
            fillRectangle.Visibility = IsChecked ? Visibility.Visible : Visibility.Collapsed;
            slideBorder.HorizontalAlignment = IsChecked ? HorizontalAlignment.Right : HorizontalAlignment.Left;


            if (IsChecked && Checked != null)
            {
                Checked(this, new RoutedEventArgs());
            }

            if (!IsChecked && UnChecked != null)
            {
                UnChecked(this, new RoutedEventArgs());
            }
        }

        private static void OnTextTypeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as MultiCellComponent).OnTextTypeChanged(args);
        }

        /// <summary>
        /// Readonly is read at the time of this call; setting Readonly later to true switches the
        /// cell back to a text box, and setting it to false runs this again.
        /// </summary>
        private void OnTextTypeChanged(DependencyPropertyChangedEventArgs args)
        {
            if (Readonly == false)
            {
                // Reads the property directly rather than from args, because OnReadonlyChanged
                // also calls this method, and there args describe Readonly.
                string type = (string)GetValue(TextTypeProperty);
                EnumObjectList enumList = new EnumObjectList();
                TypeParser parser = new TypeParser(type, enumList.ToArray());
                DataType datatype = parser.Type;

                // Example: a BOOL type containing "OnOff" hides both editors, so the switch is the
                // only input. A BOOL type without a known pair gets the combo box, which is fed by
                // ItemsSource.
                if (datatype == DataType.BOOL)
                {                   
                    if (type.IndexOf("YesNo") >= 0 ||
                       type.IndexOf("EnableDisable") >= 0 ||
                       type.IndexOf("AlarmNormal") >= 0 ||
                       type.IndexOf("OnOff") >= 0 ||
                       type.IndexOf("OpenClose") >= 0)
                    {
                        ToggleTextBox.Visibility = Visibility.Hidden;
                        ToggleComboBox.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        ToggleTextBox.Visibility = Visibility.Hidden;
                        ToggleComboBox.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    ToggleTextBox.Visibility = Visibility.Visible;
                    ToggleComboBox.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                // Readonly wins over TextType here: the text box is locked and shown whatever
                // editor the type would pick.
                ToggleTextBox.IsReadOnly = Readonly;
                ToggleTextBox.Visibility = Visibility.Visible;
                ToggleComboBox.Visibility = Visibility.Hidden;
            }
        }

        private static void OnTextChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as MultiCellComponent).OnTextChanged(args);
        }

        private void OnTextChanged(DependencyPropertyChangedEventArgs args)
        {
            EnumObjectList enumList = new EnumObjectList();
            TypeParser parser = new TypeParser(this.TextType, enumList.ToArray());
            DataType datatype = parser.Type;

            // The word pairs are tested in this order, and the first match wins. The on-word is
            // searched for in Text, so with "OnOff" a Text of "On" checks the switch and "Off"
            // clears it, because "Off" does not contain "On".
            if (datatype == DataType.BOOL)
            {
                if (this.TextType.IndexOf("YesNo") >= 0)
                {
                    IsChecked = Text.IndexOf("Yes") >= 0 ? true : false;
                }
                else if (this.TextType.IndexOf("EnableDisable") >= 0)
                {
                    IsChecked = Text.IndexOf("Enable") >= 0 ? true : false;
                }
                else if (this.TextType.IndexOf("AlarmNormal") >= 0)
                {
                    IsChecked = Text.IndexOf("Alarm") >= 0 ? true : false;
                }
                else if (this.TextType.IndexOf("OnOff") >= 0)
                {
                    IsChecked = Text.IndexOf("On") >= 0 ? true : false;
                }
                else if (this.TextType.IndexOf("OpenClose") >= 0)
                {
                    IsChecked = Text.IndexOf("Open") >= 0 ? true : false;
                }
                else
                {
                    // Only a BOOL type without a word pair reaches this branch. The value goes
                    // into the combo box only while it is the shown editor.
                    if (ToggleComboBox.Visibility == Visibility.Visible)
                    {
                        ToggleComboBox.SelectedValue = Text;
                    }
                }
            }
            else
            {
                // Pushing Text into the text box can raise its TextChanged, which writes the same
                // string back to Text. WPF skips the change callback for an unchanged value, so
                // this does not loop.
                if (ToggleTextBox.Visibility == Visibility.Visible)
                {
                    ToggleTextBox.Text = Text;
                }

                if (ToggleComboBox.Visibility == Visibility.Visible)
                {
                    ToggleComboBox.Text = Text;
                }
            }
        }

        private static void OnReadonlyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as MultiCellComponent).OnReadonlyChanged(args);
        }

        /// <summary>
        /// A read-only cell is a grey text box. A change back to false restores the text box's
        /// own background and the editor that TextType picks.
        /// </summary>
        private void OnReadonlyChanged(DependencyPropertyChangedEventArgs args)
        {
            ToggleTextBox.IsReadOnly = Readonly;
            if (Readonly == false)
            {
                ToggleTextBox.ClearValue(Control.BackgroundProperty);
                OnTextTypeChanged(args);
                return;
            }
            // With the text box forced visible, the mouse handler no longer flips the switch until
            // Readonly goes back to false.
            ToggleTextBox.Background = Brushes.LightGray;

            ToggleTextBox.Visibility = Visibility.Visible;
            ToggleComboBox.Visibility = Visibility.Hidden;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs args)
        {
            // Marked handled so that routed handlers further up do not act on this click.
            args.Handled = true;
            // This is flipped only while the switch shows, that is when both editors are hidden.
            // It comes first so Checked or UnChecked fires before the matching word is written.
            // That write re-enters OnTextChanged, which sets IsChecked to the value it already has.
            if (ToggleTextBox.Visibility != Visibility.Visible && ToggleComboBox.Visibility != Visibility.Visible)
                this.IsChecked = !this.IsChecked;
            // For word-pair types Text is rewritten from the current IsChecked. For example,
            // "EnableDisable" turned on writes "Enable", and turned off writes "Disable".
            EnumObjectList enumList = new EnumObjectList();
            TypeParser parser = new TypeParser(this.TextType, enumList.ToArray());
            DataType datatype = parser.Type;

            if (datatype == DataType.BOOL)
            {
                if (this.TextType.IndexOf("YesNo") >= 0)
                {
                    Text = IsChecked ? "Yes" : "No";
                }
                else if (this.TextType.IndexOf("EnableDisable") >= 0)
                {
                    Text = IsChecked ? "Enable" : "Disable";
                }
                else if (this.TextType.IndexOf("AlarmNormal") >= 0)
                {
                    Text = IsChecked ? "Alarm" : "Normal";
                }
                else if (this.TextType.IndexOf("OnOff") >= 0)
                {
                    Text = IsChecked ? "On" : "Off";
                }
                else if (this.TextType.IndexOf("OpenClose") >= 0)
                {
                    Text = IsChecked ? "Open" : "Close";
                }
            }

            // The base handler runs last, when Text already holds the new word.
            base.OnMouseLeftButtonUp(args);
        }

        private static void OnItemsSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as MultiCellComponent).OnItemsSourceChanged(args);
        }
        private void OnItemsSourceChanged(DependencyPropertyChangedEventArgs args)
        {
            // A new list replaces the combo box's choices; the selection is not set again from
            // Text here.
            ToggleComboBox.ItemsSource = ItemsSource;
        }


        private void ToggleTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each edit in the text box updates Text, and through it runs OnTextChanged.
            this.Text = this.ToggleTextBox.Text;
        }

        private void ToggleComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedValue as string gives null when nothing is selected or the value is not a
            // string, so Text can become null here.
            this.Text = this.ToggleComboBox.SelectedValue as string;
        }
    }
}
