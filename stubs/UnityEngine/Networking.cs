// Stand-in for the Unity engine's web requests (UnityEngine.Networking.UnityWebRequest and
// UnityEngine.WWW) over System.Net: a request runs on a worker thread and its operation is done
// when the answer (or the failure) has arrived.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine.Networking
{
    public class UploadHandler : IDisposable
    {
        internal byte[] m_data;
        public byte[] data { get { return m_data; } }
        public string contentType { get; set; }
        public void Dispose() { }
    }
    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { m_data = data; }
    }

    public class DownloadHandler : IDisposable
    {
        internal byte[] m_data;
        public bool isDone { get; internal set; }
        public byte[] data { get { return m_data; } }
        /// <summary>The body as text (UTF-8, or the charset the answer named).</summary>
        public string text { get { return m_data == null ? null : m_encoding.GetString(m_data); } }
        internal Encoding m_encoding = Encoding.UTF8;
        public void Dispose() { }
    }
    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public interface IMultipartFormSection
    {
        string sectionName { get; }
        byte[] sectionData { get; }
        string fileName { get; }
        string contentType { get; }
    }
    public class MultipartFormFileSection : IMultipartFormSection
    {
        public MultipartFormFileSection(string name, byte[] data, string fileName, string contentType)
        {
            sectionName = name; sectionData = data; this.fileName = fileName ?? "file.dat"; this.contentType = contentType ?? "application/octet-stream";
        }
        public string sectionName { get; }
        public byte[] sectionData { get; }
        public string fileName { get; }
        public string contentType { get; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
        public override float progress { get { return webRequest != null ? webRequest.downloadProgress : base.progress; } }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";
        public const string kHttpVerbDELETE = "DELETE";

        readonly Dictionary<string, string> m_requestHeaders = new Dictionary<string, string>();
        UnityWebRequestAsyncOperation m_operation;
        HttpWebRequest m_http;
        long m_received, m_expected = -1;
        volatile bool m_done;

        public UnityWebRequest() : this(null, kHttpVerbGET) { }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this(url, method)
        {
            this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }
        /// <summary>A multipart/form-data post of the given sections.</summary>
        public static UnityWebRequest Post(string uri, List<IMultipartFormSection> multipartFormSections)
        {
            string boundary = "----------" + Guid.NewGuid().ToString("N");
            var body = new MemoryStream();
            void Write(string s) { byte[] b = Encoding.UTF8.GetBytes(s); body.Write(b, 0, b.Length); }
            foreach (IMultipartFormSection s in multipartFormSections ?? new List<IMultipartFormSection>())
            {
                Write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + s.sectionName + "\"");
                if (s.fileName != null) Write("; filename=\"" + s.fileName + "\"");
                Write("\r\n");
                if (s.contentType != null) Write("Content-Type: " + s.contentType + "\r\n");
                Write("\r\n");
                if (s.sectionData != null) body.Write(s.sectionData, 0, s.sectionData.Length);
                Write("\r\n");
            }
            Write("--" + boundary + "--\r\n");
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(),
                new UploadHandlerRaw(body.ToArray()) { contentType = "multipart/form-data; boundary=" + boundary });
        }

        public string url { get; set; }
        public string method { get; set; }
        /// <summary>
        /// timeout has no setter in this stub and so always stays 0, meaning no time limit is set
        /// on the request; in Unity the property can be set by callers.
        /// </summary>
        public int timeout { get; }
        /// <summary>
        /// useHttpContinue, redirectLimit and the two dispose-on-Dispose flags are fixed at Unity's
        /// defaults and cannot be changed in this stub, while Unity lets callers set each of them
        /// before sending.
        /// </summary>
        public bool useHttpContinue { get; } = true;
        public int redirectLimit { get; } = 32;
        public bool disposeDownloadHandlerOnDispose { get; } = true;
        public bool disposeUploadHandlerOnDispose { get; } = true;
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }

        public bool isDone { get { return m_done; } }
        public bool isNetworkError { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public ulong downloadedBytes { get { return (ulong)Interlocked.Read(ref m_received); } }
        public float downloadProgress
        {
            get
            {
                if (m_done) return 1f;
                long expected = Interlocked.Read(ref m_expected);
                return expected > 0 ? Math.Min(1f, (float)Interlocked.Read(ref m_received) / expected) : m_operation == null ? -1f : 0f;
            }
        }

        public void SetRequestHeader(string name, string value)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a Request Header with a null or empty name");
            m_requestHeaders[name] = value;
        }

        public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its fields cannot be altered");
            m_operation = new UnityWebRequestAsyncOperation { webRequest = this };
            ThreadPool.QueueUserWorkItem(_ => Run());
            return m_operation;
        }
        public void Abort()
        {
            try { m_http?.Abort(); } catch (WebException) { }
        }
        public void Dispose()
        {
            Abort();
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
            if (disposeUploadHandlerOnDispose) uploadHandler?.Dispose();
        }

        void Run()
        {
            try
            {
                if (string.IsNullOrEmpty(url)) throw new UriFormatException("Cannot resolve destination host");
                // A relative URL names a file of the game's own, under its data folder.
                if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri)) uri = new Uri(new Uri(Application.dataPath + "/"), url);
                if (uri.IsFile) { RunFile(uri); return; }
                if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) throw new NotSupportedException("Unsupported protocol");
                var http = (HttpWebRequest)WebRequest.Create(uri);
                m_http = http;
                http.Method = method ?? kHttpVerbGET;
                http.AllowAutoRedirect = redirectLimit > 0;
                if (redirectLimit > 0) http.MaximumAutomaticRedirections = redirectLimit;
                http.ServicePoint.Expect100Continue = useHttpContinue;
                if (timeout > 0) { http.Timeout = timeout * 1000; http.ReadWriteTimeout = timeout * 1000; }
                foreach (var h in m_requestHeaders) SetHeader(http, h.Key, h.Value);
                byte[] body = uploadHandler?.data;
                if (body != null)
                {
                    if (http.ContentType == null) http.ContentType = uploadHandler.contentType ?? "application/octet-stream";
                    http.ContentLength = body.Length;
                    using (Stream s = http.GetRequestStream()) s.Write(body, 0, body.Length);
                }
                HttpWebResponse response;
                try { response = (HttpWebResponse)http.GetResponse(); }
                catch (WebException e) when (e.Response is HttpWebResponse r) { response = r; }
                using (response)
                {
                    responseCode = (long)response.StatusCode;
                    Interlocked.Exchange(ref m_expected, response.ContentLength);
                    if (downloadHandler != null && !string.IsNullOrEmpty(response.CharacterSet))
                        try { downloadHandler.m_encoding = Encoding.GetEncoding(response.CharacterSet); } catch (ArgumentException) { }
                    byte[] data = ReadAll(response.GetResponseStream());
                    if (downloadHandler != null) downloadHandler.m_data = data;
                    if (responseCode >= 400) error = "HTTP/1.1 " + responseCode + " " + response.StatusDescription;
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e is WebException we && we.Status == WebExceptionStatus.Timeout ? "Request timeout" : e.Message;
            }
            finally
            {
                if (downloadHandler != null) downloadHandler.isDone = true;
                m_done = true;
                m_operation.Complete();
            }
        }
        void RunFile(Uri uri)
        {
            string path = uri.LocalPath;
            if (!File.Exists(path)) throw new IOException("Cannot connect to destination host");
            byte[] data = File.ReadAllBytes(path);
            Interlocked.Exchange(ref m_expected, data.Length);
            Interlocked.Exchange(ref m_received, data.Length);
            responseCode = 200;
            if (downloadHandler != null) downloadHandler.m_data = data;
        }
        byte[] ReadAll(Stream s)
        {
            var ms = new MemoryStream();
            var buf = new byte[16384];
            int n;
            while ((n = s.Read(buf, 0, buf.Length)) > 0) { ms.Write(buf, 0, n); Interlocked.Add(ref m_received, n); }
            return ms.ToArray();
        }
        static void SetHeader(HttpWebRequest http, string name, string value)
        {
            switch (name.ToLowerInvariant())
            {
                case "content-type": http.ContentType = value; break;
                case "accept": http.Accept = value; break;
                case "user-agent": http.UserAgent = value; break;
                case "referer": http.Referer = value; break;
                case "content-length": break;
                default: http.Headers[name] = value; break;
            }
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.Networking;

    /// <summary>The older web request: a GET (or a POST with a body) that a coroutine can wait on.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest m_request;
        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            m_request = new UnityWebRequest(url, postData == null ? UnityWebRequest.kHttpVerbGET : UnityWebRequest.kHttpVerbPOST, new DownloadHandlerBuffer(),
                postData == null ? null : new UploadHandlerRaw(postData) { contentType = "application/x-www-form-urlencoded" });
            if (headers != null) foreach (var h in headers) m_request.SetRequestHeader(h.Key, h.Value);
            m_request.SendWebRequest();
        }
        public string url { get; }
        public bool isDone { get { return m_request.isDone; } }
        public string error { get { return !isDone ? null : m_request.error; } }
        public string text { get { return isDone ? m_request.downloadHandler.text ?? "" : ""; } }
        public byte[] bytes { get { return isDone ? m_request.downloadHandler.data ?? new byte[0] : new byte[0]; } }
        public override bool keepWaiting { get { return !isDone; } }
        public void Dispose() { m_request.Dispose(); }
    }
}
