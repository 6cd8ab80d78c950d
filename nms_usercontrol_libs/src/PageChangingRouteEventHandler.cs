/*
 * Declares the page-changing route delegate, whose handlers receive DataPageEventArgs rather than
 * DataPagedEventArgs.
 */
namespace nms_usercontrol_libs.src
{
    public delegate void PageChangingRouteEventHandler(object sender, DataPageEventArgs e);
}
