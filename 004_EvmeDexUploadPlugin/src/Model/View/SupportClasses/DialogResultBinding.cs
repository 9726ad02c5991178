/*
 * Provides an attached bool? property that lets a binding close a dialog: each change on a Window
 * is copied to its DialogResult, which closes a window shown with ShowDialog.
 */
using System.Windows;

namespace EvmeDex.UploadPlugin.Model.View.SupportClasses
{
    public static class DialogResultBinding
    {
        public static readonly DependencyProperty DialogResultProperty = DependencyProperty.RegisterAttached(
            "DialogResult", typeof(bool?), typeof(DialogResultBinding),
            new PropertyMetadata(DialogResultChanged));

        /// <summary>
        /// Targets that are not a Window are ignored.
        /// </summary>
        private static void DialogResultChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var window = d as Window;
            if (window != null)
                window.DialogResult = e.NewValue as bool?;
        }

        public static void SetDialogResult(Window target, bool? value)
        {
            target.SetValue(DialogResultProperty, value);
        }
    }
}
