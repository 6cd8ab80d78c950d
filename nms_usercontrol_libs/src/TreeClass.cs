/*
 * Holds tree-view event arguments and a set of byte constants. TreeViewEventArgs carries an id, a
 * node id and a node type, fixed in its constructor because the setters are private.
 */
using nms_database_lib;
using nms_datatype_lib;
using System;

namespace nms_usercontrol_libs.src
{
    public class TreeViewEventArgs : EventArgs
    {
        private int _id;
        private int _nodeId;
        private TreeNodeType _nodeType;
        public int Id
        {
            get { return _id; }
            private set { _id = value; }
        }
        public int NodeId
        {
            get { return _nodeId; }
            private set { _nodeId = value; }
        }
        public TreeNodeType NodeType
        {
            get { return _nodeType; }
            private set { _nodeType = value; }
        }
        public TreeViewEventArgs(int id, int nodeId, TreeNodeType type)
        {
            this.Id = id;
            this.NodeId = nodeId;
            this.NodeType = type;
        }
    }

    public class TreeViewClass
    {
        #region 基本屬性
        /// <summary>
        /// 主機
        /// </summary>
        public const byte Host = 0;

        public const byte Single = 255;

        /// <summary>
        /// SlaveMin and SlaveMax bound slave numbers to 1 through 254, so they never collide with
        /// Host at 0 or Single at 255.
        /// </summary>
        public const byte SlaveMin = 1;

        public const byte SlaveMax = 254;
        #endregion

    }
}
