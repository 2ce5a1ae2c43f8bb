// Stand-in for the game's web server, the one that DefaultPublisher.GetGameServerAddress asks for the lobby's address
// (a GET of <web server>/api/LobbyAddress/name/<name>/version/<version>); CLIENT_SETTING's WEB_SERVER_ADDRESS points it
// at 127.0.0.1. It answers that path with LOBBY_ADDRESS and LOBBY_PORT of the lobby server this machine runs, as the
// client info (data/StreamingAssets/client/QA.json: HOST, PORT) names it, read at each request, with the operator's
// maintenance (IS_INSPECTION, INSPECTION_HEAD, INSPECTION_MESSAGE) when the file holds them; any other path is not found.
//   mono WebServer.exe [port [client info]]   (default 7080, data/StreamingAssets/client/QA.json of the working folder)
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;

public sealed class WebServer
{
    public const int DefaultPort = 7080;
    public const string DefaultClientInfo = "data/StreamingAssets/client/QA.json";

    HttpListener m_listener;
    readonly string m_clientInfo;

    WebServer(string clientInfo) { m_clientInfo = clientInfo; }

    public static int Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : DefaultPort;
        WebServer server = Start(port, args.Length > 1 ? args[1] : DefaultClientInfo);
        Console.WriteLine("[web server] on 127.0.0.1:" + port);
        Thread.Sleep(Timeout.Infinite);
        GC.KeepAlive(server);
        return 0;
    }

    /// <summary>Listens on http://127.0.0.1:<paramref name="port"/>/, naming the lobby of the client info file; each request is answered on a pool thread.</summary>
    public static WebServer Start(int port, string clientInfo)
    {
        var server = new WebServer(clientInfo);
        server.m_listener = HttpListening.Start(port, "web server", server.Answer);
        return server;
    }

    public void Stop() { HttpListening.Stop(m_listener); }

    void Answer(HttpListenerContext context)
    {
        if (context.Request.HttpMethod != "GET" || !Regex.IsMatch(context.Request.Url.AbsolutePath, "^/api/LobbyAddress/name/[^/]+/version/[^/]+$"))
        {
            HttpListening.Reply(context, 404, "{\"message\":\"not found\"}");
            return;
        }
        try
        {
            string info = File.ReadAllText(m_clientInfo);
            string host = Regex.Match(info, "\"HOST\"\\s*:\\s*\"([^\"]*)\"").Groups[1].Value;
            int port = int.Parse(Regex.Match(info, "\"PORT\"\\s*:\\s*(\\d+)").Groups[1].Value);
            string answer = "{\"LOBBY_ADDRESS\":\"" + host + "\",\"LOBBY_PORT\":" + port;
            foreach (string key in new[] { "IS_INSPECTION", "INSPECTION_HEAD", "INSPECTION_MESSAGE" })
            {
                Match value = Regex.Match(info, "\"" + key + "\"\\s*:\\s*(\\d+|\"(?:[^\"\\\\]|\\\\.)*\")");
                if (value.Success) answer += ",\"" + key + "\":" + value.Groups[1].Value;
            }
            HttpListening.Reply(context, 200, answer + "}");
        }
        catch (Exception e)
        {
            HttpListening.Reply(context, 500, "{\"message\":" + HttpListening.Quote(e.Message) + "}");
        }
    }
}
