// Stand-in for Unity's WWW download (UnityEngine): a real download (http, https, file) that a coroutine can yield.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<byte[]> download;
        public readonly string url;

        public WWW(string url)
        {
            this.url = url;
            var uri = new Uri(url);
            download = uri.IsFile ? Task.Run(() => File.ReadAllBytes(uri.LocalPath)) : client.GetByteArrayAsync(uri);
        }

        public bool isDone { get { return download.IsCompleted; } }
        public string error
        {
            get { return download.IsFaulted ? download.Exception.GetBaseException().Message : download.IsCanceled ? "timed out" : null; }
        }
        public byte[] bytes { get { return isDone && error == null ? download.Result : new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        /// <summary>
        /// Unlike Unity, the bytes are not decoded: the texture stays 1×1 with them stored raw.
        /// </summary>
        public Texture2D texture { get { return new Texture2D(1, 1) { name = url, data = bytes }; } }
    }
}
