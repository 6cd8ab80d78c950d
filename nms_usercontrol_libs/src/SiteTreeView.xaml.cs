/*
 * Shows the site hierarchy read from the database as a WPF tree under one fixed "Site List" root,
 * and turns user actions on its nodes into events for the hosting code. Each tree item carries a
 * PropertyNodeItem in its Tag, and AddNode stores the parent item back in that model's Tag, so
 * model and view point at each other. Loading turns database rows into top-level nodes through
 * TreeViewCollection. It adds each node under the root with AddNode and its descendants with
 * AddNodeLoop or AddNodeLoopEx, then marks the first three levels expanded. Search, refresh and
 * delete clear the root's children and rebuild from a database list, while button and menu
 * handlers raise events for the selected node's model.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Input;
using nms_database_lib;
using nms_comm_lib;

namespace nms_usercontrol_libs.src
{
	/// <summary>
	/// Interaction logic for SiteTreeView.xaml
	/// </summary>
    
    public partial class SiteTreeView : System.Windows.Controls.UserControl
    {
        #region Event And Delegate Defined

        /// <summary>
        /// Raised when the selection changes, with the Id, NodeId and node type of the newly
        /// selected item's model; nothing is raised when that item has no model or no handler is
        /// attached.
        /// </summary>
        public event TreeViewRequestProcessHandler TreeViewAfterSelect;
        public event TreeViewRequestProcessHandler TreeViewNodeDoubleClick;             //to edit node
        /// <summary>
        /// The following events are raised by the context menu handlers below, each for the
        /// currently selected node, using the same TreeViewEventArgs fields as the selection event.
        /// </summary>
        public event TreeViewRequestProcessHandler TreeViewCopy_ClickHandler;
        public event TreeViewRequestProcessHandler TreeViewDelete_ClickHandler;
        /// <summary>
        /// Raised both by the New toolbar button and by the New Site menu item.
        /// </summary>
        public event TreeViewRequestProcessHandler TreeViewNewSite_ClickHandler;
        public event TreeViewRequestProcessHandler TreeViewNewArea_ClickHandler;
        public event TreeViewRequestProcessHandler TreeViewNewBTS_ClickHandler;
        /// <summary>
        /// Connect and Disconnect are paired with two buttons whose enabled states
        /// TreeViewContentMenuConnect keeps opposite.
        /// </summary>
        public event TreeViewRequestProcessHandler TreeViewConnect_ClickHandler;
        public event TreeViewRequestProcessHandler TreeViewDisconnect_ClickHandler;
        public event TreeViewRequestProcessHandler TreeViewGetMoids_ClickHandler;
        public event TreeViewRequestProcessHandler TreeViewProperties_ClickHandler;
        #endregion Event And Delegate Defined
        #region Construction

        public SiteTreeView()
        {
            InitializeComponent();            
            // The root is built by hand before any data is loaded, because AddNode, the initialize
            // methods and every reload take SiteListTreeView.Items[0] as the root and never
            // recreate it.
            System.Windows.Controls.TreeViewItem tn = new System.Windows.Controls.TreeViewItem();
            tn.Header = "Site List";
            
            PropertyNodeItem pni = new PropertyNodeItem();
            // AddNode recognises the root as a parent by this Id of 1 alone, so top-level nodes
            // are added by passing this model as their parent.
            pni.Id = 1;
            pni.IsExpand = true;
            pni.NodeId = 0;
            pni.NodeType = (Int32)TreeNodeType.Folder;
            tn.Tag = pni;
            SiteListTreeView.Items.Add(tn);
            // Loading has to follow adding the root, since the loaders attach everything below
            // Items[0].
            TreeViewInitializeComponent(Database.GetTreeAll());
            // The control starts with Connect enabled and Disconnect disabled.
            TreeViewContentMenuConnect(true);
        }

        #endregion Construction

        #region Update TreeView Node
        /// <summary>
        /// Depth-first search of tnParent and all its descendants for the item whose model has the
        /// same Id and the same NodeType as item; both must match, so two nodes of different types
        /// sharing an Id are told apart. Returns null when tnParent or its Tag is null, when
        /// nothing matches, or after an exception has been shown.
        /// </summary>
        private System.Windows.Controls.TreeViewItem FindNode(System.Windows.Controls.TreeViewItem tnParent, PropertyNodeItem item)
        {
            if (tnParent == null)
            {
                return null;
            }
            PropertyNodeItem pni = (PropertyNodeItem)tnParent.Tag;
            if (pni == null)
            {
                return null;
            }
            try
            {
                if ((pni.Id == item.Id) && (pni.NodeType == item.NodeType))
                {
                    return tnParent;
                }
                System.Windows.Controls.TreeViewItem treeNode = null;
                // The cast holds because this control adds TreeViewItem objects directly to Items,
                // not data objects; the first subtree that yields a match ends the loop.
                foreach (System.Windows.Controls.TreeViewItem tn in tnParent.Items)
                {
                    treeNode = FindNode(tn, item);
                    if (treeNode != null)
                    {
                        break;
                    }
                }
                return treeNode;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message+"Name: "+item.DisplayName, "Exception Prompt...");
                return null;
            }
        } 
        /// <summary>
        /// Adds child as a new TreeViewItem beneath the item holding parent. Returns 0 on success
        /// and -1 when the root is missing, child is already shown, the parent cannot be found, or
        /// an exception occurs. Callers in this class ignore the result, so a refused node is
        /// silently left out.
        /// </summary>
        public int AddNode(PropertyNodeItem child, PropertyNodeItem parent)
        {
            System.Windows.Controls.TreeViewItem tnParent = null;
            System.Windows.Controls.TreeViewItem node = (System.Windows.Controls.TreeViewItem)SiteListTreeView.Items[0];
            if (node == null)
            {
                MessageBox.Show("Root node is empty,please try again");
                return -1;
            }
            // Refuses a second copy: if any item below the root already has child's Id and
            // NodeType, nothing is added. The root itself is not checked, since the loop starts
            // from its children.
            foreach (System.Windows.Controls.TreeViewItem tn in node.Items)
            {
                tnParent = FindNode(tn, child);
                if (tnParent!=null)
                {
                    return -1;
                }
            }
            try
            {
                PropertyNodeItem pni = (PropertyNodeItem)node.Tag;
                // The root is matched on Id alone, so any parent with Id 1 resolves to the root;
                // every other parent is matched on both Id and NodeType by FindNode.
                if ((pni != null) && (pni.Id == parent.Id))
                {
                    tnParent = node;
                }
                else if (node.Items.Count <= 0)
                {
                    // With no items below the root yet, any parent falls back to the root, so the
                    // first node added always lands at top level.
                    tnParent = node;
                }
                else
                {
                    foreach (System.Windows.Controls.TreeViewItem tn in node.Items)
                    {
                        tnParent = FindNode(tn, parent);
                        if (tnParent != null)
                        {
                            break;
                        }
                    }
                }
                if (tnParent == null)
                {
                    return -1;
                }
                // Thickness(1,2,1,2) is left, top, right, bottom, giving each entry one unit of
                // side margin and two above and below.
                System.Windows.Controls.TreeViewItem treeChild = new System.Windows.Controls.TreeViewItem();
                treeChild.Header = child.DisplayName;
                treeChild.Margin = new Thickness(1,2,1,2);
                treeChild.Tag = child;
                // The model keeps its parent TreeViewItem so menuDelete_ClickHandler can later
                // remove the entry from that parent.
                child.Tag = tnParent;
                tnParent.Items.Add(treeChild);

                return 0;
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "Exception Prompt...");
                return -1;
            }
        }
        /// <summary>
        /// Adds every node of sonList under parent, depth first. Each node is added before its own
        /// children so FindNode can find it when they are added. A node refused by AddNode as a
        /// duplicate still has its children visited, and they are refused too if already shown. A
        /// null parent does nothing.
        /// </summary>
        private void AddNodeLoop(PropertyNodeItem parent, List<PropertyNodeItem> sonList)
        {
            if (parent == null)
            {
                return;
            }
            foreach (PropertyNodeItem pni in sonList)
            {
                AddNode(pni, parent);
                if ((pni.Children != null) && (pni.Children.Count > 0))
                {
                    AddNodeLoop(pni, pni.Children);
                }
            }
        }
        /// <summary>
        /// Same depth-first walk as AddNodeLoop, but a Folder node is added only when its Children
        /// list is non-empty, while other node types are always added. Example: folder A holding an
        /// empty folder B and a non-folder C gives A with only C beneath it. A folder whose only
        /// children are empty folders is still added, because only its own list is checked.
        /// </summary>
        private void AddNodeLoopEx(PropertyNodeItem parent, List<PropertyNodeItem> sonList)
        {
            if (parent == null)
            {
                return;
            }
            foreach (PropertyNodeItem pni in sonList)
            {
                if (pni.NodeType == (Int32)TreeNodeType.Folder)
                {
                    if ((pni.Children != null) && (pni.Children.Count > 0))
                    {
                        AddNode(pni, parent);
                    }
                }
                else
                {
                    AddNode(pni, parent);
                }
                if ((pni.Children != null) && (pni.Children.Count > 0))
                {
                    AddNodeLoopEx(pni, pni.Children);
                }
            }
        }
        #endregion Update TreeView Node

        #region Treeview Initialize
        /// <summary>
        /// Turns a flat list of database rows into top-level PropertyNodeItem nodes via
        /// TreeViewCollection, adds each under the root together with its subtree, then expands
        /// three levels. Callers clear the root's items first; otherwise AddNode's duplicate check
        /// would refuse every node already shown. Errors go to the console and to a message box.
        /// </summary>
        private void TreeViewInitializeComponent(List<Tree> treeList)
        {
            try
            {
                List<PropertyNodeItem> list = new List<PropertyNodeItem>();
                TreeViewCollection topLevelNodes = new TreeViewCollection(treeList);
                foreach (PropertyNodeItem pni in topLevelNodes)
                {
                    list.Add(pni);
                }
                System.Windows.Controls.TreeViewItem tn = (System.Windows.Controls.TreeViewItem)SiteListTreeView.Items[0];
                if ((tn != null) && (list.Count > 0))
                {
                    PropertyNodeItem rootItem = (PropertyNodeItem)tn.Tag;
                    foreach (PropertyNodeItem pni in list)
                    {
                        AddNode(pni, rootItem);
                        AddNodeLoop(pni, pni.Children);
                    }
                }
                ExpandInternal(list, 1);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                MessageBox.Show(ex.Message);
            }
            
        }
        /// <summary>
        /// Used for keyword search results. Unlike TreeViewInitializeComponent, it leaves out empty
        /// folders below the top level.
        /// </summary>
        private void TreeViewInitializeComponentEx(List<Tree> treeList)
        {
            // Only the subtree loader differs from TreeViewInitializeComponent: top-level nodes
            // are still added through AddNode directly, so an empty folder at the top level still
            // appears.
            try
            {
                List<PropertyNodeItem> list = new List<PropertyNodeItem>();
                TreeViewCollection topLevelNodes = new TreeViewCollection(treeList);
                foreach (PropertyNodeItem pni in topLevelNodes)
                {
                    list.Add(pni);
                }
                System.Windows.Controls.TreeViewItem tn = (System.Windows.Controls.TreeViewItem)SiteListTreeView.Items[0];
                if ((tn != null) && (list.Count > 0))
                {
                    PropertyNodeItem rootItem = (PropertyNodeItem)tn.Tag;
                    foreach (PropertyNodeItem pni in list)
                    {
                        AddNode(pni, rootItem);
                        AddNodeLoopEx(pni, pni.Children);
                    }
                }
                // Expansion walks the full model lists, including folders that AddNodeLoopEx left
                // out of the tree.
                ExpandInternal(list, 1);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                MessageBox.Show(ex.Message);
            }

        }
        /// <summary>
        /// Clears everything below the root but keeps the root itself, so Items[0] stays valid for
        /// the loader, then rebuilds from the whole tree in the database.
        /// </summary>
        public void TreeViewRefreshComponent()
        {
            System.Windows.Controls.TreeViewItem tn = (System.Windows.Controls.TreeViewItem)SiteListTreeView.Items[0];
            if (tn != null)
            {
                tn.Items.Clear();
            }
            this.TreeViewInitializeComponent(Database.GetTreeAll());
        }
        /// <summary>
        /// Sets IsExpand on the nodes of the first three levels, children before parents. Example:
        /// called with the top-level list at lev 1, it recurses to their children at 2 and
        /// grandchildren at 3. The call at lev 4 returns at once, so deeper nodes keep their
        /// IsExpand value.
        /// </summary>
        private void ExpandInternal(List<PropertyNodeItem> list, int lev)
        {
            if (lev > 3)
            {
                return;
            }
            list.ForEach((s) => {
                ExpandInternal(s.Children, lev + 1);
            });
            list.ForEach((s) => { s.IsExpand = true; });
        }
        #endregion Treeview Initialize

        #region Connect Device using Event Handler
        /// <summary>
        /// Sets the two buttons as a pair so exactly one is enabled: true enables Connect and
        /// disables Disconnect, false does the reverse. A failure is only written to the console.
        /// </summary>
        public void TreeViewContentMenuConnect(bool bFlags)
        {
            try
            {
                this.btnCsdConnect.IsEnabled = bFlags;
                this.btnCsdDisconnect.IsEnabled = !bFlags;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        } 
        #endregion Connect Device using Event Handler

        #region Tree View event
        /// <summary>
        /// A blank or whitespace-only keyword reloads the full tree. Otherwise rows matching the
        /// trimmed keyword are loaded through TreeViewInitializeComponentEx, which drops empty
        /// folders below the top level. When the database returns null the current tree is left as
        /// it is, because clearing happens only inside the null check.
        /// </summary>
        private void btnSearch_ClickHandler(object sender, System.Windows.RoutedEventArgs e)
        {
            List<Tree> list = null;
            if (string.IsNullOrEmpty(this.keysWordBox.Text.Trim()))
            {
                list = Database.GetTreeAll();
                if (list != null)
                {
                    System.Windows.Controls.TreeViewItem tempItem = (System.Windows.Controls.TreeViewItem)this.SiteListTreeView.Items[0];
                    if (tempItem != null)
                    {
                        tempItem.Items.Clear();
                    }
                    this.TreeViewInitializeComponent(list);
                }
            }
            else
            {
                list = Database.GetTreeByName(this.keysWordBox.Text.Trim());
                if (list != null)
                {
                    System.Windows.Controls.TreeViewItem tempItem = (System.Windows.Controls.TreeViewItem)this.SiteListTreeView.Items[0];
                    if (tempItem != null)
                    {
                        tempItem.Items.Clear();
                    }
                    this.TreeViewInitializeComponentEx(list);
                }
            }
        }
        private void btnRefresh_ClickHandler(object sender, System.Windows.RoutedEventArgs e)
        {
            this.TreeViewRefreshComponent();
        }
        /// <summary>
        /// The toolbar New button raises the same new-site event, with the same arguments, as
        /// menuNewSite_ClickHandler. With nothing selected it returns silently, and an item without
        /// a model shows a prompt.
        /// </summary>
        private void btnNew_ClickHandler(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                System.Windows.Controls.TreeViewItem item = (System.Windows.Controls.TreeViewItem)this.SiteListTreeView.SelectedItem;
                if (item == null)
                {
                    return;
                }
                PropertyNodeItem pni = (PropertyNodeItem)item.Tag;
                if (pni == null)
                {
                    MessageBox.Show("Please select tree view node try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
               
                if (this.TreeViewNewSite_ClickHandler != null)
                {
                    this.TreeViewNewSite_ClickHandler(this, new TreeViewEventArgs(pni.Id, pni.NodeId, (TreeNodeType)pni.NodeType));
                }
                
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        //get trew view select node
        private void TreeView_SelectedItemChange(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                // NewValue is the TreeViewItem itself because items are added directly rather than
                // through data binding; a null value raises nothing.
                System.Windows.Controls.TreeViewItem tnTreeNode = (System.Windows.Controls.TreeViewItem)e.NewValue;
                if (tnTreeNode == null)
                {
                    return;
                }
                
                PropertyNodeItem item = (PropertyNodeItem)tnTreeNode.Tag;
                if ((item != null) && (this.TreeViewAfterSelect != null))
                {
                    this.TreeViewAfterSelect(this, new TreeViewEventArgs(item.Id,item.NodeId, (TreeNodeType)item.NodeType));
                }
               

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        //Tree view node double click
        private void TreeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The event is raised for the currently selected item, which may differ from the
                // element under the pointer.
                System.Windows.Controls.TreeViewItem item = (System.Windows.Controls.TreeViewItem)this.SiteListTreeView.SelectedItem;
                if (item == null)
                {
                    return;
                }
                PropertyNodeItem pni = (PropertyNodeItem)item.Tag;
                if (pni == null)
                {
                    MessageBox.Show("Please select tree view node try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                if (this.TreeViewNodeDoubleClick != null)
                {
                    this.TreeViewNodeDoubleClick(this, new TreeViewEventArgs(pni.Id, pni.NodeId, (TreeNodeType)pni.NodeType));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Like every menu handler below, it returns silently when nothing is selected, prompts
        /// when the selected item has no model, and raises its event only when a handler is
        /// attached; exceptions are only written to the console.
        /// </summary>
        private void menuNewSite_ClickHandler(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                System.Windows.Controls.TreeViewItem item = (System.Windows.Controls.TreeViewItem)this.SiteListTreeView.SelectedItem;
                if (item == null)
                {
                    return;
                }
                PropertyNodeItem pni = (PropertyNodeItem)item.Tag;
                if (pni == null)
                {
                    MessageBox.Show("Please select tree view node try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                if (this.TreeViewNewSite_ClickHandler != null)
                {
                    this.TreeViewNewSite_ClickHandler(this, new TreeViewEventArgs(pni.Id, pni.NodeId, (TreeNodeType)pni.NodeType));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Raises the new-area event for the selected node, whatever its type; any check on where
        /// an area may be created is left to the handler.
        /// </summary>
        private void menuNewArea_ClickHandler(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                System.Windows.Controls.TreeViewItem item = (System.Windows.Controls.TreeViewItem)this.SiteListTreeView.SelectedItem;
                if (item == null)
                {
                    return;
                }
                PropertyNodeItem pni = (PropertyNodeItem)item.Tag;
                if (pni == null)
                {
                    MessageBox.Show("Please select tree view node try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                if (this.TreeViewNewArea_ClickHandler != null)
                {
                    this.TreeViewNewArea_ClickHandler(this, new TreeViewEventArgs(pni.Id, pni.NodeId, (TreeNodeType)pni.NodeType));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Raises the new-BTS event for the selected node, with no type check here.
        /// </summary>
        private void menuNewBTS_ClickHandler(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                System.Windows.Controls.TreeViewItem item = (System.Windows.Controls.TreeViewItem)this.SiteListTreeView.SelectedItem;
                if (item == null)
                {
                    return;
                }
                PropertyNodeItem pni = (PropertyNodeItem)item.Tag;
                if (pni == null)
                {
                    MessageBox.Show("Please select tree view node try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                if (this.TreeViewNewBTS_ClickHandler != null)
                {
                    this.TreeViewNewBTS_ClickHandler(this, new TreeViewEventArgs(pni.Id, pni.NodeId, (TreeNodeType)pni.NodeType));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// The Connect/Disconnect buttons are not switched here; in this control only the
        /// disconnect path resets them.
        /// </summary>
        private void menuConnect_ClickHandler(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                System.Windows.Controls.TreeViewItem item = (System.Windows.Controls.TreeViewItem)this.SiteListTreeView.SelectedItem;
                if (item == null)
                {
                    return;
                }
                PropertyNodeItem pni = (PropertyNodeItem)item.Tag;
                if (pni == null)
                {
                    MessageBox.Show("Please select tree view node try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                if (this.TreeViewConnect_ClickHandler != null)
                {
                    this.TreeViewConnect_ClickHandler(this, new TreeViewEventArgs(pni.Id, pni.NodeId, (TreeNodeType)pni.NodeType));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        private void menuDisconnect_ClickHandler(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                System.Windows.Controls.TreeViewItem item = (System.Windows.Controls.TreeViewItem)this.SiteListTreeView.SelectedItem;
                if (item == null)
                {
                    return;
                }
                PropertyNodeItem pni = (PropertyNodeItem)item.Tag;
                if (pni == null)
                {
                    MessageBox.Show("Please select tree view node try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                if (this.TreeViewDisconnect_ClickHandler != null)
                {
                    this.TreeViewDisconnect_ClickHandler(this, new TreeViewEventArgs(pni.Id, pni.NodeId, (TreeNodeType)pni.NodeType));
                    // The buttons are reset to Connect-enabled only when a disconnect handler is
                    // attached, right after it returns.
                    this.TreeViewContentMenuConnect(true);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Passes the selected node's Id, NodeId and type to the TreeViewGetMoids_ClickHandler
        /// subscribers; nothing here changes the tree.
        /// </summary>
        private void menuGetMoids_ClickHandler(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                System.Windows.Controls.TreeViewItem item = (System.Windows.Controls.TreeViewItem)this.SiteListTreeView.SelectedItem;
                if (item == null)
                {
                    return;
                }
                PropertyNodeItem pni = (PropertyNodeItem)item.Tag;
                if (pni == null)
                {
                    MessageBox.Show("Please select tree view node try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                if (this.TreeViewGetMoids_ClickHandler != null)
                {
                    this.TreeViewGetMoids_ClickHandler(this, new TreeViewEventArgs(pni.Id, pni.NodeId, (TreeNodeType)pni.NodeType));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// The context menu's Copy item raises the copy event for the selected node.
        /// </summary>
        private void menuCopy_ClickHandler(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                System.Windows.Controls.TreeViewItem item = (System.Windows.Controls.TreeViewItem)this.SiteListTreeView.SelectedItem;
                if (item == null)
                {
                    return;
                }
                PropertyNodeItem pni = (PropertyNodeItem)item.Tag;
                if (pni == null)
                {
                    MessageBox.Show("Please select tree view node try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                if (this.TreeViewCopy_ClickHandler != null)
                {
                    this.TreeViewCopy_ClickHandler(this, new TreeViewEventArgs(pni.Id, pni.NodeId, (TreeNodeType)pni.NodeType));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Only leaf entries can be deleted: an item that still shows child items is refused with a
        /// prompt, so its children have to be deleted first.
        /// </summary>
        private void menuDelete_ClickHandler(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                System.Windows.Controls.TreeViewItem item = (System.Windows.Controls.TreeViewItem)this.SiteListTreeView.SelectedItem;
                if (item == null)
                {
                    return;
                }
                PropertyNodeItem pni = (PropertyNodeItem)item.Tag;
                if (pni == null)
                {
                    MessageBox.Show("Please select tree view node try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                if (item.Items.Count > 0)
                {
                    MessageBox.Show("Please delete node after try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                if (this.TreeViewDelete_ClickHandler != null)
                {
                    this.TreeViewDelete_ClickHandler(this, new TreeViewEventArgs(pni.Id, pni.NodeId, (TreeNodeType)pni.NodeType));
                    // After the handler returns, the tree is rebuilt from the database, and then
                    // the item is removed from the parent that AddNode recorded in pni.Tag.
                    TreeViewRefreshComponent();
                    System.Windows.Controls.TreeViewItem parentItem = (System.Windows.Controls.TreeViewItem)pni.Tag;
                    parentItem.Items.Remove(item);   
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Passes the selected node's identity to the properties event; nothing here changes the
        /// tree or the buttons.
        /// </summary>
        private void menuProperties_ClickHandler(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                System.Windows.Controls.TreeViewItem item = (System.Windows.Controls.TreeViewItem)this.SiteListTreeView.SelectedItem;
                if (item == null)
                {
                    return;
                }
                PropertyNodeItem pni = (PropertyNodeItem)item.Tag;
                if (pni == null)
                {
                    MessageBox.Show("Please select tree view node try again", "Prompt ...", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                if (this.TreeViewProperties_ClickHandler != null)
                {
                    this.TreeViewProperties_ClickHandler(this, new TreeViewEventArgs(pni.Id, pni.NodeId, (TreeNodeType)pni.NodeType));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        #endregion Tree View  event

        #region Key Event Handler
        /// <summary>
        /// Pressing Enter in the keyword box on key release runs the same search as the Search
        /// button; any other key does nothing.
        /// </summary>
        private void boxKeywords_KeyUpHandler(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnSearch_ClickHandler(this.keysWordBox, new RoutedEventArgs());
            }
        }
        #endregion Key Event Handler
    }
}
