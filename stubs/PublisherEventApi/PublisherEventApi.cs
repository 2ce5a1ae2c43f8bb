// Stand-in for the publisher's event server that the event page's requests (FendeVio.Event: a POST of a JSON body
// {appId, userId, version, ...} to <api>request, <api>action and <api>code) reach; fendevio_config.json's "api" points
// them at 127.0.0.1. It keeps each user's progress while it runs: "request" answers the buttons whose action the
// user has taken as completed; "action" answers an action with success once (12001), then as already taken (22002);
// "code" answers a code it holds (given on its command line) with success once (12002), then as used (22004), and
// refuses a code it does not hold (22003). A request without its action or code is not valid (22001, 22003); any
// other API is not found (404).
//   mono PublisherEventApi.exe [port [code...]]   (default 7920, no code)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

public sealed class PublisherEventApi
{
    public const int DefaultPort = 7920;

    HttpListener m_listener;
    readonly HashSet<string> m_codes;
    /// <summary>Each user's taken actions and used codes ("action:id", "code:id").</summary>
    readonly Dictionary<string, HashSet<string>> m_progress = new Dictionary<string, HashSet<string>>();

    PublisherEventApi(IEnumerable<string> codes) { m_codes = new HashSet<string>(codes); }

    public static int Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : DefaultPort;
        PublisherEventApi api = Start(port, args.Skip(1).ToArray());
        Console.WriteLine("[publisher event api] on 127.0.0.1:" + port);
        Thread.Sleep(Timeout.Infinite);
        GC.KeepAlive(api);
        return 0;
    }

    /// <summary>Listens on http://127.0.0.1:<paramref name="port"/>/, holding the codes; each request is answered on a pool thread.</summary>
    public static PublisherEventApi Start(int port, params string[] codes)
    {
        var api = new PublisherEventApi(codes);
        api.m_listener = HttpListening.Start(port, "publisher event api", api.Answer);
        return api;
    }

    public void Stop() { HttpListening.Stop(m_listener); }

    static string Result(bool success, int code) { return "{\"status\":\"" + (success ? "Success" : "Fail") + "\",\"code\":" + code + ",\"message\":\"\"}"; }

    /// <summary>Takes the user's action or code once: true the first time.</summary>
    bool TakeOnce(string user, string what)
    {
        lock (m_progress)
        {
            if (!m_progress.TryGetValue(user, out HashSet<string> taken)) m_progress[user] = taken = new HashSet<string>();
            return taken.Add(what);
        }
    }

    void Answer(HttpListenerContext context)
    {
        int status = 200;
        string answer;
        try
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            string api = context.Request.Url.AbsolutePath.TrimEnd('/');
            api = api.Substring(api.LastIndexOf('/') + 1);
            string user = HttpListening.Field(body, "userId"), action = HttpListening.Field(body, "action"), code = HttpListening.Field(body, "code");
            if (context.Request.HttpMethod != "POST") api = "";
            switch (api)
            {
                case "request":
                    string[] done;
                    lock (m_progress) done = m_progress.TryGetValue(user, out HashSet<string> taken) ? taken.Where(t => t.StartsWith("action:")).ToArray() : new string[0];
                    answer = "{\"status\":\"Success\",\"code\":0,\"message\":\"\",\"data\":["
                        + string.Join(",", done.Select(d => "{\"id\":" + HttpListening.Quote(d.Substring(7)) + ",\"objectType\":\"Button\",\"status\":\"Completed\",\"text\":\"\"}")) + "]}";
                    break;
                case "action":
                    answer = action.Length == 0 ? Result(false, 22001) : TakeOnce(user, "action:" + action) ? Result(true, 12001) : Result(false, 22002);
                    break;
                case "code":
                    answer = !m_codes.Contains(code) ? Result(false, 22003) : TakeOnce(user, "code:" + code) ? Result(true, 12002) : Result(false, 22004);
                    break;
                default:
                    status = 404;
                    answer = "{\"status\":\"Fail\",\"code\":0,\"message\":\"no such api\"}";
                    break;
            }
        }
        catch (Exception e)
        {
            status = 500;
            answer = "{\"status\":\"Fail\",\"code\":0,\"message\":" + HttpListening.Quote(e.Message) + "}";
        }
        HttpListening.Reply(context, status, answer);
    }
}
