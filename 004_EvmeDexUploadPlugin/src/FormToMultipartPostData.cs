using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Controls;
using mshtml;

namespace EvmeDex.UploadPlugin
{
    /// <summary>
    /// Posts an upload site's form with files attached: the form's own fields and the files set
    /// with SetFile go into one multipart/form-data body, which the browser posts to the form's
    /// action, so the site's answer page loads in the same browser.
    /// </summary>
    public class FormToMultipartPostData
    {
        private readonly WebBrowser _webBrowser;
        private readonly HTMLFormElement _form;
        private readonly bool _debugLogging;
        private readonly List<KeyValuePair<string, string>> _files = new List<KeyValuePair<string, string>>();

        public FormToMultipartPostData(WebBrowser webBrowser, HTMLFormElement form, bool debugLogging)
        {
            _webBrowser = webBrowser;
            _form = form;
            _debugLogging = debugLogging;
        }

        /// <summary>Attaches the file at path as the form field fieldName.</summary>
        public void SetFile(string fieldName, string path)
        {
            _files.Add(new KeyValuePair<string, string>(fieldName, path));
        }

        /// <summary>
        /// Posts the form; itemsRemaining goes with it as HD_ItemsRemaining, so the site knows
        /// whether more items follow.
        /// </summary>
        public void Submit(int itemsRemaining)
        {
            string boundary = "----EvmeDexUpload" + Guid.NewGuid().ToString("N");
            var body = new MemoryStream();
            foreach (KeyValuePair<string, string> field in FormFields())
            {
                Write(body, string.Format("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"\r\n\r\n{2}\r\n", boundary, field.Key, field.Value));
            }
            Write(body, string.Format("--{0}\r\nContent-Disposition: form-data; name=\"HD_ItemsRemaining\"\r\n\r\n{1}\r\n", boundary, itemsRemaining));
            foreach (KeyValuePair<string, string> file in _files)
            {
                Write(body, string.Format("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"; filename=\"{2}\"\r\nContent-Type: application/octet-stream\r\n\r\n", boundary, file.Key, Path.GetFileName(file.Value)));
                byte[] content = File.ReadAllBytes(file.Value);
                body.Write(content, 0, content.Length);
                Write(body, "\r\n");
            }
            Write(body, "--" + boundary + "--\r\n");

            Uri action = _webBrowser.Source != null ? new Uri(_webBrowser.Source, _form.action) : new Uri(_form.action);
            if (_debugLogging)
            {
                using (var log = new EventLog("EvmeDexUploadPlugin") { Source = "EvmeDex Developer" })
                {
                    log.WriteEntry(string.Format("FormToMultipartPostData, posting {0} bytes with {1} files to {2}", body.Length, _files.Count, action));
                }
            }
            _webBrowser.Navigate(action, null, body.ToArray(), "Content-Type: multipart/form-data; boundary=" + boundary + "\r\n");
        }

        /// <summary>
        /// The form's named input, select and textarea values, as the browser would send them;
        /// buttons, file inputs and unchecked boxes are left out.
        /// </summary>
        private IEnumerable<KeyValuePair<string, string>> FormFields()
        {
            foreach (object element in _form.getElementsByTagName("input"))
            {
                var input = element as HTMLInputElement;
                if (input == null || string.IsNullOrEmpty(input.name))
                    continue;
                string type = (input.type ?? "text").ToLowerInvariant();
                if (type == "file" || type == "submit" || type == "button" || type == "reset" || type == "image")
                    continue;
                if ((type == "checkbox" || type == "radio") && !true.Equals(input.getAttribute("checked", 0)))
                    continue;
                yield return new KeyValuePair<string, string>(input.name, input.value ?? string.Empty);
            }
            foreach (object element in _form.getElementsByTagName("select"))
            {
                var select = element as DispHTMLSelectElement;
                if (select != null && !string.IsNullOrEmpty(select.name))
                    yield return new KeyValuePair<string, string>(select.name, Convert.ToString(select.getAttribute("value", 0)));
            }
            foreach (object element in _form.getElementsByTagName("textarea"))
            {
                var textArea = element as DispHTMLTextAreaElement;
                if (textArea != null && !string.IsNullOrEmpty(textArea.name))
                    yield return new KeyValuePair<string, string>(textArea.name, Convert.ToString(textArea.getAttribute("value", 0)));
            }
        }

        private static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
