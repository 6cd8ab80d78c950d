/*
 * Builds an observable forest of PropertyNodeItem from a flat List<Tree>, where a node's children
 * are the entries whose NodePID equals its ID. CreateGenericSiteModelData walks the list in order,
 * makes each entry not already placed into a root, and attaches its descendants recursively
 * through ShowChildrenNodeToTreeView. PropertyNodeExists searches the whole built tree, so an
 * entry already placed as a descendant is not repeated as a root. SetTreeViewNodeIcon picks each
 * node's icon from its NodeType.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using nms_database_lib;

namespace nms_usercontrol_libs.src
{
    public class TreeViewCollection : ObservableCollection<PropertyNodeItem>
    {
        public TreeViewCollection()
        { }

        /// <summary>
        /// Builds the tree at once, whereas the empty constructor leaves that to a later
        /// CreateGenericSiteModelData call.
        /// </summary>
        public TreeViewCollection(List<Tree> treeList)
        {
            CreateGenericSiteModelData(treeList);
        }

        /// <summary>
        /// Linear scan that keeps list order. It runs once per node, so the work grows with the
        /// square of the list size.
        /// </summary>
        private List<Tree> GetChildrenNodeItems(List<Tree> treeList,int id)
        {
            List<Tree> childrenTree = new List<Tree>();
            foreach (Tree element in treeList)
            {
                if(element.NodePID == id)
                {
                    childrenTree.Add(element);
                }
            }
            
            return childrenTree;
        }

        /// <summary>
        /// Depth-first search over the given nodes and all their descendants. It returns true at
        /// the first node whose Id matches and skips null entries.
        /// </summary>
        private bool PropertyNodeExists(List<PropertyNodeItem> nodeList, int id)
        {
            bool found = false;
            foreach (PropertyNodeItem element in nodeList)
            {
                if(element != null)
                {
                    if(element.Id == id)
                    {
                        return true;
                    }
                    else
                    {
                        if(element.Children.Count > 0 )
                        {
                            found = PropertyNodeExists(element.Children, id);
                            if(found)
                            {
                                return true;
                            }
                        }
                    }
                }
            }//end foreach

            return found;
        }

        private void ShowChildrenNodeToTreeView(List<Tree> treeList, PropertyNodeItem element)
        {
            try
            {
                // Attaches the direct children of element and recurses into each, so the whole
                // subtree below it is built.
                List<Tree> childList= GetChildrenNodeItems(treeList, element.Id);

                PropertyNodeItem newChild;
                foreach (var item in childList)
                {
                    newChild = new PropertyNodeItem()
                    {
                        Id          = item.ID,                
                        DisplayName = item.DispName,          
                        NodeId      = item.NodeID,            
                        NodeType    = item.NodeType,          
                    };

                    SetTreeViewNodeIcon(newChild);
                    element.Children.Add(newChild);
                    ShowChildrenNodeToTreeView(treeList, newChild);
                }
            }
            catch(Exception ex)
            {
                // An exception ends only this call's loop. Nodes already attached stay, the
                // calling level carries on, and the message goes to the console.
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Area, BTS and site nodes map to the city, bts and repeater icons. Any other type leaves
        /// Icon unset.
        /// </summary>
        private void SetTreeViewNodeIcon(PropertyNodeItem nodeItem)
        {
            switch (nodeItem.NodeType)
            {
                case (int)TreeNodeType.BST:
                    {
                        nodeItem.Icon = "/nms_usercontrol_libs;component/images/bts_16.png";
                    }
                    break;
                case (int)TreeNodeType.Area:
                    {
                        nodeItem.Icon = "/nms_usercontrol_libs;component/images/city_16.png";
                    }
                    break;
                case (int)TreeNodeType.Site:
                    {
                        nodeItem.Icon = "/nms_usercontrol_libs;component/images/repeater_16.png";
                    }
                    break;
            }
        }

        public void CreateGenericSiteModelData(List<Tree> treeList)
        {
            foreach (Tree element in treeList)
            {
                if(element != null)
                {
                    // The folder entry, with NodeID 0, is never shown as a root.
                    if(element.NodeType == (int)TreeNodeType.Folder && element.NodeID == 0)
                    {
                        continue;
                    }

                    // Items.ToList takes a fresh snapshot of the roots for each entry. Entries
                    // must come after their ancestors: one listed before its parent is made a root
                    // first and is then added again under that parent.
                    if(PropertyNodeExists(Items.ToList<PropertyNodeItem>(), element.ID))
                    {
                        continue;
                    }

                    PropertyNodeItem parentNode = new PropertyNodeItem()
                    {
                        Id          = element.ID,                
                        DisplayName = element.DispName,          
                        NodeId      = element.NodeID,            
                        NodeType    = element.NodeType,          
                    };

                    SetTreeViewNodeIcon(parentNode);
                    Items.Add(parentNode);
                    // The direct children are added here, and each child's own subtree is built
                    // through ShowChildrenNodeToTreeView.
                    List<Tree> childList = GetChildrenNodeItems(treeList, element.ID);
                    PropertyNodeItem childNode;
                    foreach (Tree item in childList)
                    {
                        childNode = new PropertyNodeItem()
                        {
                            Id          = item.ID,
                            NodeId      = item.NodeID,
                            NodeType    = item.NodeType,
                            DisplayName = item.DispName,
                        };
                        
                        SetTreeViewNodeIcon(childNode);
                        parentNode.Children.Add(childNode);
                        ShowChildrenNodeToTreeView(treeList, childNode);
                    }
                }//end if
            }//end foearch
        }        
    }
}
