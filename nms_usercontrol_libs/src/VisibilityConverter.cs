/*
 * Maps a bool to Visibility with the sense inverted: true hides the element but keeps its layout
 * space, and false shows it. Converting back throws.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace nms_usercontrol_libs.src {
    public class VisibilityConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // A null or non-bool value makes this cast throw.
            bool status = (bool)value;            
            return status ? Visibility.Hidden : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            throw new NotSupportedException();
        }
    }
}
