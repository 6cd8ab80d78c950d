/*
 * Event data that reports which page index is current after paging.
 */
using System.Windows;
using System.Windows.Controls;

namespace nms_usercontrol_libs
{
    public class DataPagedEventArgs : RoutedEventArgs
    {
        public int CurrentPageIndex { get; set; }
    }
}
