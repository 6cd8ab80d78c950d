/*
 * Declares the user-login click delegate, whose handlers receive UserEventArgs.
 */
using nms_datatype_lib;

namespace nms_usercontrol_libs.src
{
    public delegate void UserLoginClickEventHandler(object sender, UserEventArgs e);
}
