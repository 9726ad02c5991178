// Stand-in for the Liquid.TreeView control library (not served by the package registry): a plain WPF tree
// with only what the interview outline calls. A node's look comes from its style's template (template parts
// ElementText and ElementSelectedText; its children are Nodes, shown while IsExpanded); the tree itself
// hosts a ScrollViewer of its top-level nodes.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Liquid
{
    public delegate void TreeEventHandler(object sender, TreeEventArgs e);

    public class TreeEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }

    public class Node : Control
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(Node));
        public static readonly DependencyProperty IconContentProperty = DependencyProperty.Register("IconContent", typeof(object), typeof(Node));
        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register("IsExpanded", typeof(bool), typeof(Node));
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(Node));

        public Node()
        {
            Nodes = new ObservableCollection<Node>();
            Nodes.CollectionChanged += (s, e) =>
            {
                foreach (Node n in e.NewItems ?? new Node[0]) n.ParentNode = this;
                foreach (Node n in e.OldItems ?? new Node[0]) if (n.ParentNode == this) n.ParentNode = null;
            };
        }

        public string ID { get; set; }
        public bool HasChildren { get; set; }
        public ObservableCollection<Node> Nodes { get; private set; }
        public Node ParentNode { get; private set; }
        public string Title { get { return (string)GetValue(TitleProperty); } set { SetValue(TitleProperty, value); } }
        public object IconContent { get { return GetValue(IconContentProperty); } set { SetValue(IconContentProperty, value); } }
        public bool IsExpanded { get { return (bool)GetValue(IsExpandedProperty); } set { SetValue(IsExpandedProperty, value); } }
        public bool IsSelected { get { return (bool)GetValue(IsSelectedProperty); } internal set { SetValue(IsSelectedProperty, value); } }

        /// <summary>The panel at the root of the node's visuals: its template's root, or the tree's own.</summary>
        public Panel VisualRoot { get; protected set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (VisualTreeHelper.GetChildrenCount(this) > 0) VisualRoot = VisualTreeHelper.GetChild(this, 0) as Panel;
        }

        /// <summary>The tree this node belongs to (the tree itself for the tree).</summary>
        protected Tree Owner
        {
            get { Node n = this; while (n != null && !(n is Tree)) n = n.ParentNode; return n as Tree; }
        }

        public void Expand()
        {
            if (IsExpanded) return;
            IsExpanded = true;
            Tree tree = Owner;
            if (tree != null && tree != this)
            {
                if (tree.EnableExpandFadeIn)
                    BeginAnimation(OpacityProperty, new DoubleAnimation(0.3, 1, TimeSpan.FromMilliseconds(250)));
                tree.OnNodeExpanded(this);
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            Tree tree = Owner;
            if (!e.Handled && tree != null && tree != this)
            {
                // The innermost node under the mouse takes the click.
                e.Handled = true;
                TreeEventArgs args = new TreeEventArgs();
                tree.OnNodeClick(this, args);
                if (!args.Cancel)
                {
                    tree.Selected = this;
                    if (HasChildren || Nodes.Count > 0) { if (IsExpanded) IsExpanded = false; else Expand(); }
                }
            }
        }
    }

    public class Tree : Node
    {
        private Node _selected;

        public Tree()
        {
            IsExpanded = true;
            ItemsControl items = new ItemsControl() { ItemsSource = Nodes, Focusable = false };
            // The tree's visual root holds a ContentControl wrapping the ScrollViewer of its nodes.
            VisualRoot = new Grid();
            VisualRoot.Children.Add(new ContentControl()
            {
                Focusable = false,
                Content = new ScrollViewer() { Content = items, HorizontalScrollBarVisibility = ScrollBarVisibility.Auto },
            });
            AddVisualChild(VisualRoot);
        }

        public event TreeEventHandler NodeClick;
        public event TreeEventHandler NodeExpanded;

        public bool EnableExpandFadeIn { get; set; }

        public Node Selected
        {
            get { return _selected; }
            set
            {
                if (_selected != null) _selected.IsSelected = false;
                _selected = value;
                if (_selected != null) _selected.IsSelected = true;
            }
        }

        internal void OnNodeClick(Node node, TreeEventArgs e)
        {
            if (NodeClick != null) NodeClick(node, e);
        }

        internal void OnNodeExpanded(Node node)
        {
            if (NodeExpanded != null) NodeExpanded(node, new TreeEventArgs());
        }

        public Node Get(string id)
        {
            return Find(Nodes, id);
        }

        private static Node Find(ObservableCollection<Node> nodes, string id)
        {
            foreach (Node n in nodes)
            {
                Node found = n.ID == id ? n : Find(n.Nodes, id);
                if (found != null) return found;
            }
            return null;
        }

        public Node GetNodeAtPoint(Point point)
        {
            HitTestResult hit = VisualTreeHelper.HitTest(this, point);
            DependencyObject d = hit != null ? hit.VisualHit : null;
            while (d != null && !(d is Node)) d = VisualTreeHelper.GetParent(d);
            return d == this ? null : d as Node;
        }

        public void ScrollIntoPosition()
        {
            // Lays out first: a node that was just added or whose parent just expanded has no place to scroll to yet.
            UpdateLayout();
            if (_selected != null) _selected.BringIntoView();
        }

        protected override int VisualChildrenCount { get { return 1; } }

        protected override Visual GetVisualChild(int index) { return VisualRoot; }

        protected override Size MeasureOverride(Size constraint)
        {
            VisualRoot.Measure(constraint);
            return VisualRoot.DesiredSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            VisualRoot.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }
    }
}
