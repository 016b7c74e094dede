// A plain stand-in of the web servers the game calls, for this machine's loopback: one HttpListener on
// http://127.0.0.1:PORT/ that routes by the first path segment (the original host, see UnityEngine.WWW.Redirect).
// A file at <data folder>/<host>/<path> is served as is; else the built-in stand-ins answer; else 404.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

/// <summary>One request, as the stand-ins see it: the path after the host, and the query and form fields together.</summary>
internal class Call
{
    public string Method;
    public string Path;
    public NameValueCollection Fields;
    public string Address;
    public string Scheme; // the scheme the game asked for (X-Forwarded-Proto of the redirect)
}

public static class Servers
{
    public static HttpListener Start(int port, string dataFolder)
    {
        string root = Path.GetFullPath(dataFolder);
        var lobby = new Lobby();
        var analytics = new Analytics(root);
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        var loop = new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { break; }
                ThreadPool.QueueUserWorkItem(_ => Serve(context, root, lobby, analytics));
            }
        }) { IsBackground = true, Name = "Servers" };
        loop.Start();
        return listener;
    }

    static void Serve(HttpListenerContext context, string root, Lobby lobby, Analytics analytics)
    {
        var response = context.Response;
        try
        {
            var request = context.Request;
            string full = Uri.UnescapeDataString(request.Url.AbsolutePath).TrimStart('/');
            int slash = full.IndexOf('/');
            string host = (slash < 0 ? full : full.Substring(0, slash)).ToLowerInvariant();
            var call = new Call
            {
                Method = request.HttpMethod,
                Path = slash < 0 ? string.Empty : full.Substring(slash + 1),
                Fields = HttpUtility.ParseQueryString(request.Url.Query),
                Address = request.RemoteEndPoint.Address.ToString(),
                Scheme = request.Headers["X-Forwarded-Proto"] ?? request.Url.Scheme,
            };
            if (request.HasEntityBody)
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    call.Fields.Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));

            byte[] body = FromDataFolder(root, host, call.Path);
            if (body == null)
            {
                string text = host switch
                {
                    Lobby.Host => lobby.Answer(call),
                    Licence.Host or Licence.DownloadsHost => Licence.Answer(host, call),
                    Analytics.Host => analytics.Answer(call),
                    _ => null,
                };
                body = text != null ? Encoding.UTF8.GetBytes(text) : host == AudioHost.Host ? AudioHost.Answer(call, root) : null;
            }
            if (body == null)
            {
                response.StatusCode = 404;
                body = Encoding.UTF8.GetBytes("Not found: " + full);
            }
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine("Servers: " + ex.Message);
            try { response.StatusCode = 500; } catch (Exception) { }
        }
        finally
        {
            try { response.Close(); } catch (Exception) { }
        }
    }

    /// <summary>The bytes of <root>/<host>/<path> when that file exists (and stays inside the data folder), else null.</summary>
    internal static byte[] FromDataFolder(string root, string host, string path)
    {
        if (host.Length == 0 || path.Length == 0) return null;
        string file = Path.GetFullPath(Path.Combine(root, host, path));
        if (!file.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal) || !File.Exists(file)) return null;
        return File.ReadAllBytes(file);
    }

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8600;
        string data = args.Length > 1 ? args[1] : Path.Combine(Directory.GetCurrentDirectory(), "data");
        Start(port, data);
        Console.WriteLine("Servers listening on http://127.0.0.1:" + port + "/ (data folder " + Path.GetFullPath(data) + "); set UNITY_WWW_REDIRECT=http://127.0.0.1:" + port);
        Thread.Sleep(Timeout.Infinite);
    }
}
