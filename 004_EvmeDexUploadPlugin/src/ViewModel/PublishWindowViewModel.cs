using System.Windows.Input;
using EvmeDex.UploadPlugin.ViewModel.SupportClasses;

namespace EvmeDex.UploadPlugin.ViewModel
  {
    /// <summary>
    /// Always built with ModalView true, so PresentView shows the hidden host window.
    /// </summary>
    internal class PublishWindowViewModel : DialogViewModel
      {
        private RelayCommand dialogOkayCommand = null;

        public PublishWindowViewModel(PublishViewModel model, System.Action<DialogViewModel> onClosed = null)
            : base(true, model, onClosed)
          {
          }

        /// <summary>
        /// Associate Ok button with DialogOkayCommand.
        /// </summary>
        public ICommand DialogOkayCommand
          {
            get
              {
                // The command is created once on first access and reused, so bindings always see
                // the same instance.
                if (dialogOkayCommand == null)
                  {
                    dialogOkayCommand = new RelayCommand(param => this.DialogOkay());
                  }

                return dialogOkayCommand;
              }
          }

        /// <summary>
        /// Updates dialog result property.
        /// The parent window View component listens to this update and triggers closing of the dialog.
        /// </summary>
        private void DialogOkay()
          {
            DialogResult = true;
          }
      }
  }
