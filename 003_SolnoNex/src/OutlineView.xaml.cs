using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace SolnoNex
{
    /// <summary>
    /// Interaction logic for OutlineView.xaml
    /// </summary>
    public partial class OutlineView : UserControl
    {
        public OutlineView(OutlineViewModel viewModel)
        {
            InitializeComponent();

            if (viewModel == null)
            {
                throw new ArgumentNullException("viewModel");
            }

            this.ViewModel = viewModel;

            this.Loaded += OutlineView_Loaded;
            this.Unloaded += OutlineView_Unloaded;

            // Any mouse-up inside the drop-down closes it, so choosing a color option also
            // dismisses the list.
            ColorOptionsDropDownButton.MouseUp += (s, e) => { ColorOptionsDropDownButton.IsOpen = false; };
        }

        private void OutlineView_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler is attached on Loaded and detached on Unloaded, so a view-model that
            // outlives the view holds no reference to it while it is off screen.
            ViewModel.ScrollOutlineNodeIntoView += viewModel_ScrollOutlineNodeIntoView;
        }

        private void OutlineView_Unloaded(object sender, RoutedEventArgs e)
        {
            ViewModel.ScrollOutlineNodeIntoView -= viewModel_ScrollOutlineNodeIntoView;
        }

        /// <summary>
        /// The view-model is stored only as the DataContext; assigning a different object here
        /// rebinds the whole view.
        /// </summary>
        public OutlineViewModel ViewModel
        {
            get { return (OutlineViewModel)this.DataContext; }
            set { if (value != this.DataContext) { this.DataContext = value; } }
        }

        /// <summary>
        /// Every change of the tree's selection, by a click or by the view model syncing to the
        /// cursor, goes to the view model, which tells the two apart.
        /// </summary>
        private void OutlineTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            ViewModel.OutlineNodeSelectedCommand.Execute(e.NewValue);
        }

        private void viewModel_ScrollOutlineNodeIntoView(object sender, OutlineNodeEventArgs e)
        {
            // We need to traverse the node tree root-to-leaf, getting the associated
            // TreeViewItem at each level. The current implementation does not scale well
            // as the tree node dept grows (O(n^2)).

            // Build a stack of parents from root-to-parent
            var parents = new Stack<OutlineNode>();
            // Pushing while walking leaf-to-root leaves the root on top of the stack, so popping
            // yields root first.
            for (OutlineNode parentNode = e.OutlineNode; parentNode.Parent != null; parentNode = parentNode.Parent)
            {
                parents.Push(parentNode.Parent);
            }

            // Walk the TreeViewItems going down the tree from root-to-parent.
            ItemsControl itemsControl = OutlineTreeView;
            while (parents.Count > 0 && itemsControl != null)
            {
                // A container is found only if its parent item has generated containers; a
                // collapsed or virtualized level yields null and stops the walk, so nothing is
                // scrolled.
                itemsControl = (ItemsControl)itemsControl.ItemContainerGenerator.ContainerFromItem(parents.Pop());
            }

            if (itemsControl != null)
            {
                // For a root node the stack is empty and the lookup runs directly on the TreeView.
                TreeViewItem item = (TreeViewItem)itemsControl.ItemContainerGenerator.ContainerFromItem(e.OutlineNode);
                if (item != null)
                {
                    item.BringIntoView();
                }
            }
        }
    }
}
