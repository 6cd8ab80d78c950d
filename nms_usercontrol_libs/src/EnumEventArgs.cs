/*
 * Event data holding one name string, set at construction and read-only afterwards.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using nms_datatype_lib;

namespace nms_usercontrol_libs.src
{
    public class EnumEventArgs:EventArgs
    {
        private String _name;

        public String Name
        {
            get { return _name; }
        }

        public EnumEventArgs(String name)
        {
            _name = name;
        }
    }
}
