// Stand-in declarations for the MSHTML interop types (no package serves MSHTML here). Only the
// members the upload view model and FormToMultipartPostData call are declared; the browser
// upload itself needs Internet Explorer and is not run here.
namespace mshtml
{
    public interface HTMLDocument
    {
        IHTMLElementCollection forms { get; }
    }

    public interface IHTMLFormElement
    {
        string action { get; }
    }

    public interface HTMLFormElementEvents2_Event
    {
        event HTMLFormElementEvents2_onsubmitEventHandler onsubmit;
    }

    /// <summary>
    /// A page's form. all(name) gives the form's element of that name, or null.
    /// </summary>
    public interface HTMLFormElement : DispHTMLFormElement, IHTMLFormElement, HTMLFormElementEvents2_Event
    {
        new HTMLInputElement all(object name);
    }

    public interface HTMLInputElement : DispHTMLInputElement
    {
        string type { get; }
        string value { get; }
    }
}
