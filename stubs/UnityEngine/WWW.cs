// Stand-in for the Unity engine (UnityEngine): WWW, a real HTTP GET run on a background thread.
// Setting: when the environment variable STANDIN_DOCS_GOOGLE_URL is set (for example
// http://127.0.0.1:8081), requests for https://docs.google.com go to that address instead
// (stubs/GSheetServer serves it on loopback); unset, the real address is asked.
using System;
using System.Net.Http;
using System.Threading;

namespace UnityEngine
{
    public class WWW
    {
        public const string RedirectSetting = "STANDIN_DOCS_GOOGLE_URL";
        const string GoogleDocs = "https://docs.google.com";
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        volatile bool done;

        public WWW(string url)
        {
            string redirect = Environment.GetEnvironmentVariable(RedirectSetting);
            if (!string.IsNullOrEmpty(redirect) && url.StartsWith(GoogleDocs, StringComparison.OrdinalIgnoreCase))
                url = redirect.TrimEnd('/') + url.Substring(GoogleDocs.Length);
            this.url = url;
            new Thread(Get) { IsBackground = true }.Start();
        }

        public string url { get; }
        public bool isDone => done;
        public string error { get; private set; }
        public string text { get; private set; } = string.Empty;

        void Get()
        {
            try
            {
                using (var response = client.GetAsync(url).GetAwaiter().GetResult())
                {
                    string body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    if (response.IsSuccessStatusCode) text = body;
                    else error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            done = true;
        }
    }
}
