// Stand-in for Unity's WWW: a real HTTP GET with a few seconds' timeout. When WWW_REDIRECT is set
// (for example http://127.0.0.1:8089) every request goes to that scheme and host, keeping the
// path and query.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        readonly Task task;
        byte[] data;
        string failure;

        public WWW(string url)
        {
            this.url = url;
            task = Fetch(Redirect(url));
        }

        readonly string url;
        public string error { get { Wait(); return failure; } }
        byte[] bytes { get { Wait(); return data ?? new byte[0]; } }
        public string text => System.Text.Encoding.UTF8.GetString(bytes);

        /// <summary>A texture of the size written in the PNG header of the answer.</summary>
        public Texture2D texture
        {
            get
            {
                byte[] png = bytes;
                // Only the width and height at bytes 16 to 23 of a PNG header are read and no
                // pixels are decoded, unlike Unity, which decodes PNG or JPG data; fewer than 24
                // bytes give an 8x8 texture.
                return png.Length < 24 ? new Texture2D(8, 8) : new Texture2D(BigEndian(png, 16), BigEndian(png, 20)) { name = url };
            }
        }

        internal void Wait()
        {
            try
            {
                task.Wait();
            }
            catch (AggregateException)
            {
            }
        }

        static int BigEndian(byte[] b, int i)
        {
            return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3];
        }

        static Uri Redirect(string url)
        {
            Uri uri = new Uri(url);
            string redirect = Environment.GetEnvironmentVariable("WWW_REDIRECT");
            if (string.IsNullOrEmpty(redirect))
            {
                return uri;
            }
            Uri target = new Uri(redirect);
            return new UriBuilder(uri) { Scheme = target.Scheme, Host = target.Host, Port = target.Port }.Uri;
        }

        async Task Fetch(Uri uri)
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(uri))
                {
                    data = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
        }
    }
}
