using System;
using System.Data.Common;

namespace nms_database_lib {
    /// <summary>
    /// DispName is index 5; members must stay in column order.
    /// </summary>
    enum TreeColumn {
        ID,
        NodeType,
        NodeID,
        NodePID,
        NodeOrder,
        DispName
    };

    /// <summary>
    /// Values run 0 to 3 in declared order, Type being 0.
    /// </summary>
    public enum TreeNodeType {
        Type,
        AreaType,
        BtsType,
        SiteType,
        // Names the callers use; Folder is the tree's root, handled as the area with NodeID 0.
        None = Type, Area = AreaType, BST = BtsType, Site = SiteType, Folder = AreaType
    }; // 树节点类型

    public enum eTreeType { ARE = 1, BTS, SITE };
}
