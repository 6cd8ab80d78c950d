/*
 * Declares the delegate for data-grid request handlers, which receive DataGridEventArgs.
 */
using nms_datatype_lib;

namespace nms_usercontrol_libs.src
{
    public delegate void DataGridRequestProcessHandler(object sender, DataGridEventArgs e);
}
