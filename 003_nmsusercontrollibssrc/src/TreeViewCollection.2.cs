using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using nms_database_lib;

namespace nms_usercontrol_libs.src
{
    /// <summary>
    /// Tree of nodes built from flat records, where a record's NodePID links it to its parent's ID.
    /// </summary>
    public class TreeViewCollection : ObservableCollection<PropertyNodeItem>
    {
        public TreeViewCollection()
            : base()
        { }

        public TreeViewCollection(List<Tree> treeList)
        {
            CreateGenericSiteModelData(treeList);
        }        

        /// <summary>
        /// Keeps the input order of the records. Each call scans the whole list, so building a tree
        /// of n records takes about n squared comparisons.
        /// </summary>
        private List<Tree> GetChildrenNodeItems(List<Tree> treeList, int id)
        {
            List<Tree> childrenTreeList = new List<Tree>();
            foreach (Tree nodeItem in treeList)
            {
                if (nodeItem.NodePID == id)
                {
                    childrenTreeList.Add(nodeItem);
                }
            }
            return childrenTreeList;
        }

        /// <summary>
        /// Searches every level depth-first and skips null entries.
        /// </summary>
        private bool PropertyNodeExsits(List<PropertyNodeItem> nodeList, int id)
        {
            bool IsExsits = false;
            foreach (PropertyNodeItem nodeItem in nodeList) 
            {
                if(nodeItem != null)
                {
                    if (nodeItem.Id == id)
                    {
                        return true;
                    }
                    else
                    {
                        if (nodeItem.Children.Count > 0)
                        {
                            IsExsits = PropertyNodeExsits(nodeItem.Children, id);
                            if (IsExsits == true)
                            {
                                return true;
                            }
                        }
                       
                    }
                }
                
            }
            return IsExsits;
        }

        /// <summary>
        /// Recurses once per level, so parent links must not form a cycle, or the recursion never
        /// ends.
        /// </summary>
        private void ShowChildrenNodeToTreeView(List<Tree> treeList, PropertyNodeItem element)
        {
            try
            {
                List<Tree> childrens = GetChildrenNodeItems(treeList, element.Id);

                foreach (Tree item in childrens)
                {
                    PropertyNodeItem propertyNodeItem = new PropertyNodeItem() { Id = item.ID, DisplayName = item.DispName, NodeId = item.NodeID, NodeType = item.NodeType };
                    SetTreeViewNodeIcon(propertyNodeItem);
                    element.Children.Add(propertyNodeItem);
                    this.ShowChildrenNodeToTreeView(treeList, propertyNodeItem);                     
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Node types other than 1, 2 and 3 keep whatever Icon they already had.
        /// </summary>
        private void SetTreeViewNodeIcon(PropertyNodeItem nodeItem)
        {
            if (nodeItem.NodeType == 3)
            {
                // Pack URI to a resource compiled into this assembly.
                nodeItem.Icon = "/nms_usercontrol_libs;component/images/repeater_16.png";
            }
            else if (nodeItem.NodeType == 1)
            {
                nodeItem.Icon = "/nms_usercontrol_libs;component/images/city_16.png";
            }
            else if (nodeItem.NodeType == 2)
            {
                nodeItem.Icon = "/nms_usercontrol_libs;component/images/bts_16.png";
            }
        }

        /// <summary>
        /// A record becomes a root only if no node with its ID is already in the tree. So a record
        /// listed after its parent is placed only under that parent.
        /// </summary>
        public void CreateGenericSiteModelData(List<Tree> treeList)
        {    
                foreach (Tree item in treeList)
                {
                    if(item != null)
                    {
                        // Copies the roots into a List because the search takes a List, not the
                        // collection.
                        if (!PropertyNodeExsits(Items.ToList(), item.ID))
                        {
                            PropertyNodeItem propertyNodeItem = new PropertyNodeItem() { Id = item.ID, DisplayName = item.DispName, NodeId = item.NodeID, NodeType = item.NodeType };
                            SetTreeViewNodeIcon(propertyNodeItem);
                            this.Items.Add(propertyNodeItem);
                            List<Tree> childrens = GetChildrenNodeItems(treeList, item.ID);

                            foreach (Tree ch in childrens)
                            {
                                PropertyNodeItem chpropertyNodeItem = new PropertyNodeItem() { Id = ch.ID, NodeId = ch.NodeID, NodeType = ch.NodeType, DisplayName = ch.DispName};
                                SetTreeViewNodeIcon(chpropertyNodeItem);
                                propertyNodeItem.Children.Add(chpropertyNodeItem);
                                this.ShowChildrenNodeToTreeView(treeList, chpropertyNodeItem);
                            }
                        }                        
                    }
                }            
        }
    }
}
