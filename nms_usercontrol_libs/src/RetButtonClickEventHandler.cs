/*
 * Declares a click delegate whose handlers return a bool; when several handlers subscribe,
 * invoking it yields only the last handler's result.
 */
using System;

namespace nms_usercontrol_libs.src
{
    public delegate bool RetButtonClickEventHandler(object sender, EventArgs e);
}
