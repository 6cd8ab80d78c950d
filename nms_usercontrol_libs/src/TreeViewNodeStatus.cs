/*
 * Declares the four status values a tree view node can have: normal, alarm, warning and unlink.
 */
using nms_datatype_lib;

namespace nms_usercontrol_libs.src
{
    public enum TreeViewNodeStatus
    {
        Normal = 0,
        Alarm = 1,
        Warning = 2,
        Unlink = 3
    }
}
