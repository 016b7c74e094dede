// Stand-in for UnityEngine.WWW / WWWForm: real HTTP (GET, or POST of a url-encoded form) and file:// reads.
// With UNITY_WWW_REDIRECT set (for instance http://127.0.0.1:8600), every http(s) request goes to that
// server instead, with the original host kept as the first path segment and the original scheme in the header
// X-Forwarded-Proto, so that nothing leaves the machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }

    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        readonly Task task;
        byte[] data = new byte[0];
        string failure;

        public WWW(string url) : this(url, (WWWForm)null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            if (url.StartsWith("file://"))
            {
                try { data = File.ReadAllBytes(url.Substring(7)); }
                catch (Exception ex) { failure = "Couldn't open file " + url.Substring(7) + ": " + ex.Message; }
                task = Task.CompletedTask;
                return;
            }
            task = Fetch(Redirect(url), form);
        }

        public string url { get; }
        public static string EscapeURL(string s) => Uri.EscapeDataString(s);

        /// <summary>Where a request really goes: UNITY_WWW_REDIRECT/host/path for http(s) when the setting is made.</summary>
        public static string Redirect(string url)
        {
            string target = Environment.GetEnvironmentVariable("UNITY_WWW_REDIRECT");
            if (string.IsNullOrEmpty(target) || !Uri.TryCreate(url, UriKind.Absolute, out var u) || (u.Scheme != "http" && u.Scheme != "https"))
                return url;
            return target.TrimEnd('/') + "/" + u.Host + u.PathAndQuery;
        }

        async Task Fetch(string target, WWWForm form)
        {
            try
            {
                using var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, target) { Content = form == null ? null : new FormUrlEncodedContent(form.fields) };
                if (target != url) request.Headers.Add("X-Forwarded-Proto", new Uri(url).Scheme); // as a proxy tells the server the scheme the game asked for
                using var response = await client.SendAsync(request).ConfigureAwait(false);
                data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception ex) { failure = ex.InnerException?.Message ?? ex.Message; }
        }

        public bool isDone => task.IsCompleted;
        public string error => isDone ? failure : null;
        public byte[] bytes => isDone ? data : new byte[0];
        public string text => isDone ? Encoding.UTF8.GetString(data) : string.Empty;

        /// <summary>A clip as long as the sound it holds: a WAV file's own length, else a second for every 16 KB (about 128 kbit/s).</summary>
        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
        {
            byte[] b = bytes;
            int frequency = 16000, samples = b.Length;
            if (b.Length > 44 && Encoding.ASCII.GetString(b, 0, 4) == "RIFF" && Encoding.ASCII.GetString(b, 8, 4) == "WAVE")
            {
                int rate = BitConverter.ToInt32(b, 28);
                frequency = rate > 0 ? rate : frequency;
                samples = b.Length - 44;
            }
            return AudioClip.Create(Path.GetFileNameWithoutExtension(new Uri(url).LocalPath), samples, 1, frequency, stream);
        }
    }
}
