// Part of the HTTP stand-ins (the publisher's PublisherApi, PublisherUserApi, PublisherEventApi, and the game's
// WebServer), linked into each of their projects: the listener on 127.0.0.1 and its loop, which hands each request
// to the stand-in on a pool thread, the JSON reply, and the reading and quoting of a JSON string.
using System;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

static class HttpListening
{
    /// <summary>Listens on http://127.0.0.1:<paramref name="port"/>/; each request is answered on a pool thread.</summary>
    public static HttpListener Start(int port, string name, Action<HttpListenerContext> answer)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => answer(context));
            }
        }) { IsBackground = true, Name = name }.Start();
        return listener;
    }

    public static void Stop(HttpListener listener)
    {
        try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
    }

    /// <summary>Answers the request with the status and the JSON text (a client that has gone is let go).</summary>
    public static void Reply(HttpListenerContext context, int status, string json)
    {
        try
        {
            byte[] bytes = Encoding.UTF8.GetBytes(json);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
        catch (Exception) { }
    }

    /// <summary>The string value of the field <paramref name="name"/> in the JSON body ("" when there is none).</summary>
    public static string Field(string body, string name)
    {
        Match m = Regex.Match(body, "\"" + name + "\"\\s*:\\s*\"((?:[^\"\\\\]|\\\\.)*)\"");
        return m.Success ? Regex.Unescape(m.Groups[1].Value) : "";
    }

    /// <summary>The text as a JSON string, quoted.</summary>
    public static string Quote(string s) { return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\""; }
}
