/*
 * Event data for a paging request: a settable cancel flag plus the lowest and highest page index
 * the request covers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using nms_database_lib;

namespace nms_usercontrol_libs
{
    public class DataPageEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Set Cancel.
        /// </summary>
        public Boolean isCancel { get; set; }
        public int maxPageIndex { get; set; }
        public int minPageIndex { get; set; }
    }
}
