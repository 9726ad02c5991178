using System.Windows;

namespace EvmeDex.UploadPlugin.ViewModel
  {
    internal class DialogViewModel : ViewModelBase
      {
        private bool? dialogResult = null;

        public DialogViewModel(bool modalView, PublishViewModel innerViewModel = null, System.Action<DialogViewModel> onClosed = null)
          {
            ModalView = modalView; 
            OnClosed = onClosed;
            InnerViewModel = innerViewModel;
          }

        /// <summary>
        /// Property is non-null if the dialog window can set its value (Ok or Cancel) 
        /// </summary>
        public bool? DialogResult
          {
            get
              {
                return dialogResult;
              }

            set
              {
                dialogResult = value;
                OnPropertyChanged("DialogResult");
              }
          }

        /// <summary>
        /// Call back function set by sender
        /// </summary>
        public System.Action<DialogViewModel> OnClosed { get; set; }

        /// <summary>
        /// This is a way to trigger a call back
        /// </summary>
        public void DoCallBack()
          {
            // Without a registered callback this does nothing.
            if (OnClosed != null)
              {
                OnClosed(this);
              }
          }

        public Window WindowWrapper { get; private set; }

        public PublishViewModel InnerViewModel { get; set; }

        /// <summary>
        /// If modal is true, this dialog windows is shown after it has been created.
        /// </summary>
        public bool ModalView { get;  private set; }

        public void PresentView()
          {
            // The window is created zero-sized, borderless, far off screen and hidden from the
            // taskbar, so it hosts this view model as content without being visible to the user.
            Window win = new Window();
            WindowWrapper = win;
            win.Height = 0;
            win.Width = 0;
            win.Left = int.MinValue;
            win.ShowInTaskbar = false;
            win.WindowStyle = WindowStyle.None;
            win.Content = this;
            // Show is only called when ModalView is true; otherwise the window is created and kept
            // in WindowWrapper but never shown.
            if (ModalView)
              win.Show();
          }
      }
  }
