/*
 * Turns a bound string into a text brush: red when the string begins with "Alarm", black
 * otherwise. Converting back is not supported.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace nms_usercontrol_libs.src {
    /// <summary>
    /// 用于Common中的RightControlBar用户列表
    /// 警告告警与不告警情况下的文本颜色
    /// </summary>
    public class AlarmConverter : IValueConverter {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            string str = (string)value;
            // The prefix test is case-sensitive, so "Alarm3" turns red while "alarm3" stays black.
            Color color=(str.StartsWith("Alarm") ? Colors.Red : Colors.Black);
            return new SolidColorBrush(color);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            throw new NotSupportedException();
        }
    }
}
