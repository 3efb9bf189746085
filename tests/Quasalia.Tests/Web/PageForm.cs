using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Quasalia.TestHost;

namespace Quasalia.Tests.Web {

    /// <summary>
    /// A page's form as a browser posts it back: its fields with their values (hidden and text inputs, checked boxes,
    /// text areas, chosen options, else a list's first), and its buttons by their text.
    /// </summary>
    public sealed class PageForm {

        readonly WebApp mApp;
        readonly string mUrl;
        readonly Dictionary<string, string> mButtons = new Dictionary<string, string>();

        /// <summary>The fields in the page's order; set a value by its name or its place among the text fields.</summary>
        public readonly Dictionary<string, string> Fields = new Dictionary<string, string>();
        public readonly List<string> TextFields = new List<string>();
        public string Html { get; private set; }

        public PageForm(WebApp app, string url, string html = null) {
            mApp = app;
            mUrl = url;
            Read(html ?? app.Get(url).Text);
        }

        /// <summary>The page that the browser shows now, its form as it came back.</summary>
        HostResponse Read(HostResponse response) {
            Read(response.Text);
            return response;
        }

        void Read(string html) {
            Html = html;
            Fields.Clear();
            TextFields.Clear();
            mButtons.Clear();
            foreach (Match input in Regex.Matches(Html, @"<input\s[^>]*>")) {
                string type = Attribute(input.Value, "type") ?? "text", name = Attribute(input.Value, "name"), value = Attribute(input.Value, "value") ?? "";
                if (name == null) continue;
                if (type == "submit") mButtons[value] = name;
                else if (type == "hidden" || type == "text" || type == "password") Fields[name] = value;
                else if ((type == "checkbox" || type == "radio") && input.Value.Contains("checked")) Fields[name] = Attribute(input.Value, "value") ?? "on";
                if (type == "text") TextFields.Add(name);
            }
            foreach (Match area in Regex.Matches(Html, @"<textarea\s[^>]*name=""([^""]+)""[^>]*>(.*?)</textarea>", RegexOptions.Singleline)) {
                Fields[WebUtility.HtmlDecode(area.Groups[1].Value)] = WebUtility.HtmlDecode(area.Groups[2].Value.TrimStart('\r', '\n'));
                TextFields.Add(WebUtility.HtmlDecode(area.Groups[1].Value));
            }
            foreach (Match select in Regex.Matches(Html, @"<select\s[^>]*name=""([^""]+)""[^>]*>(.*?)</select>", RegexOptions.Singleline)) {
                var chosen = Regex.Match(select.Groups[2].Value, @"<option[^>]*selected[^>]*value=""([^""]*)""|<option[^>]*value=""([^""]*)""[^>]*selected");
                if (!chosen.Success) chosen = Regex.Match(select.Groups[2].Value, @"<option[^>]*value=""([^""]*)""");
                Fields[WebUtility.HtmlDecode(select.Groups[1].Value)] = WebUtility.HtmlDecode(chosen.Groups[1].Value + chosen.Groups[2].Value);
            }
        }

        static string Attribute(string tag, string name) {
            var match = Regex.Match(tag, @"\s" + name + @"=""([^""]*)""");
            return match.Success ? WebUtility.HtmlDecode(match.Groups[1].Value) : null;
        }

        /// <summary>Presses the button with that text; the answer is the page as the browser gets it back, and the form is its form.</summary>
        public HostResponse Click(string button) {
            return Read(mApp.Post(mUrl, new Dictionary<string, string>(Fields) { { mButtons[button], button } }));
        }

        /// <summary>Posts back for a control that the page's script posts (a link button, a list that posts on change).</summary>
        public HostResponse PostBack(string target, string argument = "") {
            return Read(mApp.Post(mUrl, new Dictionary<string, string>(Fields) { ["__EVENTTARGET"] = target, ["__EVENTARGUMENT"] = argument }));
        }

        /// <summary>Presses the button with a file chosen in the file field, as multipart/form-data.</summary>
        public HostResponse Upload(string button, string fileField, string fileName, byte[] content) {
            var boundary = "----QuasaliaTest";
            var body = new MemoryStream();
            var fields = new Dictionary<string, string>(Fields) { { mButtons[button], button } };
            foreach (var field in fields) Write(body, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + field.Key + "\"\r\n\r\n" + field.Value + "\r\n");
            Write(body, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + fileField + "\"; filename=\"" + fileName + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
            body.Write(content, 0, content.Length);
            Write(body, "\r\n--" + boundary + "--\r\n");
            var request = new HostRequest("POST", mUrl.StartsWith("/") ? mUrl : mApp.VirtualPath.TrimEnd('/') + "/" + mUrl) { Body = body.ToArray() };
            request.Headers["Content-Type"] = "multipart/form-data; boundary=" + boundary;
            return Read(mApp.Send(request));
        }

        static void Write(Stream stream, string text) {
            var bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>The messages that the page's script shows (alert), in order.</summary>
        public static IList<string> Alerts(string html) {
            return Regex.Matches(html, @"alert\('((?:[^'\\]|\\.)*)'\)").Cast<Match>().Select(m => Regex.Unescape(m.Groups[1].Value)).ToList();
        }
    }
}
