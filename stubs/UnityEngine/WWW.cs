// Stand-in for the Unity engine: WWW and WWWForm; the request is made at once (the server is local), every host sent to GAME_SERVER.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public WWWForm() { }

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        readonly string body = "";

        public WWW(string url) : this(url, (HttpContent)null, null) { }

        public WWW(string url, WWWForm form)
            : this(url, form == null ? null : new FormUrlEncodedContent(form.fields), null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
            : this(url, new ByteArrayContent(postData ?? new byte[0]), headers) { }

        WWW(string url, HttpContent content, Dictionary<string, string> headers)
        {
            // The whole request runs inside the constructor and blocks the caller, while Unity's
            // WWW starts it and completes it over later frames.
            try
            {
                var request = new HttpRequestMessage(content == null ? HttpMethod.Get : HttpMethod.Post, Redirect(url)) { Content = content };
                if (headers != null)
                    foreach (var h in headers)
                        if (content == null || !content.Headers.TryAddWithoutValidation(h.Key, h.Value)) request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using (HttpResponseMessage response = client.Send(request))
                using (var reader = new StreamReader(response.Content.ReadAsStream()))
                {
                    string text = reader.ReadToEnd();
                    // A failing status or an exception leaves text empty, and no error message is
                    // kept.
                    if (response.IsSuccessStatusCode) body = text;
                }
            }
            catch (Exception)
            {
                body = "";
            }
        }

        /// <summary>Every URL's host and port become GAME_SERVER (when set), https is read as http; path and query are kept.</summary>
        internal static string Redirect(string url)
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER");
            if (string.IsNullOrEmpty(server)) return url;
            var uri = new Uri(url);
            return "http://" + server + uri.PathAndQuery;
        }

        public string text { get { return body; } }

        public override bool keepWaiting { get { return false; } }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }

        public void Dispose() { }
    }
}
