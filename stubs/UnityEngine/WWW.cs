// Stand-in for Unity's legacy HTTP (WWW, WWWForm) on one shared HttpClient that honours http_proxy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;

namespace UnityEngine;

public partial class WWWForm
{
    internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
    public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
    public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };
    public byte[] data => new FormUrlEncodedContent(fields).ReadAsByteArrayAsync().Result;
}

public partial class WWW : CustomYieldInstruction, IDisposable
{
    static HttpClient client;
    internal static void DropClient() { client?.Dispose(); client = null; }
    static HttpClient Client
    {
        get
        {
            if (client != null) return client;
            var proxy = Environment.GetEnvironmentVariable("http_proxy");
            if (string.IsNullOrEmpty(proxy)) proxy = Environment.GetEnvironmentVariable("HTTP_PROXY");
            var h = new HttpClientHandler { UseProxy = !string.IsNullOrEmpty(proxy) };
            if (h.UseProxy) h.Proxy = new WebProxy(proxy);
            return client = new HttpClient(h) { Timeout = TimeSpan.FromSeconds(10) };
        }
    }

    public string url { get; }
    public string text { get; private set; } = "";
    public string error { get; private set; }
    public byte[] bytes { get; private set; } = Array.Empty<byte>();
    public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();
    public bool isDone => true;
    public float progress => 1;
    public override bool keepWaiting => false;
    public Texture2D texture { get { var t = new Texture2D(64, 64); t.LoadImage(bytes); return t; } }

    public WWW(string url) : this(url, (WWWForm)null) { }
    public WWW(string url, WWWForm form)
    {
        this.url = url;
        try
        {
            using var req = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (form != null) req.Content = new FormUrlEncodedContent(form.fields);
            using var res = Client.Send(req);
            bytes = res.Content.ReadAsByteArrayAsync().Result;
            text = Encoding.UTF8.GetString(bytes);
            foreach (var hd in res.Headers.Concat(res.Content.Headers)) responseHeaders[hd.Key.ToUpperInvariant()] = string.Join(", ", hd.Value);
            if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
        }
        catch (Exception e)
        {
            while (e is AggregateException && e.InnerException != null) e = e.InnerException;
            error = e.Message;
        }
    }
    public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "");
    public void Dispose() { }
}
