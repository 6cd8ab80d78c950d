/*
 * Declares the event delegates for button clicks and for communication-port, enumeration and LAN
 * configuration events, each paired with its own argument type.
 */
using nms_datatype_lib;
using System;

namespace nms_usercontrol_libs.src
{
    public delegate void ButtonClickEventHandler(object sender, EventArgs e);
    public delegate void ComConfigEventHandler(object sender, ComConfigEventArgs e);
    public delegate void EnumEventHandler(object sender, EnumEventArgs e);
    public delegate void LanConfigEventHandler(object sender, LanConfigEventArgs e);

}
