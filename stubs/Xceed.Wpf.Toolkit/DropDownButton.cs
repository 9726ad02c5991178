// Stand-in for the Extended WPF Toolkit's DropDownButton (the Xceed.Wpf.Toolkit package is not served here):
// a toggle button showing Content that opens a popup holding DropDownContent while IsOpen is true.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public class DropDownButton : ContentControl
    {
        public static readonly DependencyProperty DropDownContentProperty =
            DependencyProperty.Register("DropDownContent", typeof(object), typeof(DropDownButton));

        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(DropDownButton),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Unlike the toolkit, whose DropDownButton takes its look from a themed default style,
        /// this stub builds its template here in the constructor: a toggle button and a popup, both
        /// bound two-way to IsOpen.
        /// </summary>
        public DropDownButton()
        {
            var toggle = new FrameworkElementFactory(typeof(ToggleButton), "PART_DropDownButton");
            toggle.SetBinding(ToggleButton.IsCheckedProperty, Bind(IsOpenProperty));
            toggle.SetBinding(ContentControl.ContentProperty, Bind(ContentProperty));

            var content = new FrameworkElementFactory(typeof(ContentPresenter));
            content.SetBinding(ContentPresenter.ContentProperty, Bind(DropDownContentProperty));
            var popup = new FrameworkElementFactory(typeof(Popup), "PART_Popup");
            popup.SetValue(Popup.StaysOpenProperty, false);
            popup.SetBinding(Popup.IsOpenProperty, Bind(IsOpenProperty));
            popup.AppendChild(content);

            var root = new FrameworkElementFactory(typeof(Grid));
            root.AppendChild(toggle);
            root.AppendChild(popup);
            Template = new ControlTemplate(typeof(DropDownButton)) { VisualTree = root };
        }

        public object DropDownContent
        {
            get { return GetValue(DropDownContentProperty); }
            set { SetValue(DropDownContentProperty, value); }
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        private static Binding Bind(DependencyProperty property)
        {
            return new Binding(property.Name) { RelativeSource = RelativeSource.TemplatedParent, Mode = BindingMode.TwoWay };
        }
    }
}
