using System.Collections.Generic;

namespace nms_usercontrol_libs.src
{
    /// <summary>
    /// One node of the site tree: the Tree row's ID, display name, NodeID and node type, the icon's
    /// pack URI, the child nodes, and in Tag the TreeViewItem it hangs under.
    /// </summary>
    public class PropertyNodeItem
    {
        public int Id { get; set; }

        public string DisplayName { get; set; }

        public int NodeId { get; set; }

        public int NodeType { get; set; }

        public string Icon { get; set; }

        public bool IsExpand { get; set; }

        public object Tag { get; set; }

        public List<PropertyNodeItem> Children { get; set; }

        public PropertyNodeItem()
        {
            Children = new List<PropertyNodeItem>();
        }
    }
}
