// Stand-in for the program's report generator zalderen-cli.exe: reads
// <target>/Report Data/data.json and writes <target>/index.html.
// Usage: zalderen-cli --target="<report folder>" [--theme=dark|light]
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;

namespace ZaldeRenCli
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var target = Argument(args, "--target");
            var theme = Argument(args, "--theme") ?? "dark";
            if (string.IsNullOrEmpty(target))
            {
                Console.Error.WriteLine("Usage: zalderen-cli --target=\"<report folder>\" [--theme=dark|light]");
                return 2;
            }

            try
            {
                var dataPath = Path.Combine(target, "Report Data", "data.json");
                var report = (Dictionary<string, object>)new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.DeserializeObject(File.ReadAllText(dataPath));
                File.WriteAllText(Path.Combine(target, "index.html"), RenderReport(report, theme), Encoding.UTF8);
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine($"zalderen-cli: {ex.Message}");
                return 1;
            }
        }

        private static string Argument(string[] args, string name) =>
            args.Where(arg => arg.StartsWith(name + "=", StringComparison.OrdinalIgnoreCase)).Select(arg => arg.Substring(name.Length + 1).Trim('"')).FirstOrDefault();

        private static string RenderReport(Dictionary<string, object> report, string theme)
        {
            var html = new StringBuilder();
            html.Append("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>").Append(Text(report, "reportName")).Append("</title>")
                .Append("<style>body{font-family:sans-serif;margin:24px}.dark{background:#1e1e1e;color:#ddd}.light{background:#fff;color:#222}")
                .Append("table{border-collapse:collapse}td,th{padding:2px 8px;text-align:left;vertical-align:top}.stills img,.stills div{width:240px;margin:4px}")
                .Append(".placeholder{display:inline-block;height:135px;background:#777}</style></head>")
                .Append("<body class=\"").Append(Encode(theme)).Append("\">");

            var project = Object(report, "projectInformation");
            if (!string.IsNullOrEmpty(Text(project, "projectLogo")))
                html.Append("<img class=\"logo\" src=\"").Append(Text(project, "projectLogo")).Append("\" alt=\"\">");
            html.Append("<h1>").Append(Text(report, "reportName")).Append("</h1><p>").Append(Text(report, "reportDescription")).Append("</p>");
            html.Append(Table(project.Where(pair => pair.Key != "projectLogo")));
            html.Append("<h2>Summary</h2>").Append(Table(Object(report, "summary")));

            foreach (var folder in List(report, "folders").Cast<Dictionary<string, object>>())
            {
                html.Append("<h2 class=\"folder\">").Append(Text(folder, "path")).Append("</h2>");
                foreach (var clip in List(folder, "media").Cast<Dictionary<string, object>>())
                {
                    html.Append("<section class=\"clip\"><h3>").Append(Text(clip, "clipName")).Append("</h3>");
                    html.Append(Table(clip.Where(pair => !(pair.Value is IDictionary) && !(pair.Value is ICollection))));
                    html.Append(Table(Object(clip, "cameraMetadata")));
                    html.Append(Table(Object(clip, "extendedMetadata")));
                    html.Append("<div class=\"stills\">");
                    foreach (var still in List(clip, "stills").Select(Convert.ToString))
                    {
                        html.Append(still.StartsWith("fc-placeholder")
                            ? $"<div class=\"placeholder {Encode(still)}\"></div>"
                            : $"<img src=\"{Encode(still)}\" alt=\"\">");
                    }
                    html.Append("</div></section>");
                }
            }

            // The PDF printer waits for this message before it prints.
            html.Append("<script>window.addEventListener('load',function(){if(window.chrome&&window.chrome.webview){window.chrome.webview.postMessage('all-images-loaded');}});</script>");
            return html.Append("</body></html>").ToString();
        }

        private static string Table(IEnumerable<KeyValuePair<string, object>> rows) =>
            "<table>" + string.Concat(rows.Select(row => $"<tr><th>{Encode(row.Key)}</th><td>{Encode(Format(row.Value))}</td></tr>")) + "</table>";

        private static string Format(object value) => value is ICollection collection && !(value is string)
            ? string.Join(", ", collection.Cast<object>())
            : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);

        private static Dictionary<string, object> Object(Dictionary<string, object> parent, string key) =>
            parent.TryGetValue(key, out var value) && value is Dictionary<string, object> child ? child : new Dictionary<string, object>();

        private static IEnumerable<object> List(Dictionary<string, object> parent, string key) =>
            parent.TryGetValue(key, out var value) && value is IEnumerable items && !(value is string) ? items.Cast<object>() : Enumerable.Empty<object>();

        private static string Text(Dictionary<string, object> parent, string key) =>
            parent.TryGetValue(key, out var value) ? Encode(Convert.ToString(value)) : string.Empty;

        private static string Encode(string text) => HttpUtility.HtmlEncode(text ?? string.Empty);
    }
}
