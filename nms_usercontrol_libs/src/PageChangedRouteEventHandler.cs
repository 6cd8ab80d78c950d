/*
 * Declares the page-changed route delegate, whose handlers receive DataPagedEventArgs.
 */
namespace nms_usercontrol_libs.src
{
    public delegate void PageChangedRouteEventHandler(object sender, DataPagedEventArgs e);
}
