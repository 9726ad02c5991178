/*
 * Runs a WPF publishing window for the library items the plugin application hands over. After the
 * window loads, the items are prepared on a BackgroundWorker, and each item gets a coloured
 * Expander that marks it ready or in error. Upload has two paths. When UploadUrl is not an http
 * address, the files are copied to a folder (or next to each original), and the window closes.
 * Otherwise the upload control is shown, UrlLoaded queues as many items as the loaded page's form
 * has HD_Upload fields, and Submit posts those files as multipart data. Cancel, or a cancelled
 * preparation, stops the workers, disposes the collection and shuts the plugin application down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using EvmeDex.UploadPlugin.ViewModel.SupportClasses;
using System.IO;
using System.Reflection;
using System.Windows.Media;
using EvmeDex.UploadPlugin.Model.Interfaces;
using System.Windows.Markup;
using System.Windows.Controls;
using mshtml;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System.Diagnostics;

namespace EvmeDex.UploadPlugin.ViewModel
{
	public class PublishViewModel : IProgressContext, INotifyPropertyChanged
	{
		#region Member Data

		/// <summary>
		/// Set only by Cancel and read back through Canceled, which the preparation code receives
		/// as its IProgressContext.
		/// </summary>
		private bool _bUserCancelled = false;
		/// <summary>
		/// The batch queued for the currently hooked form; Submit posts these items and then
		/// removes them.
		/// </summary>
		private List<ILibraryItem> _uploadingItems = new List<ILibraryItem>();
		private ILibraryItem _addingReadyLibraryItem;
		private bool _uploadDebugLogging = false;
		/// <summary>
		/// Position in LibraryItemCollection.Items of the next item not yet queued. UrlLoaded
		/// advances it and winds it back by the size of any batch that was never submitted.
		/// </summary>
		private int _libraryItemIndex = 0;
		/// <summary>
		/// Next item index to get an Expander. Each progress report adds one item here, and
		/// RunWorkerCompleted adds the rest from this index, so no item is shown twice.
		/// </summary>
		private int _addingReadyLibraryItemIndex = 0;
		/// <summary>
		/// Raw bytes of the two style XAML resources, read once and rewound before every parse.
		/// </summary>
		private MemoryStream _ExpanderValidXamlCache;
		private MemoryStream _ExpanderErrorXamlCache;

		#endregion Member Data

		#region Constructor

		public PublishViewModel()
		{
			// Preparation phase first; ProgressValue already holds 0, so this assignment raises no
			// notification.
			_state = State.ProgressBar;
			ProgressValue = 0;

			_itemsReady = new ObservableCollection<Expander>();
			// Bindings see every Expander added to _itemsReady but cannot change the list
			// themselves.
			ItemsReady = new ReadOnlyObservableCollection<Expander>(_itemsReady);

			// Check for debug logging via registry
			Microsoft.Win32.RegistryKey regkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\EvmeDex\\EvmeDex\\Internal", false);
			if (regkey != null)
			{
				try
				{
					// A missing value casts to null and makes ToLower throw, and the empty catch
					// then leaves logging off. Only "true", in any letter case, turns it on.
					String val = (String)regkey.GetValue("UploadDebugLogging");
					if (val.ToLower() == "true")
					{
						_uploadDebugLogging = true;
					}
				}
				catch 
				{ 
				
				}
			}
		}

		#endregion Constructor

		#region Public Properties

		/// <summary>
		/// Provides the collection of library items to be validate and upload to server.
		/// </summary>
		public ILibraryItemCollection LibraryItemCollection { get; set; }

		/// <summary>
		/// Like the other bound properties here, the setter notifies only when the value actually
		/// changes, so repeated equal assignments cause no UI refresh.
		/// </summary>
		public double ProgressValue
		{
			get { return _progressValue; }
			set
			{
				if (value != _progressValue)
				{
					_progressValue = value;
					OnPropertyChanged("ProgressValue");
				}
			}
		}
		private double _progressValue;

		public string StatusText
		{
			get { return _statusText; }
			set
			{
				if (value != _statusText)
				{
					_statusText = value;
					OnPropertyChanged("StatusText");
				}
			}
		}
		private string _statusText = string.Empty;

		public Visibility ProgressBarVisibility
		{
			get 
			{ 
				return _progressBarVisibility;
			}
			private set
			{
				if (value != _progressBarVisibility)
				{
					_progressBarVisibility = value;
					OnPropertyChanged("ProgressBarVisibility");
				}
			}
		}
		private Visibility _progressBarVisibility;

		public Visibility SpinnerVisibility
		{
			get 
			{ 
				return _spinnerVisibility;
			}
			private set
			{
				if (value != _spinnerVisibility)
				{
					_spinnerVisibility = value;
					OnPropertyChanged("SpinnerVisibility");
				}
			}
		}
		private Visibility _spinnerVisibility;

		public bool UploadEnabled
		{
			get { return _uploadEnabled; }
			private set
			{
				if (value != _uploadEnabled)
				{
					_uploadEnabled = value;
					OnPropertyChanged("UploadEnabled");
				}
			}
		}
		private bool _uploadEnabled;

		public string UploadUrl
		{
			get { return _uploadUrl; }
			set
			{
				if (value != _uploadUrl &&
					LibraryItemCollection != null)
				{
					char qorAmp = (value.IndexOf('?') == -1 ? '?' : '&');
					_uploadUrl = value + string.Format("{0}HD_NumberTemplates={1}", qorAmp, LibraryItemCollection.Items.Count);
					_uploadUrl = NormalizeUrl(_uploadUrl);
					OnPropertyChanged("UploadUrl");
				}
			}
		}
		private string _uploadUrl = string.Empty;

		public string UploadSiteName
		{
			get { return _uploadSiteName; }
			set 
			{ 
				// Unlike the other properties, this setter raises no change notification.
				_uploadSiteName = value;
			}
		}
		private string _uploadSiteName = string.Empty;

		public Visibility ItemListVisibility
		{
			get { return _itemListVisibility; }
			set
			{
				if (value != _itemListVisibility)
				{
					_itemListVisibility = value;
					OnPropertyChanged("ItemListVisibility");
				}
			}
		}
		private Visibility _itemListVisibility;

		public Visibility UploadControlVisibility
		{
			get 
			{ 
				return _uploadControlVisibility;
			}
			set
			{
				if (value != _uploadControlVisibility)
				{
					_uploadControlVisibility = value;
					OnPropertyChanged("UploadControlVisibility");
				}
			}
		}
		private Visibility _uploadControlVisibility = Visibility.Collapsed;

		public ReadOnlyObservableCollection<Expander> ItemsReady { get; private set; }
		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// Called (as necessary) to update the progress bar in the UI.
		/// </summary>
		/// <param name="progress">A value in the range [0.0, 1.0].</param>
		public void UpdateProgress(double progress)
		{
			// Progress arrives as a fraction in [0, 1], the same scale the bound bar uses.
			ProgressValue = progress;
		}

		/// <summary>
		/// Called prior to each item member being examined (and possibly traversed) during for dependency resolution.
		/// </summary>
		/// <param name="itemIndex"></param>
		public void UpdateStatus(int itemIndex)
		{
			if (LibraryItemCollection != null)
			{
				// Converts the index into a whole percent of the item count. For example, index 2
				// of 8 items gives 25.
				var dividend = (double)itemIndex;
				var divisor = (double)LibraryItemCollection.Items.Count;
				var percentComplete = (int)System.Math.Round(100 * dividend / divisor);
				
				// A computed 0 is reported as 1.
				if( percentComplete == 0 )
					percentComplete = 1;
					
				// Each report, whatever its percent, makes DependencyWorker_ProgressChanged add
				// the next item's Expander. This needs _dependencyWorker, which exists only while
				// preparation is running.
				_dependencyWorker.ReportProgress(percentComplete);		
			}
		}

		/// <summary>
		/// Called when processing is complete to fill the progress bar.
		/// </summary>
		public void Finish()
		{
			// Fills the bar, since 1 is the top of its [0, 1] range.
			ProgressValue = 1;
		}

		#endregion Public Methods

		#region IProgressContext implementation

		public bool Canceled
		{
			get { return _bUserCancelled; }
		}

		#endregion IProgressContext implementation

		#region UploadCommand

		public ICommand UploadCommand
		{
			get
			{
				if (uploadCommand == null)
				{
					// Created once on first access; the command parameter is ignored.
					uploadCommand = new RelayCommand(param => Upload());
				}
				return uploadCommand;
			}
		}
		private RelayCommand uploadCommand;

		public void Upload()
		{
			// If we don't have an http based upload url, copy to local or network folder
			if (LibraryItemCollection.UploadUrl.IndexOf("http") != 0 || 
				LibraryItemCollection.UploadUrl == ".")
			{
				// This branch is reached when UploadUrl does not start with "http" or is ".". For
				// ".", the folder stays null and each package is written next to its source. Any
				// other value is treated as a folder path. If that folder does not exist, nothing
				// is copied, but the window still closes.
				DirectoryInfo upload_di = null;

				if (LibraryItemCollection.UploadUrl != ".")
				{
					// store in value the path to the folder selected
					upload_di = new DirectoryInfo(LibraryItemCollection.UploadUrl);
				}

				// Check if the path is ok - if the folder exists
				if (upload_di == null || upload_di.Exists)
				{
					CopyFilesLocally(upload_di);
				}
				// close the plugin
				HDPlugin.PluginApplication.MainWindow.Close();
				return;
			}

			// http upload - show the upload control
			if (LibraryItemCollection != null)
			{
				ItemListVisibility = Visibility.Hidden;
				UploadControlVisibility = Visibility.Visible;
				_state = State.UploadControl;
				// The setter appends the item count and adds a scheme if the address has none.
				UploadUrl = LibraryItemCollection.UploadUrl;
			}
		}

		/// <summary>
		/// Copies every item; a failure on one item does not stop the others. With a folder, the
		/// source file keeps its name there. With null, the target is the item's FileName with its
		/// extension changed to .hdpkg. For example, C:\t\a.docx is written to C:\t\a.hdpkg.
		/// Package items copy PackageFileName, and other items copy FileName. Existing targets are
		/// overwritten.
		/// </summary>
		private void CopyFilesLocally(DirectoryInfo dinfo)
		{
			bool dynamic_filesystem_dest = (dinfo == null);
			bool success = true;
			for (int i = 0; i < LibraryItemCollection.Items.Count; i++)
			{
				String output_path = string.Empty;
				if (!dynamic_filesystem_dest)
				{
					// store the folder in output_path
					output_path = dinfo.FullName;
				}

				// A failing item clears the success flag and is reported in one message at the end;
				// later items are still copied.
				try
				{
					ILibraryItem library_item = LibraryItemCollection.Items[i];

					String item_input_path;
					if (library_item.UploadItemType == UploadItemType.hdpkg)
						item_input_path = new FileInfo(library_item.PackageFileName).FullName;
					else
						item_input_path = new FileInfo(library_item.FileName).FullName;

					string item_output_path;
					if (dynamic_filesystem_dest)
						item_output_path = System.IO.Path.ChangeExtension(LibraryItemCollection.Items[i].FileName, ".hdpkg");
					else
						item_output_path = Path.Combine(output_path, new FileInfo(item_input_path).Name);

					File.Copy(item_input_path, item_output_path, true);

					// Copy the package manifiest if appropriate
					if ((library_item.UploadItemType == UploadItemType.hdpkg) &&
						(!dynamic_filesystem_dest))
					{
						File.Copy(library_item.PackageManifestXmlFileName,
							Path.ChangeExtension(item_output_path, ".xml"), true);
					}


				}
				catch (Exception)
				{
					success = false;
				}
			}

			// One message box summarises the whole run.
			if (success)
			{
				if (dynamic_filesystem_dest)
				{
					System.Windows.MessageBox.Show("An uploadable template package (identified by the file extension .hdpkg) has been created for each template you selected.  This package is located in the same directory as the original template.");
				}
				else
				{
					System.Windows.MessageBox.Show("The files for the selected library items have been copied to \"" + dinfo.ToString() + "\"");
				}
			}
			else
			{
				System.Windows.MessageBox.Show("Error: the files for some of the selected library items could not be copied.");
			}
		}

		#endregion UploadCommand

		#region CancelCommand

		public ICommand CancelCommand
		{
			get
			{
				if (cancelCommand == null)
				{
					cancelCommand = new RelayCommand(param => Cancel());
				}
				return cancelCommand;
			}
		}
		private RelayCommand cancelCommand;

		public void Cancel()
		{
			// The flag is set before teardown, so preparation code polling Canceled can stop.
			_bUserCancelled = true;
			ShutDown();
		}

		public void WindowLoaded()
		{
			// Everything else here depends on this collection, so this must run before Upload or
			// preparation.
			LibraryItemCollection = HDPlugin.PluginApplication.LibraryItemCollection;
			UploadSiteName = LibraryItemCollection.UploadSiteName;

			// Starts background preparation as soon as the window has its data.
			PrepareUpload();
		}

		public void WindowClosing()
		{
			// Tells ShutDown that the window is already closing, so it does not close it again.
			_bIsClosing = true;
		}

		#endregion CancelCommand

		#region Web Browser Script Events

		public bool PublishViewModel_onsubmit(IHTMLEventObj pEvtObj)
		{
			// Submit always returns false. Handing that back through returnValue cancels the
			// browser's own form post, leaving the post to FormToMultipartPostData.
			pEvtObj.returnValue = Submit();
			return (bool)pEvtObj.returnValue;
		}

		public bool ReadyForSubmit
		{
			get
			{
				// Same three conditions that Submit checks before posting.
				return _subscribedForm != null &&
						LibraryItemCollection != null &&
						_uploadingItems.Count > 0;
			}
		}

		public bool Submit()
		{
			// Posting needs a hooked form, a collection and at least one queued item. Otherwise
			// nothing is sent.
			if (_subscribedForm == null ||
				LibraryItemCollection == null ||
				_uploadingItems.Count == 0)
			{
				return false;
			}

			EventLog log = null;
			// The event log is written only when the registry switch turned debug logging on.
			if (_uploadDebugLogging)
			{
				log = new EventLog();
			}


			if (log != null)
			{
				log.Log = "EvmeDexUploadPlugin";
				log.Source = "EvmeDex Developer";
				log.WriteEntry("Submit, submitting EvmeDex templates upload form for: " + _uploadingItems.Count	+ " library items");
			}

			FormToMultipartPostData formConverter = new FormToMultipartPostData(_webBrowser, _subscribedFormElement, _uploadDebugLogging);

			int i = 0;
			// Batch position i picks the form fields. Queued item i goes to HD_Upload{i}, and a
			// package item's manifest goes to HD_Package_Manifest{i}, but only when the form has
			// that field.
			for (; i < _uploadingItems.Count; i++)
			{
				ILibraryItem uploadItem = _uploadingItems[i];

				if (uploadItem.UploadItemType == UploadItemType.hdpkg)
				{
					// Add the package item
					formConverter.SetFile("HD_Upload" + i, uploadItem.PackageFileName);

					// If a package manifest exists, set that too
					HTMLInputElement manifest = _subscribedFormElement.all("HD_Package_Manifest" + i);
					if (manifest != null)
					{
						formConverter.SetFile("HD_Package_Manifest" + i, uploadItem.PackageManifestXmlFileName);
					}
				}
				else
				{
					formConverter.SetFile("HD_Upload" + i, uploadItem.FileName);
				}

			}

			//Submit
			int items_remaining = LibraryItemCollection.Items.Count - _libraryItemIndex;
			// Passes how many items are still unqueued. For example, with 10 items and a form of 4
			// upload fields, the first post reports 6.
			formConverter.Submit(items_remaining);

			// i equals the batch size here, so the whole batch is removed.
			_uploadingItems.RemoveRange(0, i);
			// Dropping the form makes a repeated submit of the same page a no-op until UrlLoaded
			// hooks a new form.
			_subscribedForm = null;
			_subscribedFormElement = null;

			if (log != null)
			{
				log.Close();
			}

			return false;
		}

		/// <summary>
		/// Called when the upload site's page has loaded: keeps the browser and the page's form,
		/// queues the next items (one per HD_Upload{i} field of the form) and hooks the form's
		/// submit to PublishViewModel_onsubmit. Nothing is queued once every item was posted.
		/// </summary>
		public void UrlLoaded(System.Windows.Controls.WebBrowser webBrowser, System.Windows.Navigation.NavigationEventArgs e)
		{
			// Kept even when the page has no usable form, because Submit's converter needs it.
			_webBrowser = webBrowser;
			HTMLDocument document = webBrowser.Document as HTMLDocument;
			if (document == null || LibraryItemCollection == null)
			{
				return;
			}

			// Only a form that has an HD_Upload0 field is used. Other pages leave the queue and
			// the hook untouched.
			HTMLFormElement form = document.forms.Cast<object>().OfType<HTMLFormElement>().FirstOrDefault(f => f.all("HD_Upload0") != null);
			if (form == null)
			{
				return;
			}

			// Items queued for a form that was never submitted are queued again for this one.
			_libraryItemIndex -= _uploadingItems.Count;
			_uploadingItems.Clear();
			// Fills the batch until the form runs out of consecutive HD_Upload fields or items run
			// out. For example, with 5 items left and fields HD_Upload0 to HD_Upload2, three items
			// are queued and _libraryItemIndex advances by 3.
			while (_libraryItemIndex < LibraryItemCollection.Items.Count &&
				form.all("HD_Upload" + _uploadingItems.Count) != null)
			{
				_uploadingItems.Add(LibraryItemCollection.Items[_libraryItemIndex++]);
			}

			if (_uploadingItems.Count > 0)
			{
				_subscribedForm = form;
				_subscribedFormElement = form;
				// The hook goes on each new form that gets a batch.
				form.onsubmit += PublishViewModel_onsubmit;
			}
		}

		#endregion Web Browser Script Events

		#region Private Methods

		private void PrepareUpload()
		{
			if (LibraryItemCollection != null)
			{
				// Show wait UI
				StatusText = "Please wait while the selected templates are prepared for upload:";

				// Cancellation is enabled so ShutDown's CancelAsync can reach the worker. Progress
				// reporting drives the one-by-one Expander additions.
				_dependencyWorker = new BackgroundWorker();
				_dependencyWorker.WorkerSupportsCancellation = true;
				_dependencyWorker.WorkerReportsProgress = true;
				_dependencyWorker.DoWork += new DoWorkEventHandler(DependencyWorker_DoWork);
				_dependencyWorker.ProgressChanged += new ProgressChangedEventHandler(DependencyWorker_ProgressChanged);
				_dependencyWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(DependencyWorker_RunWorkerCompleted);
				_dependencyWorker.RunWorkerAsync();
			}
		}
		private BackgroundWorker _dependencyWorker = null;

		private void DependencyWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			if (LibraryItemCollection == null)
			{
				return;
			}
			// Cancellation is checked only once, before preparation starts.
			if (_dependencyWorker.CancellationPending)
			{
				e.Cancel = true;
				return;
			}
			if (LibraryItemCollection != null)
			{
				// Runs on the worker thread with this object as the progress context, so
				// UpdateStatus and Canceled are called from there. A false result is remembered as
				// an error for the completion step.
				bool success = LibraryItemCollection.PrepareUpload(this, 0, 1);
				if (!success)
				{
					_bFoundOneOrMoreErrors = true;
				}
			}
		}

		private void DependencyWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			if (LibraryItemCollection == null)
			{
				return;
			}

			// The styles and gradients are built on the first report, before any Expander needs
			// them.
			if (_expanderStyleValid == null)
			{
				LoadExpanderStyles();
			}

			AddItemExpander(LibraryItemCollection.Items[_addingReadyLibraryItemIndex], _addingReadyLibraryItemIndex);
			_addingReadyLibraryItemIndex++;
		}

		private void DependencyWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (LibraryItemCollection == null)
			{
				return;
			}
			// The bar is shown full whether or not every item reported progress.
			ProgressValue = 1;

			// Switch UI to uploadItem ready UI
			_state = State.ItemsProcessed;
			// Clearing the reference stops ShutDown from cancelling a finished worker.
			_dependencyWorker = null;

			// A cancelled run tears everything down instead of showing results.
			if (Canceled)
			{
				ShutDown();
				return;
			}

			SpinnerVisibility = Visibility.Hidden;
			ProgressBarVisibility = Visibility.Hidden;

			// Locked dependent files count as an error, which keeps Upload disabled.
			if (LibraryItemCollection.AnyDependentFilesAreLocked())
			{
				_bFoundOneOrMoreErrors = true;
			}

			// Adds Expanders for any items that preparation did not report individually.
			for (int i = _addingReadyLibraryItemIndex; i < LibraryItemCollection.Items.Count; i++)
			{
				AddItemExpander(LibraryItemCollection.Items[i], i);
			}

			// Upload is enabled only when no step flagged an error. The flag is never cleared.
			if (!_bFoundOneOrMoreErrors)
			{
				StatusText = "The following library entries are ready to upload:";
				UploadEnabled = true;
			}
			else
			{
				StatusText = "One or more errors occurred in the following library entries:";
			}
		}

		private void AddItemExpander(ILibraryItem libraryItem, int itemIndex)
		{
			// The cast below assumes every library item also implements IDataErrorInfo.
			_addingReadyLibraryItem = LibraryItemCollection.Items[itemIndex];

			IDataErrorInfo libraryItemErrorState = (IDataErrorInfo)libraryItem;

			Expander libraryItemExpander = new Expander();
			libraryItemExpander.FontWeight = FontWeights.Normal;
			// The shown number is one-based. For example, the item at index 0 titled "Lease" is
			// headed "(1) Lease".
			libraryItemExpander.Header = string.Format("({0}) {1}", itemIndex + 1, libraryItem.Title);
			if (libraryItem.UploadItemType == UploadItemType.hdpkg)
			{
				libraryItemExpander.Header += " (" + Path.GetFileName(libraryItem.FileName) + ")";
			}
			LibraryItemViewModel viewModel = new LibraryItemViewModel(libraryItem);
			libraryItemExpander.Content = viewModel;
			libraryItemExpander.DataContext = viewModel;

			GradientStopCollection brushGradients = null;
      
            // Template libraries are always rejected, whatever their other state.
            if (libraryItem.UploadItemType == UploadItemType.templateLibrary)
            {
                libraryItemExpander.Style = _expanderStyleError;
                _bFoundOneOrMoreErrors = true;
                viewModel.AddErrorString("Error: You have attempted to upload a evmedex library or a evmedex clause library,\nwhich are not supported on any EvmeDex Server or EvmeDex Cloud platforms");
                libraryItemExpander.IsExpanded = true;
                brushGradients = _gradStopsError;
            }
            else if ((string.IsNullOrEmpty(libraryItemErrorState.Error) && libraryItem.UploadItemType != UploadItemType.hdpkg)
				|| (libraryItem.RequiredFiles.Count > 0 && libraryItem.ServerIsEnabled && 
					 libraryItem.OtherItemsWithSameTemplateId.Count == 0 && !libraryItem.VersionIncompatible))
			{
				libraryItemExpander.Style = _expanderStyleValid;
				brushGradients = _gradStopsValid;
			}
			else
			{
				libraryItemExpander.Style = _expanderStyleError;
				_bFoundOneOrMoreErrors = true;
				// Each applicable reason is added as its own error line.
				if (!libraryItem.ServerIsEnabled && !libraryItem.VersionIncompatible)
				{
					viewModel.AddErrorString("Error: This template must be enabled for use with EvmeDex Server (in Component File Properties) before uploading.");
				}
				// Path.GetExtension returns the extension with its leading dot, so this compares
				// that result to ".cmp" ignoring case.
				if (0 == string.Compare(Path.GetExtension(libraryItem.FileName), ".cmp", StringComparison.OrdinalIgnoreCase) &&
					!libraryItem.UseInterviewComputation)
				{
					viewModel.AddErrorString("Error: The custom interview preference in this component file must be enabled.  Please check the \"Use custom interview\" box in the \"Interview\" tab of the component file properties dialog.");
				}
				if (libraryItem.OtherItemsWithSameTemplateId.Count > 0)
				{
					AddTemplateIdErrorInfo(viewModel);
				}
				brushGradients = _gradStopsError;
				libraryItemExpander.IsExpanded = true;
			}
			// These points make the gradient run from top to bottom down the centre of the
			// Expander.
			System.Windows.Point pt1 = new System.Windows.Point(.5, 0);
			System.Windows.Point pt2 = new System.Windows.Point(.5, 1);
			LinearGradientBrush brush = new LinearGradientBrush(brushGradients, pt1, pt2);
			libraryItemExpander.Background = brush;
			_itemsReady.Add(libraryItemExpander);

			// Now update all items with same template id to have error info
			if (libraryItem.OtherItemsWithSameTemplateId.Count > 0)
			{
				// First, change the item colors of the duplicate ids
				foreach (ILibraryItem otherItem in libraryItem.OtherItemsWithSameTemplateId)
				{
					foreach (Expander expander in _itemsReady)
					{
						if (!object.ReferenceEquals(expander, libraryItemExpander))
						{
							LibraryItemViewModel expanderViewModel = (LibraryItemViewModel)expander.DataContext;

							if (object.ReferenceEquals(otherItem, expanderViewModel.LibraryItem))
							{
								expander.Background = new LinearGradientBrush(_gradStopsError, pt1, pt2);
								expander.IsExpanded = true;
								expander.Style = _expanderStyleError;
								AddTemplateIdErrorInfo(expanderViewModel);
							}
						}
					}
				}
			}
		}

		private void AddTemplateIdErrorInfo(LibraryItemViewModel libraryItemViewModel)
		{
			// Replaces the item's existing errors with the duplicate-ID explanation.
			ILibraryItem libraryItem = libraryItemViewModel.LibraryItem;

			libraryItem.ClearErrors();
			// Singular or plural follows the duplicate count. One other item gives "template has",
			// and two or more give "templates have".
			libraryItemViewModel.AddErrorString(string.Format(
				"Error: This template does not have a <unique Template ID>. (Follow the hyperlink to learn more.) The following template{0} {1} the same ID as this one:",
				libraryItem.OtherItemsWithSameTemplateId.Count > 1 ? "s" : string.Empty,
				libraryItem.OtherItemsWithSameTemplateId.Count > 1 ? "have" : "has"
				));

			foreach (ILibraryItem otherWithSameId in libraryItem.OtherItemsWithSameTemplateId)
			{
				// One tab-indented line per duplicate, showing its title and file.
				libraryItemViewModel.AddErrorString(string.Format("\t{0} ({1})", otherWithSameId.Title, otherWithSameId.FileName));
			}
            libraryItemViewModel.CommonConfusionsUrl = "http://help.evmedex.example/developer/webhelp/index.htm#Getting_Started_1/Caveats.htm#Template_ID_Conflicts";
            // The three hyperlink text parts are notified after the link target is set, so
            // bindings re-read them.
            libraryItemViewModel.OnPropertyChanged("ErrorTextBeforeHyperLink");
			libraryItemViewModel.OnPropertyChanged("ErrorTextOfHyperLink");
			libraryItemViewModel.OnPropertyChanged("ErrorTextAfterHyperLink");

		}

		private static string NormalizeUrl(string url)
		{
			string normalizedUrl = url;
			// A single leading '/' is dropped only from the copy being examined. A URL that
			// already has a scheme is returned unchanged.
			if (url[0] == '/' && url[1] != '/')
			{
				url = url.Substring(1);
			}

			// If the url doesn't start with "http" to provide the protocol, make one up
			if (url.IndexOf("http://") != 0 && url.IndexOf("https://") != 0)
			{
				int port = -1;

				// Find port number, if any, in url
				int i = 0;
				while (Char.IsLetterOrDigit(url[i]) || url[i] == '-')
				{
					++i;
				}
				if (url[i] == ':')
				{
					int pos = ++i;
					while (Char.IsDigit(url[i]))
					{
						++i;
					}
					// A port needs at least two digits, so "host:8/x" keeps port -1.
					if ((i - pos) > 1)
					{
						int ptmp;
						if (Int32.TryParse(url.Substring(pos, i - pos), out ptmp))
						{
							port = ptmp;
						}
					}
				}
				// Guess that https uses port 443
				if (port == 443)
				{
					normalizedUrl = "https://" + url;
				}
				else
				{
					normalizedUrl = "http://" + url;
				}
			}
			return normalizedUrl;
		}

		#endregion Private Methods

		#region Subscribed Form Data

		private mshtml.HTMLFormElement _subscribedFormElement = null;

		#endregion Subscribed Form Data


		#region ResourceDictionary Data

		private Style _expanderStyleValid;
		private Style _expanderStyleError;
		private GradientStopCollection _gradStopsError;
		private GradientStopCollection _gradStopsValid;

		#endregion ResourceDictionary Data

		#region Add Items ReadyState View

		private void LoadExpanderStyles()
		{
			CacheTemplateViewXamlFiles();

			// Both styles are parsed fresh from the cached bytes, which the call above has
			// rewound.
			_expanderStyleValid = (Style)XamlReader.Load(_ExpanderValidXamlCache);
			_expanderStyleError = (Style)XamlReader.Load(_ExpanderErrorXamlCache);

			// Three-stop vertical gradients, shared by every error Expander and every valid
			// Expander respectively.
			_gradStopsError = new GradientStopCollection
					{
						new GradientStop(Colors.Beige, 0.0),
						new GradientStop((Color)ColorConverter.ConvertFromString("#FF6666"), .5),
						new GradientStop(Colors.LightSalmon, 1.0),
					};

			_gradStopsValid = new GradientStopCollection
					{
						new GradientStop(Colors.AliceBlue, 0.0),
						new GradientStop(Colors.LightCyan, .5),
						new GradientStop((Color)ColorConverter.ConvertFromString("#C7E6FF"), 1.0),
					};
		}

		private void CacheTemplateViewXamlFiles()
		{
			// After the first call, the caches are only rewound so XamlReader reads from the start
			// again.
			if ((_ExpanderErrorXamlCache != null) && (_ExpanderValidXamlCache != null))
			{
				_ExpanderValidXamlCache.Seek(0, SeekOrigin.Begin);
				_ExpanderErrorXamlCache.Seek(0, SeekOrigin.Begin);
				return;
			}

			var assembly = GetType().Assembly;
			Stream stream = assembly.GetManifestResourceStream("EvmeDex.UploadPlugin.View.ItemExpanderValid.xaml");
			// The resource is read fully into memory, so its stream can be disposed immediately.
			byte[] blob = stream.ReadAllBytes();
			stream.Dispose();
			_ExpanderValidXamlCache = new MemoryStream();
			_ExpanderValidXamlCache.Write(blob, 0, blob.Length);
			_ExpanderValidXamlCache.Seek(0, SeekOrigin.Begin);

			stream = assembly.GetManifestResourceStream("EvmeDex.UploadPlugin.View.ItemExpanderError.xaml");
			blob = stream.ReadAllBytes();
			stream.Dispose();
			_ExpanderErrorXamlCache = new MemoryStream();
			_ExpanderErrorXamlCache.Write(blob, 0, blob.Length);
			_ExpanderErrorXamlCache.Seek(0, SeekOrigin.Begin);
		}

		/// <summary>
		/// State of the UI during various phases of processing.
		/// </summary>
		private enum State
		{
			ProgressBar,				// calculating dependencies and prepping item package(s)
			ItemsProcessed,			// dependency/packaging is complete
			UploadControl,				// Upload control is showing
		}

		/// <summary>
		/// Provides binding to individual library items to be validated and uploaded.
		/// </summary>
		private ObservableCollection<Expander> _itemsReady;
		#endregion

		#region PackageWorker Methods

		private System.ComponentModel.BackgroundWorker _packageWorker;

		#endregion PackageWorker Methods

		#region Private Methods

		/// <summary>
		/// Teardown order is: cancel the workers, dispose the collection and clear both references
		/// to it, close the main window unless it is already closing, then shut the plugin
		/// application down. Because LibraryItemCollection is null afterwards, worker callbacks
		/// that arrive later return at their null checks.
		/// </summary>
		private void ShutDown()
		{
			// gently close the background workers
			if (_dependencyWorker != null)
			{
				_dependencyWorker.CancelAsync();
			}

			if (_packageWorker != null)
			{
				_packageWorker.CancelAsync();
			}

			// Destroy COM object
			if (LibraryItemCollection != null)
			{
				// This disposal call comes before the reference is dropped.
				LibraryItemCollection.ILibraryItemCollection_Dispose();
				LibraryItemCollection = null;
			}

			// now pull the pluginApplication out from under all these windows...
			if (HDPlugin.PluginApplication != null)
			{
				// Inform plugin that we're done with the library item collection so COM object cleanup can finish
				HDPlugin.PluginApplication.LibraryItemCollection = null;

				// kill the main window
				if (!_bIsClosing)
				{
					// Skipped during WindowClosing, when the window is already going away.
					HDPlugin.PluginApplication.MainWindow.Close();
				};

				// shutdown the app
				HDPlugin.PluginApplication.Shutdown();
				HDPlugin.PluginApplication = null;
			}
		}

		#endregion

		#region Private Properties

		/// <summary>
		/// Set by failed preparation, locked files or any error Expander, and never reset. It
		/// decides whether Upload is enabled.
		/// </summary>
		private bool _bFoundOneOrMoreErrors = false;

		private bool _bIsClosing = false;
		private PublishViewModel.State _state;
		/// <summary>
		/// Holds the same form as _subscribedFormElement. Both are set in UrlLoaded and cleared
		/// after Submit posts.
		/// </summary>
		private IHTMLFormElement _subscribedForm = null; 
		private System.Windows.Controls.WebBrowser _webBrowser;

		#endregion Private Properties

		#region INotifyPropertyChanged implementation

		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged(string propertyName)
		{
			// With no subscribers, nothing is raised.
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion INotifyPropertyChanged implementation
	}
}
