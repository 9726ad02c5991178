/*
 * ItemsControl whose items must be Expanders: whenever the item list changes, each item gets an
 * Expanded handler that sets its content presenter's height to NaN, which WPF treats as Auto, so
 * expanded content sizes to fit.
 */
using System.Windows.Controls;
using System.Collections.Specialized;
using System.Windows.Controls.Primitives;
using System;
using System.Windows;

namespace EvmeDex.UploadPlugin.View.SupportClasses
{
    class Accordion : ItemsControl
    {
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);

            // The foreach casts every item to Expander, so any other item type throws
            // InvalidCastException.
            foreach (Expander expander in Items)
            {
                expander.Expanded += new RoutedEventHandler(selectedExpander_Expanded);
            }
        }

        void selectedExpander_Expanded(object sender, RoutedEventArgs e)
        {
            Expander exp = sender as Expander;
            ContentPresenter cp = null;
            if (exp != null && exp.IsExpanded)
            {
                // ExpandSite is looked up by name in the Expander's template; if there is no such
                // ContentPresenter, nothing changes.
                cp = (exp.Template.FindName("ExpandSite", exp) as ContentPresenter);
                if (cp != null)
                {
                    cp.Height = Double.NaN;
                }
            }
        }
    }
}
