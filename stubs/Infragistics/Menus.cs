// Stand-in for the Infragistics XamDataTree and its node types: a tree view built from ItemsSource, one node a
// data item, the children of each item read from the property that each NodeLayout's Key names, the text from the
// first layout's DisplayMemberPath. SelectionSettings.SelectedNodes follows the selection both ways and every
// change of it raises SelectedNodesCollectionChanged.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Controls.Menus
{
    /// <summary>
    /// Unlike the Infragistics tree, which matches each NodeLayout to items by its target type,
    /// this stub has no such type and reads every layout's Key on every item at every level. An
    /// item without that property simply gets no children. Changing ItemsSource or
    /// GlobalNodeLayouts rebuilds every node and empties the selection. NodeSelectionEventArgs
    /// carries no selected-node lists here.
    /// </summary>
    public class NodeLayout
    {
        public string Key { get; set; }

        public string DisplayMemberPath { get; set; }
    }

    public class NodeLayoutCollection : ObservableCollection<NodeLayout>
    {
    }

    public class XamDataTreeNodesCollection : ObservableCollection<XamDataTreeNode>
    {
    }

    public class SelectedNodesCollection : ObservableCollection<XamDataTreeNode>
    {
    }

    public class TreeSelectionSettings
    {
        public SelectedNodesCollection SelectedNodes { get; } = new SelectedNodesCollection();
    }

    public class NodeSelectionEventArgs : EventArgs
    {
    }

    public class NodesManager
    {
        public NodesManager(XamDataTreeNode parentNode)
        {
            ParentNode = parentNode;
        }

        public XamDataTreeNode ParentNode { get; }
    }

    public class XamDataTreeNode
    {
        internal readonly TreeViewItem View = new TreeViewItem();

        internal XamDataTreeNode(object data, NodesManager manager)
        {
            Data = data;
            Manager = manager;
            View.Tag = this;
        }

        public object Data { get; }

        public NodesManager Manager { get; }

        public XamDataTreeNodesCollection Nodes { get; } = new XamDataTreeNodesCollection();

        public bool IsExpanded
        {
            get { return View.IsExpanded; }
            set { View.IsExpanded = value; }
        }
    }

    public class XamDataTree : ContentControl
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(IEnumerable), typeof(XamDataTree),
            new PropertyMetadata(null, (d, e) => ((XamDataTree)d).Rebuild()));

        private readonly TreeView view = new TreeView();
        private bool syncing;

        public XamDataTree()
        {
            Content = view;
            view.SelectedItemChanged += OnViewSelectedItemChanged;
            SelectionSettings.SelectedNodes.CollectionChanged += OnSelectedNodesChanged;
            GlobalNodeLayouts.CollectionChanged += (sender, e) => Rebuild();
        }

        public event EventHandler<NodeSelectionEventArgs> SelectedNodesCollectionChanged;

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public NodeLayoutCollection GlobalNodeLayouts { get; } = new NodeLayoutCollection();

        public XamDataTreeNodesCollection Nodes { get; } = new XamDataTreeNodesCollection();

        public TreeSelectionSettings SelectionSettings { get; } = new TreeSelectionSettings();

        private void Rebuild()
        {
            syncing = true;
            SelectionSettings.SelectedNodes.Clear();
            Nodes.Clear();
            view.Items.Clear();
            syncing = false;
            AddNodes(ItemsSource, new NodesManager(null), Nodes, view.Items);
        }

        private void AddNodes(IEnumerable items, NodesManager manager, XamDataTreeNodesCollection nodes, ItemCollection views)
        {
            if (items == null)
            {
                return;
            }
            foreach (object data in items)
            {
                var node = new XamDataTreeNode(data, manager);
                node.View.Header = GetText(data);
                nodes.Add(node);
                views.Add(node.View);
                foreach (NodeLayout layout in GlobalNodeLayouts)
                {
                    var children = data?.GetType().GetProperty(layout.Key ?? string.Empty)?.GetValue(data) as IEnumerable;
                    AddNodes(children, new NodesManager(node), node.Nodes, node.View.Items);
                }
            }
        }

        private object GetText(object data)
        {
            string path = GlobalNodeLayouts.Count > 0 ? GlobalNodeLayouts[0].DisplayMemberPath : null;
            var property = string.IsNullOrEmpty(path) ? null : data?.GetType().GetProperty(path);
            return property != null ? property.GetValue(data) : data;
        }

        private void OnViewSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (syncing)
            {
                return;
            }
            var node = (e.NewValue as TreeViewItem)?.Tag as XamDataTreeNode;
            syncing = true;
            SelectionSettings.SelectedNodes.Clear();
            if (node != null)
            {
                SelectionSettings.SelectedNodes.Add(node);
            }
            syncing = false;
            SelectedNodesCollectionChanged?.Invoke(this, new NodeSelectionEventArgs());
        }

        private void OnSelectedNodesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (syncing)
            {
                return;
            }
            syncing = true;
            if (e.NewItems != null)
            {
                foreach (XamDataTreeNode node in e.NewItems)
                {
                    // Only added nodes are mirrored into the view, unlike Infragistics, which
                    // deselects a node removed from SelectedNodes; removing one here leaves it
                    // selected on screen.
                    node.View.IsSelected = true;
                }
            }
            syncing = false;
            SelectedNodesCollectionChanged?.Invoke(this, new NodeSelectionEventArgs());
        }
    }
}
