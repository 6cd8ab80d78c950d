/*
 * Declares the tree-view request delegate, whose handlers receive TreeViewEventArgs through a
 * parameter named r.
 */
namespace nms_usercontrol_libs.src
{
    public delegate void TreeViewRequestProcessHandler(object sender, TreeViewEventArgs r);
}
