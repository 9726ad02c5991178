/*
 * Provides a user control that, once loaded, creates the window type held in its Tag, gives it the
 * control's DialogViewModel as data context, and shows it modally or not according to ModalView.
 * When that window closes, the control closes the model's WindowWrapper and then runs the model's
 * DoCallBack.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using EvmeDex.UploadPlugin.ViewModel;

namespace EvmeDex.UploadPlugin.Model.View.SupportClasses
{
    public class WindowViewRouter : UserControl
    {
        private DialogViewModel model;

        public WindowViewRouter()
        {
            Loaded += WindowViewRouter_Loaded;
        }

        void WindowViewRouter_Loaded(object sender, RoutedEventArgs e)
        {
            this.model = this.DataContext as DialogViewModel;
            // Tag must hold the Type of a Window subclass with a public parameterless constructor.
            var view = Activator.CreateInstance(this.Tag as Type) as Window;
            view.DataContext = this.model;

            view.Closed += this.View_Closed;

            // ShowDialog blocks inside this Loaded handler until the view closes.
            if (this.model.ModalView)
            {
                // Start a new WPF view (window) within the cross appdomain boundary.
                // This is a modal window.
                view.ShowDialog();
            }
            else
            {
                view.Show();
            }
        }

        private void View_Closed(object sender, EventArgs e)
        {
            this.model.WindowWrapper.Close();
            this.model.DoCallBack();
        }
    }
}
