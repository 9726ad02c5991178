// Stand-in for the Silverlight-only members of Application, StartupEventArgs and XamlReader that App.xaml.cs and
// InterviewControl.cs use, as C# 14 extension members over WPF's types. The plug-in's area in the page is a
// WPF window here: RootVisual is its content, Host.Content its client area. InitParams are the start arguments
// given as name=value.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

namespace EvmeDex.Server.Interview
{
    public static class SilverlightMembers
    {
        extension(Application app)
        {
            public PluginHost Host => PluginHost.Current;

            public UIElement RootVisual
            {
                get => app.MainWindow?.Content as UIElement;
                set
                {
                    if (app.MainWindow == null)
                    {
                        app.MainWindow = new Window();
                        app.MainWindow.SizeChanged += (s, e) => PluginHost.Current.Content.OnResized();
                    }
                    app.MainWindow.Content = value;
                    app.MainWindow.Show();
                }
            }
        }

        extension(StartupEventArgs e)
        {
            public IDictionary<string, string> InitParams =>
                e.Args.Select(a => a.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : string.Empty);
        }

        extension(XamlReader)
        {
            public static object Load(string xaml) => XamlReader.Parse(xaml);
        }
    }

    public class PluginHost
    {
        public static readonly PluginHost Current = new PluginHost();

        public PluginContent Content { get; } = new PluginContent();
    }

    public class PluginContent
    {
        /// <summary>The window's client area, its template's root: the window's own size takes in its frame.</summary>
        private static FrameworkElement Area => Application.Current.MainWindow is Window w && VisualTreeHelper.GetChildrenCount(w) > 0
            ? VisualTreeHelper.GetChild(w, 0) as FrameworkElement : null;
        public double ActualWidth => Area?.ActualWidth ?? 0;
        public double ActualHeight => Area?.ActualHeight ?? 0;
        /// <summary>WPF sizes are already in device-independent units: no browser zoom to take out.</summary>
        public double ZoomFactor => 1;

        public event EventHandler Resized;

        internal void OnResized() => Resized?.Invoke(this, EventArgs.Empty);
    }
}
