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
        SiteType
    }; // 树节点类型
}
