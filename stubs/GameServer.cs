// Stand-in for the game's web server: HTTP on 127.0.0.1 with HttpListener, state kept in memory.
// Requests are POSTed forms (a field may repeat); answers are JSON with "status":"succeeded".
// Endpoints: /storage/save, /storage/load, /storage/remove (the player's saved data by fbid),
// /usage/add (device registrations for push), /leaderboard/submitscore and /leaderboard/getscore
// (each fbid's best score).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

public class GameServer
{
    public class Device
    {
        public string AppKey;
        public string Fbid;
        public string Os;
        public string Apid;
    }

    public class Score
    {
        public string Fbid;
        public string Name;
        public long Value;
    }

    private readonly object gate = new object();
    private readonly Dictionary<string, string> storage = new Dictionary<string, string>();
    private readonly List<Device> devices = new List<Device>();
    private readonly Dictionary<string, Score> scores = new Dictionary<string, Score>();
    private HttpListener listener;

    /// <summary>
    /// The server's address, e.g. "http://127.0.0.1:41234", once started.
    /// </summary>
    public string Url { get; private set; }

    public IReadOnlyDictionary<string, string> Storage
    {
        get { lock (gate) return new Dictionary<string, string>(storage); }
    }

    public IReadOnlyList<Device> Devices
    {
        get { lock (gate) return devices.ToList(); }
    }

    public IReadOnlyDictionary<string, Score> Scores
    {
        get { lock (gate) return new Dictionary<string, Score>(scores); }
    }

    /// <summary>
    /// Listens on a free loopback port and answers on a background thread.
    /// </summary>
    public void Start()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Url = "http://127.0.0.1:" + port;
        listener = new HttpListener();
        listener.Prefixes.Add(Url + "/");
        listener.Start();
        HttpListener own = listener;
        new Thread(() => Serve(own)) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        listener.Close();
    }

    private void Serve(HttpListener own)
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = own.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            ILookup<string, string> form = body.Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Select(pair => pair.Split('='))
                .ToLookup(pair => WebUtility.UrlDecode(pair[0]), pair => WebUtility.UrlDecode(pair.Length > 1 ? pair[1] : ""));
            Dictionary<string, object> answer;
            int status = 200;
            try
            {
                lock (gate)
                    answer = Handle(context.Request.Url.AbsolutePath, form);
                if (answer == null)
                {
                    status = 404;
                    answer = new Dictionary<string, object> { { "status", "failed" } };
                }
            }
            catch (Exception e)
            {
                status = 500;
                answer = new Dictionary<string, object> { { "status", "failed" }, { "error", e.Message } };
            }
            byte[] bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    private Dictionary<string, object> Handle(string path, ILookup<string, string> form)
    {
        string fbid = form["fbid"].FirstOrDefault() ?? "";
        Dictionary<string, object> answer = new Dictionary<string, object> { { "status", "succeeded" } };
        switch (path)
        {
            case "/storage/save":
                storage[fbid] = form["data"].FirstOrDefault() ?? "";
                return answer;
            case "/storage/load":
                string data;
                answer["num_rows"] = storage.TryGetValue(fbid, out data) ? 1 : 0;
                answer["data"] = data ?? "";
                return answer;
            case "/storage/remove":
                storage.Remove(fbid);
                return answer;
            case "/usage/add":
                devices.Add(new Device { AppKey = form["app_key"].FirstOrDefault(), Fbid = fbid, Os = form["os"].FirstOrDefault(), Apid = form["apid"].FirstOrDefault() });
                return answer;
            case "/leaderboard/submitscore":
                // Each fbid keeps its best score, under the latest name sent.
                long value = long.Parse(form["score"].First());
                Score old;
                if (scores.TryGetValue(fbid, out old))
                    value = Math.Max(value, old.Value);
                scores[fbid] = new Score { Fbid = fbid, Name = form["name"].FirstOrDefault(), Value = value };
                return answer;
            case "/leaderboard/getscore":
                // The best scores, highest first, at most limit rows; only the fbid[] players when sent.
                HashSet<string> only = new HashSet<string>(form["fbid[]"]);
                answer["data"] = scores.Values
                    .Where(score => only.Count == 0 || only.Contains(score.Fbid))
                    .OrderByDescending(score => score.Value)
                    .Take(int.Parse(form["limit"].FirstOrDefault() ?? int.MaxValue.ToString()))
                    .Select(score => new Dictionary<string, string> { { "fbid", score.Fbid }, { "name", score.Name }, { "score", score.Value.ToString() } })
                    .ToList();
                return answer;
            default:
                return null;
        }
    }
}
