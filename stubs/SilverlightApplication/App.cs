// Stand-in for Silverlight's Application.UnhandledException: the App part that App.xaml.cs subscribes to, fed
// by WPF's DispatcherUnhandledException. As in the plug-in, relative resource URIs (hdsuser.xaml) resolve
// against the application's own assembly.
using System;
using System.Windows;

namespace EvmeDex.Server.Interview
{
    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception exceptionObject) { ExceptionObject = exceptionObject; }
        public Exception ExceptionObject { get; private set; }
    }

    public partial class App
    {
        static App()
        {
            ResourceAssembly = typeof(App).Assembly;
        }

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException
        {
            add { DispatcherUnhandledException += (s, e) => value(s, new ApplicationUnhandledExceptionEventArgs(e.Exception)); }
            // Removing a handler does nothing in this stub, unlike Silverlight, where it
            // unsubscribes.
            remove { }
        }
    }
}
