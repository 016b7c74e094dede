// A plain stand-in of the analytics server (analytics.example) for this machine's loopback: analytik/index.php keeps
// each posted event as one line of <data folder>/analytics.log ("scheme key=value&key=value", url-encoded); a GET lists them.
using System;
using System.IO;
using System.Linq;

internal class Analytics
{
    public const string Host = "analytics.example";
    readonly string log;
    readonly object gate = new object();

    public Analytics(string dataFolder) { log = Path.Combine(dataFolder, "analytics.log"); }

    public string Answer(Call call)
    {
        if (call.Path != "analytik/index.php") return null;
        lock (gate)
        {
            if (call.Method != "POST")
                return File.Exists(log) ? File.ReadAllText(log) : string.Empty;
            string line = string.Join("&", call.Fields.AllKeys.Where(k => k != null)
                .Select(k => Uri.EscapeDataString(k) + "=" + Uri.EscapeDataString(call.Fields[k] ?? string.Empty)));
            Directory.CreateDirectory(Path.GetDirectoryName(log));
            File.AppendAllText(log, call.Scheme + " " + line + "\n");
            return "OK";
        }
    }
}
