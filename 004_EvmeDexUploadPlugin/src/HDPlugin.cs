/*
 * Adds a host context-menu extension with an "Upload" submenu, one item per configured upload
 * site. When the menu opens, ContextGetMenuTitle reloads the site entries and rebuilds the list of
 * selected library entries from the host's selection. The host then calls ContextGetMenuEntry once
 * per position; each call stores the host's command id on the matching entry. When an item is
 * chosen, ContextCommand finds the entry by that id, checks the selection and builds a
 * LibraryItemCollection. It then starts a WPF application on an STA thread in a new AppDomain. The
 * static _pluginApplication marks that domain as running, and every menu method returns early
 * until the upload domain calls PluginApplicationEnded.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Policy;
using System.Text;
using System.Threading;
using System.Windows;
using System.Collections.Generic;
using EvmeDex.UploadPlugin.Model;
using EvmeDex.UploadPlugin.Model.Interfaces;
using Application = EvmeDex.Host.Application;

namespace EvmeDex.UploadPlugin
{
	/// <summary>
	/// Deriving from MarshalByRefObject means the upload domain, which receives this instance
	/// through SetData, calls PluginApplicationEnded on this object in the host's domain through a
	/// proxy.
	/// </summary>
	[Serializable]
	[Guid("A6C89D2D-7598-45C3-B572-12F34C092EF6")]
	public class HDPlugin : MarshalByRefObject, ILibraryWindowContextMenuExtension
	{
        private string _messageBoxCaption = "EvmeDex Upload";

        /// <summary>
        /// Built anew by each command that gets past the first checks, then handed to the upload
        /// domain under the key "LibraryItemCollection".
        /// </summary>
        private ILibraryItemCollection _libraryItemCollection;
        /// <summary>
        /// Shown at the start of ContextCommand; its handle is passed to the upload domain, and the
        /// field is cleared in the finally block.
        /// </summary>
        private PleaseWait _pleaseWait;
        /// <summary>
        /// Top-left corner recorded by PositionForm_Load and passed to the upload domain as
        /// "startupPosition".
        /// </summary>
        private Point _windowStartupPosition;

        /// <summary>
        /// Refilled on each menu opening by ContextGetMenuTitle and read by ContextCommand;
        /// duplicates are detected with List.Contains, so LibraryEntry's equality decides what
        /// counts as the same entry.
        /// </summary>
        private readonly List<LibraryEntry> _selectedLibraryEntries = new List<LibraryEntry>();
        /// <summary>
        /// Taken from ContextMenuList.Entries each time the menu opens; ContextGetMenuEntry writes
        /// command ids into these entries and ContextCommand looks them up here.
        /// </summary>
        private ContextMenuList _contextMenuEntries;
        /// <summary>
        /// While false, ContextGetMenuTitle only releases the caret entry and adds no menu.
        /// </summary>
        private bool bLoadPlugin = true;

        /// <summary>
        /// Static, so one host application object is shared by every instance and by EvmeDexHwnd;
        /// it is created lazily the first time either needs it.
        /// </summary>
        private static object _evmeDexApplication;


		public HDPlugin()
		{
            // _pluginApplication is static, so this resets the running marker for every instance
            // in this domain, not only for the new one.
            _pluginApplication = null;
		}


	    /// <summary>
	    /// Runs the command the host picked. The separator entry and the edit-sites entry are
	    /// handled in place. For any other entry, the target and each selected entry are checked,
	    /// and then either the first error is shown in a message box or the upload window is
	    /// started in a new domain.
	    /// </summary>
	    public void ContextCommand(int commandId)
    	{
            try
            {
                _pleaseWait = new PleaseWait();
                _pleaseWait.Show();
                string error = string.Empty;

                // Non-null while an upload window's domain is running, so a second command is
                // ignored until that window's application has ended.
                if (_pluginApplication != null)
                    return; //ignore additional commands once we've created the library item collection

                if (HelperClass.IsSilverlightAvailable() == false)
                {
                    error = "The Microsoft Silverlight 5 SDK is required to prepare library items for uploading using this command. Please download and install the Silverlight 5 SDK, and then try again. You can download the SDK from the Microsoft Download Center: http://www.microsoft.com/en-us/download/details.aspx?id=28359";
                }

                // Skipped when the SDK check failed; the item loop then breaks on its first pass
                // and the error is shown.
                if (error.Length == 0)
                {
                    ContextMenuEntry menuEntry = null;
                    // CommandId on each entry was set by ContextGetMenuEntry when the host asked
                    // for that menu position.
                    foreach (var entry in _contextMenuEntries)
                    {
                        if (entry.CommandId == commandId)
                        {
                            menuEntry = entry;
                            break;
                        }
                    }

                    // No matching entry, or a separator entry (site name "-"), closes the wait
                    // window and does nothing else.
                    if ((menuEntry == null) || (menuEntry.SiteName == "-"))
                    {
                        _pleaseWait.Close();
                        return;
                    }

                    // The edit-sites entry opens the sites dialog, restoring its stored size when
                    // one exists (-1 means none) and saving the final size afterwards.
                    if (menuEntry.IsEditSitesEntry)
                    {
                        int dlgWidth, dlgHeight;
                        HelperClass.GetUploadSitesListDlgDimensions(out dlgWidth, out dlgHeight);

                        var form = new PublishingSitesListDialog(_contextMenuEntries);

                        if (dlgWidth != -1 && dlgHeight != -1)
                        {
                            form.Width = dlgWidth;
                            form.Height = dlgHeight;
                        }

                        form.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
                        form.ShowDialog();

                        HelperClass.SaveUploadSitesListDlgDimensions(form.Width, form.Height);
                        _pleaseWait.Close();
                        return;
                    }

                    //check to make sure that the specified (previously selected) folder still exists
                    if (menuEntry.Url.Length > 0 && menuEntry.Url.IndexOf("http") != 0)
                    {
                        var targetFolder = new DirectoryInfo(menuEntry.Url);
                        if (!targetFolder.Exists)
                        {
                            error = string.Format("The folder \"{0}\" associated with the upload site \"{1}\" no longer exists.", menuEntry.Url, menuEntry.SiteName);
                        }
                    }

                    //create the library item collection, but wait to run the app until all LibraryItems are 
                    // added to the collection, so the collection is completely populated when the application starts to run
                    _libraryItemCollection = new LibraryItemCollection();

                    // Save Locally is marked by an UploadUrl of "."; the check after the item loop
                    // detects this command by that value.
                    if (menuEntry.IsSaveLocallyEntry)
                    {
                        _libraryItemCollection.UploadUrl = ".";                    
                    }
                    else
                    {
                        _libraryItemCollection.UploadUrl = menuEntry.Url;                        
                    }

                    _libraryItemCollection.UploadSiteName = menuEntry.SiteName;
                }

	            // Each entry is tested in turn as a template, URL, library file and then existing
	            // file; the first match decides its UploadItemType, and the first error ends the
	            // loop.
	            foreach (var le in _selectedLibraryEntries)
	            {
	                if (error.Length > 0)
	                {
	                    break;
	                }

	                try
	                {
	                    // url goes to IsUrl by ref and can be rewritten there; path takes the
	                    // rewritten value only in the URL branch.
	                    string url = le.FilePath;

	                    string path = url;
	                    var itemType = UploadItemType.hdpkg;

                        // Templates keep the hdpkg type. A template is accepted only when its
                        // ".cmp" component file is present.
                        if (HelperClass.IsTemplateFile(path))
                        {
                            //check for associated component file
                            if (HelperClass.TemplateHasComponentFile(path) == false)
                            {
                                // Path.ChangeExtension names the expected companion, for example
                                // "report.tpl" gives "report.cmp".
                                error = string.Format("Error: the template file \"{0}\" is missing its associated component file \"{1}\"", le.FilePath, Path.ChangeExtension(le.FilePath, ".cmp"));
                            }
                        }
                        else if (HelperClass.IsUrl(ref url))
                        {
                            itemType = UploadItemType.Url;
                            path = url;
                        }
                        else if (HelperClass.IsLibraryFile(path))
	                    {
	                        itemType = UploadItemType.templateLibrary;
	                    }
	                    else if (File.Exists(path))
	                    {
	                        itemType = UploadItemType.File;
	                    }
	                    else
	                    {
	                        // Reached when the path is none of template, URL, library file or
	                        // existing file.
	                        error = string.Format("The selected file cannot be found: {0}", le.FilePath);
	                    }                        

	                    if (error.Length == 0)
	                    {
	                        // Every item receives the collection's TemporaryPackagePath, so all
	                        // items from one command share it.
	                        _libraryItemCollection.AddLibraryItem(new LibraryItem(itemType, path, le.Title, le.Description, le.HDLibraryPath, _libraryItemCollection.TemporaryPackagePath, le.CommandLineSwitches));
	                    }
	                }
	                catch (ArgumentException ae)
	                {
	                    // Exceptions from the helpers or the LibraryItem constructor become this
	                    // entry's error instead of escaping to the host.
	                    error = string.Format("An ArgumentException occurred while processing the library item {0} with the message: {1}", le.FilePath, ae.Message);
	                }
	                catch (Exception e)
	                {
	                    error = string.Format("An Exception occurred while processing the library item {0} with the message: {1}", le.FilePath, e.Message);
	                }
	            }

	            // True only for the Save Locally command, whose UploadUrl is "."; false when no
	            // collection was built.
	            var hasLocalExtension = _libraryItemCollection != null && _libraryItemCollection.UploadUrl == ".";
	            // Every branch except the template branch sets a type or an error, so "all
	            // hdpkg" means templates only. An empty collection passes because All is true on
	            // an empty sequence.
	            if (_libraryItemCollection != null && !_libraryItemCollection.Items.All(t => t.UploadItemType == UploadItemType.hdpkg))
	            {
	                // Save Locally command only applies to template files
	                if (hasLocalExtension)
	                {
	                    error = "The \"Save Locally\" command applies only to templates";
	                }
	            }

                // On any error the wait window closes first, then the message box shows the error
                // and no domain is created.
                if (error.Length > 0)
                {
                    _pleaseWait.Close();
                    System.Windows.Forms.MessageBox.Show(error, _messageBoxCaption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
                }
                else
                {
                    var setup = new AppDomainSetup() 
                    { 
                        ApplicationBase = "", 
                        ApplicationName = "EvmeDex.UploadPlugin", 
                        PrivateBinPath = "", 
                        ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile
                    };

                    // Strong name the new app domain
                    Evidence evidence = this.GetType().Assembly.Evidence;
                    // A new GUID string names the domain, so each command gets a distinct domain
                    // name; the assembly's evidence is applied to it.
                    AppDomain uploadDomain = AppDomain.CreateDomain(Guid.NewGuid().ToString(), evidence, setup);
                    // These values are read back inside the upload domain with GetData: the
                    // collection, the wait window's handle, and this plugin, which arrives as a
                    // proxy because HDPlugin is a MarshalByRefObject.
                    uploadDomain.SetData("LibraryItemCollection", _libraryItemCollection);
                    uploadDomain.SetData("PleaseWaitHandle", _pleaseWait.Handle);
                    uploadDomain.SetData("HDPlugin", this);

                    // Runs inside uploadDomain through DoCallBack; it only starts the thread and
                    // returns, so the host's thread is not held while the WPF window is open.
                    CrossAppDomainDelegate call = delegate()
                    {
                        // Static fields are per AppDomain, so PluginApplication set here is the
                        // upload domain's copy, while the host's field holds the domain itself.
                        // Run blocks until the WPF application shuts down, and only then does
                        // PluginApplicationEnded clear the host's marker.
                        Thread thread = new Thread(delegate()
                        {
                            // Startup Wpf application

                            // Create the plugin Wpf App
                            PluginApplication = new App();

                            // Set the LibraryItemCollection object for the app domain
                            PluginApplication.LibraryItemCollection = (ILibraryItemCollection)AppDomain.CurrentDomain.GetData("LibraryItemCollection");

                            // Set the first run state to busy.
                            HelperClass.SetBusyState();

                            // Build the application object tree
                            PluginApplication.InitializeComponent();

                            // Pass control to the application object
                            PluginApplication.Run();

                            // Tell the plugin in the host's domain that it may take commands again
                            ((HDPlugin)AppDomain.CurrentDomain.GetData("HDPlugin")).PluginApplicationEnded();
                        });

                        // WPF windows need a single-threaded apartment thread.
                        thread.SetApartmentState(System.Threading.ApartmentState.STA);
                        thread.Start();    
                     };

                    // The invisible 740x480 form exists only so PositionForm_Load can record where a
                    // window of that size would sit when centred on the parent.
                    var positionForm = new System.Windows.Forms.Form()
                    {
                        Width = 740,
                        Height = 480,
                        Opacity = 0
                    };

                    positionForm.Load += PositionForm_Load;
                    positionForm.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                    // ShowDialog returns as soon as PositionForm_Load has recorded the position
                    // and closed the form.
                    positionForm.ShowDialog();
                    // Set after ShowDialog returns, so the position recorded in PositionForm_Load is
                    // already filled in.
                    uploadDomain.SetData("startupPosition", _windowStartupPosition);

                    // Set before DoCallBack so that menu calls arriving from now on are ignored
                    // until PluginApplicationEnded runs.
                    _pluginApplication = uploadDomain;
                    uploadDomain.DoCallBack(call);
                }
            }
            finally
            {
                // Cleared on every exit path; by then the window's handle has already been copied
                // into the upload domain when one was created.
                _pleaseWait = null;
            }
		}

	    /// <summary>
	    /// Copies where Windows Forms placed the centred form into _windowStartupPosition and
	    /// closes it, which ends the ShowDialog in ContextCommand.
	    /// </summary>
	    void PositionForm_Load(object sender, EventArgs e)
	    {
	        var window = sender as System.Windows.Forms.Form;
            _windowStartupPosition.X = window.Left;
            _windowStartupPosition.Y = window.Top;
            window.Close();
	    }

        /// <summary>
        /// Fills one submenu item per call. For a position inside the list, it returns the site
        /// name and enabled state, stores the host's commandId on that entry, and asks to be called
        /// again. Past the end, it returns empty text with callAgain false. With three entries,
        /// positions 0 to 2 add items and position 3 ends the list.
        /// </summary>
        public void ContextGetMenuEntry(int menuPosition, ref string menuText, ref bool enabled, ref bool callAgain, int commandId)
		{
            if (_pluginApplication != null)
                return; //ignore additional commands once we've created the library item collection

            if (menuPosition >= 0 && menuPosition < _contextMenuEntries.Count)
            {
                var menuEntry = _contextMenuEntries[menuPosition];
                menuText = menuEntry.SiteName;
                enabled = menuEntry.IsEnabled;
                menuEntry.CommandId = commandId;
                callAgain = true;
                return;
            }

            menuText = "";
            callAgain = false;
		}

		/// <summary>
		/// Runs when the host builds the context menu. It reloads the site entries, makes sure the
		/// shared host application object exists, rebuilds _selectedLibraryEntries from the current
		/// selection and releases the caret entry. Only then does it set the "Upload" title at
		/// position 3, with separators on both sides.
		/// </summary>
		public void ContextGetMenuTitle(string libraryPath, LibraryEntity caretEntry, ref string menuTitle, ref int menuPosition,
			ref bool enabled, ref bool separatorBefore, ref bool separatorAfter)
		{
            if (bLoadPlugin == false)
            {
                Marshal.ReleaseComObject(caretEntry);
                return;
            }

            if (_pluginApplication != null)
                return; //ignore additional commands once we've created the library item collection

            _contextMenuEntries = ContextMenuList.Entries;

            // Created once per domain from the CLSID in the host type library and cached in the
            // static field, which EvmeDexHwnd shares.
            if (_evmeDexApplication == null)
			{
                // From EvmeDex typelib
                var interopAppType = Type.GetTypeFromCLSID(new Guid("8A202ADA-F14D-4F1B-86F9-8B18EE76E0C1"));
                _evmeDexApplication = (Application)Activator.CreateInstance(interopAppType);				
			}

            object selectedItems = null;
            _selectedLibraryEntries.Clear();

	        try
	        {
                ((Application)_evmeDexApplication)._GetSelectedLibraryItems(ref selectedItems);
	            // A null result means nothing is selected; the finally block still releases
	            // caretEntry, and the title outputs stay as the host passed them.
	            if (selectedItems == null)
	                return;

	            // The selection is read as an object array; AddSelectedLibraryEntries casts each
	            // element to _LibraryEntity2.
	            AddSelectedLibraryEntries(selectedItems as object[]);
	        }
	        finally
            {//clean up any references
                // ReleaseComObject throws for an object that is not a COM wrapper, hence the
                // IsComObject check.
                if (Marshal.IsComObject(caretEntry)) Marshal.ReleaseComObject(caretEntry);
            }

		    menuTitle = "Upload";
			menuPosition = 3;
			separatorBefore = true;
			separatorAfter = true;
		}

	    /// <summary>
	    /// Turns the selection into LibraryEntry objects: a plain item is added directly, and a
	    /// folder is walked breadth-first, adding each non-folder found below it. An entry already
	    /// in the list is not added again. If it turns up under a new library path, that path is
	    /// appended to the stored entry's HDLibraryPath after a '|', so one template under folders
	    /// A and B yields HDLibraryPath "A|B".
	    /// </summary>
	    private void AddSelectedLibraryEntries(object[] selectedItems)
	    {
	        LibraryEntry existingEntry = null;
	        var allpaths = new List<string>();

	        foreach (_LibraryEntity2 le in selectedItems)
	        {
	            if (le.isFolder)
	            {
	                // The folder itself is dequeued first and skipped as a folder, then its
	                // children are enqueued; nested folders expand the same way.
	                var queue = new Queue<_LibraryEntity2>();
	                queue.Enqueue(le);
	                while (queue.Count != 0)
	                {
	                    var current = queue.Dequeue();
	                    if (!current.isFolder)
	                    {
	                        var newEntry = new LibraryEntry(
                                current.TemplateFullPath,
                                current.Title,
                                current.Description,
                                ExtractHDLibraryPath(current),
                                ExtractCommandLineSwitches(current));

	                        // Duplicate key of library path plus title, for example
	                        // "Root\Sub\Item"; allpaths lives only for this call.
	                        var path = newEntry.HDLibraryPath + "\\" + newEntry.Title;
	                        if (!_selectedLibraryEntries.Contains(newEntry))
	                        {
	                            allpaths.Add(path);
	                            _selectedLibraryEntries.Add(newEntry);
	                        }
	                        else
	                        {
	                            if (!allpaths.Contains(path))
	                            {
	                                allpaths.Add(path);
	                                // Finds the stored entry with the same file path, compared
	                                // case-insensitively through ToLower.
	                                existingEntry = _selectedLibraryEntries.Where(le2 => le2.FilePath.ToLower() == newEntry.FilePath.ToLower()).FirstOrDefault();
	                                existingEntry.HDLibraryPath = existingEntry.HDLibraryPath + "|" + newEntry.HDLibraryPath;
	                            }
	                        }
	                    }
	                    // Every dequeued node's children are enqueued by index through Item,
	                    // whether or not the node is a folder.
	                    for (int i = 0; i < current.Count; i++)
	                    {
	                        queue.Enqueue((_LibraryEntity2)current.Item(i));
	                    }
	                }
	            }
	            else
	            {
	                // Same duplicate handling as in the folder walk, applied to a single selected
	                // item.
	                var newEntry = new LibraryEntry(le.TemplateFullPath, le.Title, le.Description, ExtractHDLibraryPath(le), ExtractCommandLineSwitches(le));
	                var path = newEntry.HDLibraryPath + "\\" + newEntry.Title;
	                if (!_selectedLibraryEntries.Contains(newEntry))
	                {
	                    allpaths.Add(path);
	                    _selectedLibraryEntries.Add(newEntry);
	                }
	                else
	                {
	                    if (!allpaths.Contains(path))
	                    {
	                        allpaths.Add(path);
	                        existingEntry = _selectedLibraryEntries.Where(le2 => le2.FilePath.ToLower() == newEntry.FilePath.ToLower()).FirstOrDefault();
	                        existingEntry.HDLibraryPath = existingEntry.HDLibraryPath + "|" + newEntry.HDLibraryPath;
	                    }
	                }
	            }
	        }
	    }

	    /// <summary>
	    /// Builds the entity's container path by walking Parent links to the root and prepending
	    /// each title with '\' between them; the entity's own title is left out. Parents "Inner"
	    /// then "Outer" give "Outer\Inner", and an entity with no parent gives an empty string.
	    /// </summary>
	    private string ExtractHDLibraryPath(_LibraryEntity2 le)
	    {
	        var sb = new StringBuilder();

            var parent = le.Parent;

            while (parent != null)
            {
                if (sb.Length > 0)
                    sb.Insert(0, '\\');

                sb.Insert(0, parent.Title);

                parent = parent.Parent;
            }

            return sb.ToString();
	    }

	    /// <summary>
	    /// Returns TemplatePath from its first '/' onward, slash included, or an empty string when
	    /// there is none; "x.tpl /a /b" gives "/a /b".
	    /// </summary>
	    private string ExtractCommandLineSwitches(_LibraryEntity2 le)
	    {//read the switches in the template path
            var switchString = string.Empty;
            var indexOfTemplateSwitches = le.TemplatePath.IndexOf('/');
            if (indexOfTemplateSwitches != -1)
            {
                switchString = le.TemplatePath.Substring(indexOfTemplateSwitches);
            }

	        return switchString;
	    }

		public void ContextInitialize()
		{
            if (_pluginApplication != null)
                return; //ignore additional commands once we've created the library item collection
		}

		/// <summary>
		/// Returns the host application's Hwnd as an IntPtr; being static, it can be read without
		/// an HDPlugin instance.
		/// </summary>
		public static IntPtr EvmeDexHwnd
		{
			get
			{
				if (_evmeDexApplication == null)
				{
					// From EvmeDex typelib
					var interopAppType = Type.GetTypeFromCLSID(new Guid("8A202ADA-F14D-4F1B-86F9-8B18EE76E0C1"));
					_evmeDexApplication = (Application)Activator.CreateInstance(interopAppType);
				}
				return new IntPtr(((Application)_evmeDexApplication).Hwnd);
			}
		}

		/// <summary>
		/// Typed object, so HDPlugin loads where PresentationFramework is missing. In the host's
		/// domain it holds the upload window's domain until that window's application has ended.
		/// </summary>
		private static object _pluginApplication;
		/// <summary>
		/// In the host's domain the field holds an AppDomain, so this getter is meant for the
		/// upload domain, where it holds the WPF App; elsewhere the cast fails.
		/// </summary>
		internal static App PluginApplication { get { return (App)_pluginApplication; } set { _pluginApplication = value; } }

		/// <summary>
		/// Called through the remoting proxy from the upload domain's thread after App.Run returns;
		/// it clears the static marker so the menu methods respond again.
		/// </summary>
		public void PluginApplicationEnded()
		{
			_pluginApplication = null;
		}

		/// <summary>
		/// No lease: the upload window's domain calls back when it ends, however long it stayed open.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}


		/// <summary>
		/// Runs during COM registration of the assembly. It waits 30 seconds, creates the host
		/// application by its CLSID, and registers this class's GUID under the name "EvmeDex
		/// UploadPlugin". The COM object is released in every case, and any exception is discarded
		/// so registration itself never fails here.
		/// </summary>
		[ComRegisterFunction]
		public static void RegisterFunction(Type t)
		{
			//
			// Sometimes when running as the slave, EvmeDex is not yet registered as
			// a COM object and registering our function will fail...
			//
			try
			{
				Thread.Sleep(30000);

				// From EvmeDex typelib
				var interopAppType = Type.GetTypeFromCLSID(new Guid("8A202ADA-F14D-4F1B-86F9-8B18EE76E0C1"));
				var interopApp = (Application)Activator.CreateInstance(interopAppType);
				try
				{
					interopApp.Plugins.Register("{A6C89D2D-7598-45C3-B572-12F34C092EF6}", "EvmeDex UploadPlugin", 100, 1);
				}
				finally
				{
					Marshal.ReleaseComObject(interopApp);
					interopApp = null;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Mirrors RegisterFunction: after the same 30-second wait it removes this plugin's GUID
		/// from the host's plugin list, ignoring any failure.
		/// </summary>
		[ComUnregisterFunction]
		public static void UnregisterFunction(Type t)
		{
			//
			// Sometimes when running as the slave, EvmeDex is not yet registered as
			// a COM object and registering our function will fail...
			//
			try
			{
				Thread.Sleep(30000);

				// From EvmeDex typelib
				var interopAppType = Type.GetTypeFromCLSID(new Guid("8A202ADA-F14D-4F1B-86F9-8B18EE76E0C1"));
				var interopApp = (Application)Activator.CreateInstance(interopAppType);

				try
				{
					interopApp.Plugins.Unregister("{A6C89D2D-7598-45C3-B572-12F34C092EF6}");
				}
				finally
				{
					Marshal.ReleaseComObject(interopApp);
					interopApp = null;
				}
			}
			catch
			{
			}
		}
	}
}
