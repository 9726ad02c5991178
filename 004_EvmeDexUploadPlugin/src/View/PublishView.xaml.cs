/*
 * Code-behind for the publish window, which sizes and places itself on initialization, then on
 * load closes a waiting message box, makes the host window its owner, strips the minimize box and
 * disables the host so the plugin acts modally. Closing reverses this: the size is saved, the
 * plugin window is hidden, the host is brought forward if the plugin application still exists, and
 * the host is re-enabled. The view model in DataContext is told of load, closing and each browser
 * navigation, each time only if it is set. State shared with the host arrives through AppDomain
 * data slots and static HDPlugin members.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Navigation;

using EvmeDex.UploadPlugin.ViewModel;

namespace EvmeDex.UploadPlugin.View
{
    public partial class PublishView : System.Windows.Window
    {
        /// <summary>
        /// On a top-level window this index changes the owner window, not the parent.
        /// </summary>
        const int GWL_HWNDPARENT = -8;
        // Window styles to be added
        const int GWL_STYLE = -16;
        const int WS_MAXIMIZEBOX = 0x00010000;
        const int WS_MINIMIZEBOX = 0x00020000;

        /// <summary>
        /// These imports take window handles as int, so each IntPtr handle is cast down before
        /// every call.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern int SetWindowLong(int hWnd, int nIndex,
          int dwNewLong);
        [DllImport("user32.dll")]
        static extern int GetWindowLong(int hwnd, int index);

        [DllImport("User32.dll")]
        public static extern bool EnableWindow(int hWnd, bool bEnable);
        [DllImport("User32.dll")]
        public static extern bool DestroyWindow(int hWnd);
        [DllImport("User32.dll")]
        public static extern bool ShowWindow(int hWnd, int nCmdShow);
        [DllImport("User32.dll")]
        public static extern bool BringWindowToTop(int hWnd);
        [DllImport("User32.dll")]
        public static extern bool IsWindowEnabled(int hWnd);

        public PublishView()
        {
            this.InitializeComponent();
        }

        private void Window_Initialized(object sender, EventArgs e)
        {
            int width;
            int height;
            // Saved dimensions are applied only when the helper reports it found them; otherwise
            // the size set by InitializeComponent stays.
            if (HelperClass.GetPluginWindowDimensions(out width, out height))
            {
                this.Width = width;
                this.Height = height;
            }

            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // HDPlugin records where the window sits centred on the library window.
            object startupPosition = System.AppDomain.CurrentDomain.GetData("startupPosition");
            // A recorded Point overrides centring: Left and Top come from it, and the startup
            // location switches to Manual so WPF does not recentre the window.
            if (startupPosition is Point)
            {
                this.Left = ((Point)startupPosition).X;
                this.Top = ((Point)startupPosition).Y;
                this.WindowStartupLocation = WindowStartupLocation.Manual;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowInteropHelper helper = new WindowInteropHelper(this); // very important we do this before closing the wait message box

            // The slot must hold a boxed IntPtr for this cast to succeed; a zero handle means
            // there is no wait box to close.
            IntPtr waitHandle = (IntPtr)System.AppDomain.CurrentDomain.GetData("PleaseWaitHandle");
            
            // close the 'please wait' message box
			if (waitHandle != IntPtr.Zero)
			{
				// The wait box is hidden first with nCmdShow 0 (SW_HIDE) and then destroyed.
				ShowWindow((int)waitHandle, 0);
				DestroyWindow((int)waitHandle);
			}

            // An upload URL of "." means the output is saved locally, so the button is relabelled
            // to match.
            if (HDPlugin.PluginApplication.LibraryItemCollection.UploadUrl == ".")
            {
                this.UploadButton.Content = "Save Locally";
            }

            IntPtr hwnd = helper.Handle;
			
            // make evmedex window the owner of the plugin window
            SetWindowLong((int)hwnd, GWL_HWNDPARENT, (int)HDPlugin.EvmeDexHwnd);

            // remove the minimize box
            int style = GetWindowLong((int)hwnd, GWL_STYLE);
            // Reading the current style first and clearing only WS_MINIMIZEBOX keeps every other
            // style bit as it was.
            SetWindowLong((int)hwnd, GWL_STYLE, style & ~WS_MINIMIZEBOX);

            PublishViewModel publishViewModel = (PublishViewModel)this.DataContext;
            if (publishViewModel != null)
            {
                publishViewModel.WindowLoaded();

                this.Title += " - " + publishViewModel.UploadSiteName;
            }

            // Disabling the host comes last and stays in force until Window_Closing re-enables it.
            EnableWindow((int)HDPlugin.EvmeDexHwnd, false);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The size is saved before anything else happens, truncated to whole pixels by the int
            // casts.
            HelperClass.SavePluginWindowDimensions((int)this.Width, (int)this.Height);



            PublishViewModel publishViewModel = (PublishViewModel)this.DataContext;
            if (publishViewModel != null)
                publishViewModel.WindowClosing();

            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            // The plugin window is hidden before the host is raised and re-enabled.
            ShowWindow((int)hwnd, 0);

            // bring evmedex windows forward
            if (HDPlugin.PluginApplication != null) // has the plugin window been closed by the PluginApplication
            {
                BringWindowToTop((int)HDPlugin.EvmeDexHwnd);
            }
            // enable the parent (evmedex) window to accept user actions after this plugin closes
            EnableWindow((int)HDPlugin.EvmeDexHwnd, true);
        }


        /// <summary>
        /// Passes each completed navigation of the embedded browser, together with the browser
        /// itself, to the view model.
        /// </summary>
        private void UrlLoaded(object sender, NavigationEventArgs e)
        {
            PublishViewModel publishViewModel = (PublishViewModel)this.DataContext;
            if (publishViewModel != null)
            {
                publishViewModel.UrlLoaded(_webBrowser, e);                
            }
        }
    }
}
