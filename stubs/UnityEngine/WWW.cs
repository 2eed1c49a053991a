// Stand-in for Unity's legacy HTTP (WWW, WWWForm) on one shared HttpClient that honours http_proxy.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;

namespace UnityEngine;

public partial class WWWForm
{
    internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
    public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
    public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
}

public partial class WWW
{
    static HttpClient client;
    internal static void DropClient() { client?.Dispose(); client = null; }
    static HttpClient Client
    {
        get
        {
            if (client != null) return client;
            var proxy = Application.Env("http_proxy") ?? Application.Env("HTTP_PROXY");
            var h = new HttpClientHandler { UseProxy = proxy != null };
            if (h.UseProxy) h.Proxy = new WebProxy(proxy);
            return client = new HttpClient(h) { Timeout = TimeSpan.FromSeconds(10) };
        }
    }

    public string text { get; private set; } = "";
    public string error { get; private set; }
    public byte[] bytes { get; private set; } = Array.Empty<byte>();
    public Texture2D texture { get { var t = new Texture2D(64, 64); t.LoadImage(bytes); return t; } }

    public WWW(string url) : this(url, (WWWForm)null) { }
    public WWW(string url, WWWForm form)
    {
        try
        {
            // The request runs and completes inside the constructor, blocking the caller; Unity's
            // WWW returns at once and finishes downloading later.
            using var req = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (form != null) req.Content = new FormUrlEncodedContent(form.fields);
            using var res = Client.Send(req);
            bytes = res.Content.ReadAsByteArrayAsync().Result;
            text = Encoding.UTF8.GetString(bytes);
            if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
        }
        catch (Exception e)
        {
            while (e is AggregateException && e.InnerException != null) e = e.InnerException;
            error = e.Message;
        }
    }
}
