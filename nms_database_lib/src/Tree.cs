using System;
using System.Linq;

namespace nms_database_lib
{
    /// <summary>
    /// One navigation tree node. NodePID refers to the parent's NodeID, NodeType tells which kind
    /// of node it is, and Order sets sibling order.
    /// </summary>
    public class Tree
    {
        /// <summary>
        /// 表内ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 排序号
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// 节点类型
        /// </summary>
        public int NodeType { get; set; }

        /// <summary>
        /// 节点ID
        /// </summary>
        public int NodeID { get; set; }

        /// <summary>
        /// 节点父ID
        /// </summary>
        public int NodePID { get; set; }

        /// <summary>
        /// 节点名称
        /// </summary>
        public String DispName { get; set; }

        /// <summary>
        /// 节点创建构造函数
        /// </summary>
        public Tree()
        { }

        /// <summary>
        /// 节点创建构造函数
        /// </summary>
        /// <param name="id">表内ID</param>
        /// <param name="nodeType">节点类型</param>
        /// <param name="nodeId">节点ID</param>
        /// <param name="nodePid">节点父ID</param>
        /// <param name="order">排序号</param>
        /// <param name="dispName">节点名称</param>
        public Tree(int id, int nodeType, int nodeId, int nodePid, int order, String dispName)
        {
            // The argument order is id, type, nodeId, parentId, order, name; all five leading
            // arguments are ints, so a mistake here still compiles.
            ID = id;
            Order = order;
            NodeID = nodeId;
            NodePID = nodePid;
            NodeType = nodeType;
            DispName = dispName;
        }

        /// <summary>
        /// 节点创建构造函数
        /// </summary>
        /// <param name="nodeType">节点类型</param>
        /// <param name="nodeId">节点ID</param>
        /// <param name="nodePid">节点父ID</param>
        /// <param name="order">排序号</param>
        /// <param name="dispName">节点名称</param>
        public Tree(int nodeType, int nodeId, int nodePid, int order, String dispName)
        {
            // ID stays 0 for nodes not yet stored in the table.
            Order = order;
            NodeID = nodeId;
            NodePID = nodePid;
            NodeType = nodeType;
            DispName = dispName;
        }

        /// <summary>
        /// 复制函数
        /// </summary>
        /// <param name="other">目标对象</param>
        public void Copy(Tree other)
        {
            // Copies every field, including ID, so after the call this instance refers to the same
            // table row as other.
            ID = other.ID;
            Order = other.Order;
            NodeID = other.NodeID;
            NodePID = other.NodePID;
            NodeType = other.NodeType;
            DispName = other.DispName;
        }

        /// <summary>
        /// 克隆函数
        /// </summary>
        /// <returns>克隆体</returns>
        public Tree Clone()
        {
            // Arguments must follow the constructor order, with type before node ID and Order
            // fifth, not in property order.
            return new Tree(this.ID, this.NodeType, this.NodeID, this.NodePID, this.Order, this.DispName);
        }
    }
}
