// Stand-in for the Office add-in runtime (Microsoft.Office.Tools, .Word, .Ribbon and
// Microsoft.VisualStudio.Tools.Applications.Runtime), which only the Word host loads and no package serves.
// A plain host side with what ThisAddIn and OutlineModel call; its Word host items wrap the in-memory Word
// stand-in (stubs/Word). Compiled into SolnoNex beside the Word declarations it uses.
namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    using System;

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class StartupObjectAttribute : Attribute
    {
        public StartupObjectAttribute(int index)
        {
        }
    }
}

namespace Microsoft.Office.Tools
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    public interface ICachedDataProvider
    {
        bool IsCacheInitialized { get; }
        void FillCachedData(object component);
        void StartCaching(object component, string memberName);
        void StopCaching(object component, string memberName);
        bool IsCached(object component, string memberName);
        bool NeedsFill(object component, string memberName);
    }

    /// <summary>
    /// An application-level add-in. The host constructs it, then calls Initialize,
    /// InitializeDataBindings and FinishInitialization, asks RequestComAddInAutomationService for
    /// the object macros call, and calls OnShutdown when it unloads the add-in.
    /// </summary>
    public abstract class AddInBase
    {
        private readonly IServiceProvider _serviceProvider;

        protected AddInBase(Factory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
        {
            _serviceProvider = serviceProvider;
        }

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        protected virtual void Initialize()
        {
        }

        protected virtual void InitializeDataBindings()
        {
        }

        protected virtual void FinishInitialization()
        {
        }

        protected virtual object RequestComAddInAutomationService()
        {
            return null;
        }

        protected virtual void OnStartup()
        {
            if (Startup != null)
            {
                Startup(this, EventArgs.Empty);
            }
        }

        protected virtual void OnShutdown()
        {
            if (Shutdown != null)
            {
                Shutdown(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The host hands out its objects (the Word application, the cached-data host) as services.
        /// </summary>
        protected T GetHostItem<T>(Type type, string primaryCookie)
        {
            return (T)_serviceProvider.GetService(type);
        }

        protected object DataHost
        {
            get { return _serviceProvider.GetService(typeof(ICachedDataProvider)); }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    /// <summary>
    /// Made by the host and handed to the add-in's constructor.
    /// </summary>
    public class Factory
    {
        public CustomTaskPaneCollection CreateCustomTaskPaneCollection(IServiceProvider serviceProvider, object hostItemProvider, string primaryCookie, string identifier, object containerComponent)
        {
            return new CustomTaskPaneCollection();
        }

        public SmartTagCollection CreateSmartTagCollection(IServiceProvider serviceProvider, object hostItemProvider, string primaryCookie, string identifier, object containerComponent)
        {
            return new SmartTagCollection();
        }

        public Ribbon.RibbonFactory GetRibbonFactory()
        {
            return new Ribbon.RibbonFactory();
        }
    }

    public class CustomTaskPane
    {
        /// <summary>
        /// A pane made without a document window is attached to the application's own window.
        /// </summary>
        private static readonly object ApplicationWindow = new object();
        private bool _visible;

        internal CustomTaskPane(UserControl control, string title, object window)
        {
            Control = control;
            Title = title;
            Window = window ?? ApplicationWindow;
        }

        public UserControl Control { get; private set; }
        public string Title { get; private set; }
        public object Window { get; private set; }
        public int Width { get; set; }
        public Microsoft.Office.Core.MsoCTPDockPosition DockPosition { get; set; }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (value != _visible)
                {
                    _visible = value;
                    if (VisibleChanged != null)
                    {
                        VisibleChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        public event EventHandler VisibleChanged;
    }

    public class CustomTaskPaneCollection : IDisposable
    {
        private readonly List<CustomTaskPane> _taskPanes = new List<CustomTaskPane>();

        public CustomTaskPane Add(UserControl control, string title, object window)
        {
            var taskPane = new CustomTaskPane(control, title, window);
            _taskPanes.Add(taskPane);
            return taskPane;
        }

        public int Count
        {
            get { return _taskPanes.Count; }
        }

        public CustomTaskPane this[int index]
        {
            get { return _taskPanes[index]; }
        }

        /// <summary>
        /// Removing a pane closes it and disposes its control.
        /// </summary>
        public void Remove(CustomTaskPane taskPane)
        {
            _taskPanes.Remove(taskPane);
            taskPane.Control.Dispose();
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public void Dispose()
        {
            while (_taskPanes.Count > 0)
            {
                Remove(_taskPanes[0]);
            }
        }
    }

    /// <summary>
    /// The add-in declares no smart tags: the collection stays empty.
    /// </summary>
    public class SmartTagCollection : IDisposable
    {
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public void Dispose()
        {
        }
    }
}

namespace Microsoft.Office.Tools.Ribbon
{
    public class RibbonFactory
    {
    }

    /// <summary>
    /// The add-in declares no ribbons: its generated collection holds none.
    /// </summary>
    public abstract class RibbonCollectionBase
    {
        protected RibbonCollectionBase(RibbonFactory factory)
        {
        }
    }
}

namespace Microsoft.Office.Tools.Word
{
    using System;
    using System.Collections.Generic;

    public delegate void SelectionEventHandler(object sender, SelectionEventArgs e);

    public class SelectionEventArgs : EventArgs
    {
        public SelectionEventArgs(Interop.Word.Selection selection)
        {
            Selection = selection;
        }

        public Interop.Word.Selection Selection { get; private set; }
    }

    /// <summary>
    /// The host's factory for a Word add-in; it also gives each document one host item.
    /// </summary>
    public class ApplicationFactory : Microsoft.Office.Tools.Factory
    {
        private readonly Dictionary<Interop.Word.Document, Document> _hostItems = new Dictionary<Interop.Word.Document, Document>();

        public Document GetVstoObject(Interop.Word.Document document)
        {
            Document hostItem;
            if (!_hostItems.TryGetValue(document, out hostItem))
            {
                hostItem = new Document(document);
                _hostItems.Add(document, hostItem);
            }
            return hostItem;
        }
    }

    /// <summary>
    /// The host item of a Word document: the document's members and its SelectionChange event.
    /// </summary>
    public class Document
    {
        internal Document(Interop.Word.Document document)
        {
            InnerObject = document;
            var standIn = (WordStandIn.WordDocument)document;
            standIn.SelectionChange += delegate
            {
                if (SelectionChange != null)
                {
                    SelectionChange(this, new SelectionEventArgs(standIn.Selection));
                }
            };
        }

        public Interop.Word.Document InnerObject { get; private set; }

        public Interop.Word.Application Application
        {
            get { return InnerObject.Application; }
        }

        public bool Saved
        {
            get { return InnerObject.Saved; }
            set { InnerObject.Saved = value; }
        }

        public Interop.Word.Range Content
        {
            get { return InnerObject.Content; }
        }

        public Interop.Word.Bookmarks Bookmarks
        {
            get { return InnerObject.Bookmarks; }
        }

        public event SelectionEventHandler SelectionChange;
    }
}
