// Stand-in for Silverlight's browser bridge (System.Windows.Browser). The web page's script host is not
// rebuilt: HtmlPage.Window is an in-memory script object whose properties the hosting page (or whatever
// hosts the plug-in) sets; a script function is a Func<object[], object> property, a script value wrapped
// in a ScriptObject carries its managed value. HttpUtility hands on to System.Net.WebUtility.
using System;
using System.Collections.Generic;
using System.Net;

namespace System.Windows.Browser
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ScriptableTypeAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event)]
    public sealed class ScriptableMemberAttribute : Attribute
    {
    }

    public class ScriptObject
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();
        private readonly object _value;

        public ScriptObject(object value = null)
        {
            _value = value;
        }

        public object GetProperty(string name)
        {
            object value;
            return _properties.TryGetValue(name, out value) ? value : null;
        }

        public void SetProperty(string name, object value)
        {
            _properties[name] = value;
        }

        public object Invoke(string name, params object[] args)
        {
            Func<object[], object> function = GetProperty(name) as Func<object[], object>;
            if (function == null) throw new InvalidOperationException("No script function " + name);
            return function(args);
        }

        public T ConvertTo<T>()
        {
            return (T)_value;
        }
    }

    public class HtmlWindow : ScriptObject
    {
        /// <summary>Evaluates a global name of the page, which is all the client asks of it.</summary>
        public object Eval(string code)
        {
            return GetProperty(code);
        }

        public bool Confirm(string confirmText)
        {
            return MessageBox.Show(confirmText, string.Empty, MessageBoxButton.OKCancel) == MessageBoxResult.OK;
        }
    }

    public static class HtmlPage
    {
        private static readonly HtmlWindow s_window = new HtmlWindow();

        public static HtmlWindow Window { get { return s_window; } }

        /// <summary>Makes the object reachable from page script, here as a property of the window.</summary>
        public static void RegisterScriptableObject(string scriptKey, object instance)
        {
            s_window.SetProperty(scriptKey, instance);
        }
    }

    public static class HttpUtility
    {
        public static string UrlDecode(string url) { return WebUtility.UrlDecode(url); }
        public static string HtmlDecode(string html) { return WebUtility.HtmlDecode(html); }
        public static string HtmlEncode(string html) { return WebUtility.HtmlEncode(html); }
    }
}
