/*
 * Application object that sets a resource assembly when none is set yet and carries a settable
 * library item collection; its startup handler is empty.
 */
using System.Windows;
using System.Windows.Controls;

using EvmeDex.UploadPlugin.ViewModel;
using EvmeDex.UploadPlugin.Model.Interfaces;

namespace EvmeDex.UploadPlugin
{
    public partial class App : Application
    {
        public App()
        {
            // Only fills the gap, so a resource assembly set earlier is kept.
            if (Application.ResourceAssembly == null)
            {
                Application.ResourceAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            }
        }

        public ILibraryItemCollection LibraryItemCollection { get;  set; }        

        private void Application_Startup(object sender, StartupEventArgs e)
        {
        }
    }
}
