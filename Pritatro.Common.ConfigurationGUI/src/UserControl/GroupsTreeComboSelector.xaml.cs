/*
 * A drop-down picker for a tree of Group objects. A text box shows the selected group's
 * slash-joined path, and clicking it toggles a popup holding the tree. Picking a node writes
 * CurrentGroup and closes the popup. When the tree loads, it expands down to the node matching
 * CurrentGroup and selects it. Changing ItemsSource recomputes the path text, and NodeLayouts is
 * mirrored into the tree's global layouts whenever the property or its contents change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Controls.Menus;
using Pritatro.CommonCPS.Server.EntityModel;

namespace Pritatro.Common.ConfigurationGUI.UserControl
{
    /// <summary>
    /// Interaction logic for GroupsTreeComboSelector.xaml
    /// </summary>
    public partial class GroupsTreeComboSelector : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Setting this, whether through a binding or a tree selection, refreshes the text box
        /// through OnCurrentGroupChanged.
        /// </summary>
        public static readonly DependencyProperty CurrentGroupProperty = DependencyProperty.Register(
                 name : "CurrentGroup",
                 propertyType : typeof(Group),
                 ownerType : typeof(GroupsTreeComboSelector),
                 typeMetadata: new PropertyMetadata(defaultValue: null, propertyChangedCallback: OnCurrentGroupsChanged)
             );

        public Group CurrentGroup
        {
            get { return (Group)GetValue(CurrentGroupProperty); }
            set { SetValue(CurrentGroupProperty, value); }
        }

        private static void OnCurrentGroupsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var groupsComboTreeSelector = d as GroupsTreeComboSelector;
            groupsComboTreeSelector.OnCurrentGroupChanged(e.OldValue, e.NewValue);
        }

        /// <summary>
        /// The hierarchy is used here to build the path text, so replacing it re-renders that text
        /// for the current group.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
                 name: "ItemsSource",
                 propertyType: typeof(IEnumerable<Group>),
                 ownerType: typeof(GroupsTreeComboSelector),
                 typeMetadata: new PropertyMetadata(defaultValue: null, propertyChangedCallback: OnItemsSourceChanged)
             );


        public IEnumerable<Group> ItemsSource
        {
            get { return (IEnumerable<Group>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var groupsComboTreeSelector = d as GroupsTreeComboSelector;
            groupsComboTreeSelector.OnItemSourceChanged(e.OldValue, e.NewValue);
        }

        /// <summary>
        /// The default collection is created once here; each selector replaces it with its own
        /// instance in its constructor.
        /// </summary>
        public static readonly DependencyProperty NodeLayoutsProperty = DependencyProperty.Register(
                 name: "NodeLayouts",
                 propertyType: typeof(NodeLayoutCollection),
                 ownerType: typeof(GroupsTreeComboSelector),
                 typeMetadata: new PropertyMetadata(defaultValue: new NodeLayoutCollection(), propertyChangedCallback: OnNodeLayoutsChanged)
             );


        public NodeLayoutCollection NodeLayouts
        {
            get { return (NodeLayoutCollection)GetValue(NodeLayoutsProperty); }
            set { SetValue(NodeLayoutsProperty, value); }
        }

        /// <summary>
        /// Moves the CollectionChanged subscription from the old collection to the new one, so
        /// edits to a discarded collection no longer reach this control, and then copies the new
        /// layouts into the tree.
        /// </summary>
        private static void OnNodeLayoutsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var groupsComboTreeSelector = d as GroupsTreeComboSelector;
            if (e.OldValue != null)
                (e.OldValue as NodeLayoutCollection).CollectionChanged -= groupsComboTreeSelector.OnNodeLayoutCollectionChanged;
            if (e.NewValue != null)
            {
                (e.NewValue as NodeLayoutCollection).CollectionChanged += groupsComboTreeSelector.OnNodeLayoutCollectionChanged;
                groupsComboTreeSelector.VerifyNodeLayoutState();
            }
        }

        private void OnNodeLayoutCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            VerifyNodeLayoutState();
        }

        /// <summary>
        /// Clears the tree's global layouts and re-adds every entry, so the tree matches the
        /// collection after each add, remove or replace; a null collection leaves the existing
        /// layouts untouched.
        /// </summary>
        private void VerifyNodeLayoutState()
        {
            if (this.NodeLayouts != null)
            {
                DropDownTree.GlobalNodeLayouts.Clear();
                foreach (var n in NodeLayouts)
                    DropDownTree.GlobalNodeLayouts.Add(n);
            }
        }

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="GroupsTreeComboSelector" /> class
        /// </summary>
        public GroupsTreeComboSelector()
        {
            // Must run first, because VerifyNodeLayoutState touches DropDownTree, which is created
            // by the XAML.
            InitializeComponent();
            // Each selector gets its own collection, and its layouts are copied into the tree here.
            SetValue(NodeLayoutsProperty, new NodeLayoutCollection());
            VerifyNodeLayoutState();
        }
        #endregion

        /// <summary>
        /// Depth-first search that first checks the whole current level for a Group matching both
        /// Uuid and Name, then recurses into children. For Root with child A, searching for A
        /// misses at Root's level and is found in Root's children. Returns null if nothing matches.
        /// </summary>
        XamDataTreeNode FindGroupNode(XamDataTreeNodesCollection nodes, Group selectedGroup)
        {

            var groupNode = nodes.FirstOrDefault(n => (n.Data as Group).Uuid == selectedGroup.Uuid &&
                                                      (n.Data as Group).Name == selectedGroup.Name);
            if (groupNode != null)
                return groupNode;

            foreach (var n in nodes.Where( n => n.Nodes != null && n.Nodes.Count > 0))
            {
                groupNode = FindGroupNode(n.Nodes, selectedGroup);
                if (groupNode != null)
                    return groupNode;
            }
            return null;
        }

        /// <summary>
        /// Walks up through each node's manager parent, expanding the node itself and every
        /// ancestor so that it becomes visible.
        /// </summary>
        void ExpandPathToNode(XamDataTreeNode node)
        {
           for (
                    XamDataTreeNode parent = node;
                    parent != null;
                    parent = parent.Manager.ParentNode
                )
            {
                parent.IsExpanded = true;
            }
        }


        /// <summary>
        /// The handler is detached while the selection changes, so a programmatic selection neither
        /// writes CurrentGroup back nor closes the popup.
        /// </summary>
        void SelectNode(XamDataTreeNode node)
        {
            this.DropDownTree.SelectedNodesCollectionChanged -= DropDownTree_SelectedNodesCollectionChanged;
            this.DropDownTree.SelectionSettings.SelectedNodes.Clear();
            this.DropDownTree.SelectionSettings.SelectedNodes.Add(node);
            this.DropDownTree.SelectedNodesCollectionChanged += DropDownTree_SelectedNodesCollectionChanged;
        }

        /// <summary>
        /// Builds a path such as "Root/Sites/North". With no hierarchy, it returns only the group's
        /// name. Top-level groups match on Uuid and Name, while deeper groups match on Uuid alone
        /// through FindGroupPath. Returns null when the group is not found.
        /// </summary>
        protected virtual string GetCurrentGroupFullPath(Group currentGroup, IEnumerable<Group> groups)
        {
            if (groups == null)
                return currentGroup?.Name;

            var queue = new Stack<string>();
            foreach (var n in groups)
            {
                // A stack enumerates newest first, so the join below reverses it. Tracing
                // Root→Sites→North: Root, Sites and North are pushed, and reversing gives
                // Root/Sites/North.
                queue.Push(n.Name);
                if (n.Uuid == currentGroup.Uuid && n.Name == currentGroup.Name)
                    return n.Name;

                if (FindGroupPath(currentGroup.Uuid, n.Children, queue))
                    return String.Join("/", queue.Reverse());
                // Removes the root that failed before the next root is tried.
                queue.Pop();
            }
            return null;
        }
        
        /// <summary>
        /// On success, returns true with the target's segments left on the stack. On a miss, every
        /// segment it pushed has been popped, so the caller's stack is unchanged. Siblings at one
        /// level are checked before any of them is descended into.
        /// </summary>
        private bool FindGroupPath(System.Guid targetGroupId, IEnumerable<Group> groups, Stack<string> pathSegments)
        {
            if (groups == null)
                return false;
            var group = groups.FirstOrDefault(g => g.Uuid == targetGroupId);
            if (group != null)
            {
                pathSegments.Push(group.Name);
                return true;
            }

            foreach (var g in groups.Where(g => g.Children != null && g.Children.Count > 0))
            {
                pathSegments.Push(g.Name);
                if (FindGroupPath(targetGroupId, g.Children, pathSegments))
                    return true;
                pathSegments.Pop();
            }
            return false;
        }

        /// <summary>
        /// The tooltip repeats the text so that a long path can still be read in full; a null group
        /// clears both.
        /// </summary>
        void OnCurrentGroupChanged(object oldValue, object newValue)
        {
            if (newValue != null)
            {
                EditModeTextBox.Text = GetCurrentGroupFullPath(newValue as Group, ItemsSource);
                EditModeTextBox.ToolTip = EditModeTextBox.Text;
            }
            else
            {
                EditModeTextBox.Text = string.Empty;
                EditModeTextBox.ToolTip = string.Empty;
            }
        }

        void OnItemSourceChanged(object oldValue, object newValue)
        {
            // Re-runs the text update with the current group, because the path depends on the new
            // hierarchy.
            OnCurrentGroupChanged(null, CurrentGroup);
        }

        /// <summary>
        /// An empty selection clears CurrentGroup, otherwise the node's data becomes the current
        /// group; the popup closes in both cases.
        /// </summary>
        private void DropDownTree_SelectedNodesCollectionChanged(object sender, NodeSelectionEventArgs e)
        {
            var selectedNodes = (sender as XamDataTree).SelectionSettings.SelectedNodes;
            var selectedNode = selectedNodes.Count > 0 ? selectedNodes[0] : null;
            if (selectedNode == null)
                SetValue(CurrentGroupProperty, null);
            else
                SetValue(CurrentGroupProperty, selectedNode.Data);          
            this.Popup.IsOpen = false;
        }

        private void EditModeTextBox_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Each mouse-up on the text box flips the popup, so one click opens it and the next
            // click closes it.
            Popup.IsOpen = !Popup.IsOpen;
        }

        /// <summary>
        /// Brings the tree in line with a CurrentGroup that was set before the tree existed.
        /// SelectNode keeps this from closing the popup straight away.
        /// </summary>
        private void DropDownTree_Loaded(object sender, RoutedEventArgs e)
        {
            var group = this.CurrentGroup;
            if (group == null)
                return;
            var groupNode = FindGroupNode(DropDownTree.Nodes, group);
            if (groupNode != null)
            {
                ExpandPathToNode(groupNode);
                SelectNode(groupNode);
            }

        }
    }
}
