// Stand-in for the publisher's open API server, the one that KakaoGame_OpenAPIManager's requests
// (SydeRexBase: a POST of a JSON body to <server url><service string><version><api name>, the player
// in the "playerId" header) reach; KAKAO_GAME_INFO.json points them at 127.0.0.1. It knows no coupon:
// "coupon/use" answers every coupon code as the platform answers an unknown one (403), a request
// without a player or a code is a bad request (400), and any other API is not found (404).
//   mono PublisherApi.exe [port]   (default 7900)
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

public sealed class PublisherApi
{
    public const int DefaultPort = 7900;

    const int BadRequest = 400, InvalidCoupon = 403, NotFound = 404;

    HttpListener m_listener;

    public static int Main(string[] args)
    {
        PublisherApi api = Start(args.Length > 0 ? int.Parse(args[0]) : DefaultPort);
        Console.WriteLine("[publisher api] on 127.0.0.1:" + (args.Length > 0 ? args[0] : DefaultPort.ToString()));
        Thread.Sleep(Timeout.Infinite);
        GC.KeepAlive(api);
        return 0;
    }

    /// <summary>Listens on http://127.0.0.1:<paramref name="port"/>/; each request is answered on a pool thread.</summary>
    public static PublisherApi Start(int port)
    {
        var api = new PublisherApi();
        api.m_listener = HttpListening.Start(port, "publisher api", api.Answer);
        return api;
    }

    public void Stop() { HttpListening.Stop(m_listener); }

    void Answer(HttpListenerContext context)
    {
        int status;
        string desc;
        try
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            string path = context.Request.Url.AbsolutePath;
            if (context.Request.HttpMethod != "POST" || !path.EndsWith("/coupon/use"))
            {
                status = NotFound;
                desc = "no such api";
            }
            else
            {
                string player = context.Request.Headers["playerId"];
                if (string.IsNullOrEmpty(player) || HttpListening.Field(body, "couponCode").Length == 0)
                {
                    status = BadRequest;
                    desc = "player and coupon code required";
                }
                else
                {
                    status = InvalidCoupon;
                    desc = "invalid coupon";
                }
            }
        }
        catch (Exception e)
        {
            status = 500;
            desc = e.Message;
        }
        HttpListening.Reply(context, status, "{\"desc\":" + HttpListening.Quote(desc) + "}");
    }
}
