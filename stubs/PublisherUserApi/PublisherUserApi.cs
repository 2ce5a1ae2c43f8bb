// Stand-in for the default publisher's user service, the one that BranovikUser's requests (FendeVio.User.Request:
// a POST of a JSON body to <user api url><api>) reach; CLIENT_SETTING's PUBLISHER_USER_API_URL points them at
// 127.0.0.1. It keeps guest accounts while it runs: "guest/new" makes one (a new user ID and its token),
// "guest" signs in the guest of the given ID, "auto" signs in again with a token it handed out (a token it does not
// know, as after a restart, is answered with data without a user ID, which the client takes as no saved login). The
// Facebook and Google logins never reach it (their sign-in stand-ins answer "not signed in" first); any other API is
// not found.
//   mono PublisherUserApi.exe [port]   (default 7910)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

public sealed class PublisherUserApi
{
    public const int DefaultPort = 7910;

    const int Ok = 200, BadRequest = 400, Unauthorized = 401, NotFound = 404;

    HttpListener m_listener;
    readonly Dictionary<string, string> m_tokens = new Dictionary<string, string>();

    public static int Main(string[] args)
    {
        PublisherUserApi api = Start(args.Length > 0 ? int.Parse(args[0]) : DefaultPort);
        Console.WriteLine("[publisher user api] on 127.0.0.1:" + (args.Length > 0 ? args[0] : DefaultPort.ToString()));
        Thread.Sleep(Timeout.Infinite);
        GC.KeepAlive(api);
        return 0;
    }

    /// <summary>Listens on http://127.0.0.1:<paramref name="port"/>/; each request is answered on a pool thread.</summary>
    public static PublisherUserApi Start(int port)
    {
        var api = new PublisherUserApi();
        api.m_listener = HttpListening.Start(port, "publisher user api", api.Answer);
        return api;
    }

    public void Stop() { HttpListening.Stop(m_listener); }

    void Answer(HttpListenerContext context)
    {
        int status = Ok;
        string answer;
        try
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            string path = context.Request.Url.AbsolutePath;
            string userId = HttpListening.Field(body, "userId");
            if (context.Request.HttpMethod == "POST" && path.EndsWith("/guest/new"))
            {
                answer = SignedIn("guest_" + Guid.NewGuid().ToString("N").Substring(0, 12));
            }
            else if (context.Request.HttpMethod == "POST" && path.EndsWith("/guest"))
            {
                if (string.IsNullOrEmpty(userId)) { status = BadRequest; answer = Failed("user ID required"); }
                else answer = SignedIn(userId);
            }
            else if (context.Request.HttpMethod == "POST" && path.EndsWith("/auto"))
            {
                string token = HttpListening.Field(body, "token");
                lock (m_tokens) m_tokens.TryGetValue(token, out userId);
                if (userId == null) { status = Unauthorized; answer = NoLogin("token not known, log in again"); }
                else answer = SignedIn(userId);
            }
            else
            {
                status = NotFound;
                answer = Failed("no such api");
            }
        }
        catch (Exception e)
        {
            status = 500;
            answer = Failed(e.Message);
        }
        HttpListening.Reply(context, status, answer);
    }

    /// <summary>The user signed in, with a new token for the next auto login.</summary>
    string SignedIn(string userId)
    {
        string token = Guid.NewGuid().ToString("N");
        lock (m_tokens) m_tokens[token] = userId;
        return "{\"status\":\"Success\",\"code\":0,\"message\":\"signed in\",\"data\":{\"userId\":\"" + userId + "\",\"token\":\"" + token + "\"}}";
    }

    /// <summary>No saved login: the client reads every answer's body and an auto login's data with no user ID as that.</summary>
    static string NoLogin(string message)
    {
        return "{\"status\":\"Failed\",\"code\":2000,\"message\":" + HttpListening.Quote(message) + ",\"data\":{}}";
    }

    static string Failed(string message)
    {
        return "{\"status\":\"Failed\",\"code\":2000,\"message\":" + HttpListening.Quote(message) + "}";
    }
}
