/*
 * Base view model that raises PropertyChanged and routes Dispose to OnDispose, which does nothing
 * unless a subclass overrides it. ViewId notifies on every set, even when the value is unchanged.
 */
using System;
using System.ComponentModel;

namespace EvmeDex.UploadPlugin.ViewModel
{
	public class ViewModelBase : INotifyPropertyChanged, IDisposable
	{
		public string ViewId
		{
			get { return viewId; }
			set { viewId = value; OnPropertyChanged("ViewId"); }
		}
		private string viewId = string.Empty;

		#region PropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion PropertyChanged

		#region IDisposable

		protected virtual void OnDispose()
		{

		}

		public void Dispose()
		{
			OnDispose();
		}

		#endregion IDisposable



	}
}
