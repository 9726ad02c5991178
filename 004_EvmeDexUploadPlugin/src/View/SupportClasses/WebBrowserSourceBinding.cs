/*
 * Makes WebBrowser.Source bindable through an attached string property: each change sets Source to
 * a Uri built from the string, or to null when the string is null or empty.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace EvmeDex.UploadPlugin.View.SupportClasses
{
    public static class WebBrowserSourceBinding
    {
        public static readonly DependencyProperty WebBrowserSourceProperty = DependencyProperty.RegisterAttached(
            "WebBrowserSource", typeof(string), typeof(WebBrowserSourceBinding),
            new PropertyMetadata(WebBrowserSourceChanged));

        private static void WebBrowserSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var webBrowser = d as WebBrowser;
            if (webBrowser != null)
            {
                // new Uri throws UriFormatException for a relative string such as "page.html", so
                // bound values must be absolute URIs.
                webBrowser.Source = string.IsNullOrEmpty(e.NewValue as string) ? null : new Uri(e.NewValue as string);
            }
        }

        public static void SetWebBrowserSource(WebBrowser target, string value)
        {
            target.SetValue(WebBrowserSourceProperty, value);
        }
    }
}
