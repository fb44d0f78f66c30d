// Stand-in for the game's web server: HTTP on 127.0.0.1 with HttpListener, state kept in memory.
// Requests are POSTed forms (application/x-www-form-urlencoded, a field may repeat); answers are
// JSON with "status" "succeeded" or "failed". Endpoints: /storage/save, /storage/load,
// /storage/remove (the player's saved data by fbid), /usage/add (device registrations for push),
// /leaderboard/submitscore and /leaderboard/getscore (each fbid's best score).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

public class GameServer
{
    public class Device
    {
        public Device(string appKey, string fbid, string os, string apid)
        {
            AppKey = appKey;
            Fbid = fbid;
            Os = os;
            Apid = apid;
        }

        public string AppKey { get; private set; }

        public string Fbid { get; private set; }

        public string Os { get; private set; }

        public string Apid { get; private set; }
    }

    public class Score
    {
        public Score(string fbid, string name, long value)
        {
            Fbid = fbid;
            Name = name;
            Value = value;
        }

        public string Fbid { get; private set; }

        public string Name { get; private set; }

        public long Value { get; private set; }
    }

    private readonly object gate = new object();
    private readonly Dictionary<string, string> storage = new Dictionary<string, string>();
    private readonly List<Device> devices = new List<Device>();
    private readonly Dictionary<string, Score> scores = new Dictionary<string, Score>();
    private HttpListener listener;
    private Thread thread;

    /// <summary>
    /// The server's address, e.g. "http://127.0.0.1:41234", once started.
    /// </summary>
    public string Url { get; private set; }

    /// <summary>
    /// Inspection: a copy of the saved data by fbid.
    /// </summary>
    public IReadOnlyDictionary<string, string> Storage
    {
        get
        {
            lock (gate)
            {
                return new ReadOnlyDictionary<string, string>(new Dictionary<string, string>(storage));
            }
        }
    }

    /// <summary>
    /// Inspection: a copy of the registered devices, in order of registration.
    /// </summary>
    public IReadOnlyList<Device> Devices
    {
        get
        {
            lock (gate)
            {
                return new List<Device>(devices).AsReadOnly();
            }
        }
    }

    /// <summary>
    /// Inspection: a copy of each fbid's best score.
    /// </summary>
    public IReadOnlyDictionary<string, Score> Scores
    {
        get
        {
            lock (gate)
            {
                return new ReadOnlyDictionary<string, Score>(new Dictionary<string, Score>(scores));
            }
        }
    }

    public void Start()
    {
        if (listener != null)
        {
            return;
        }

        for (int attempt = 0; ; attempt++)
        {
            int port = FreePort();
            HttpListener candidate = new HttpListener();
            candidate.Prefixes.Add("http://127.0.0.1:" + port + "/");
            try
            {
                candidate.Start();
            }
            catch (HttpListenerException)
            {
                // Another process took the port between the probe and the bind; try another.
                candidate.Close();
                if (attempt >= 5)
                {
                    throw;
                }

                continue;
            }

            listener = candidate;
            Url = "http://127.0.0.1:" + port;
            break;
        }

        thread = new Thread(Serve);
        thread.IsBackground = true;
        thread.Name = "GameServer";
        thread.Start();
    }

    public void Stop()
    {
        if (listener == null)
        {
            return;
        }

        listener.Close();
        thread.Join(2000);
        listener = null;
        thread = null;
    }

    private static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    private void Serve()
    {
        HttpListener own = listener;
        while (own.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = own.GetContext();
            }
            catch (HttpListenerException)
            {
                return;
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            catch (InvalidOperationException)
            {
                return;
            }

            try
            {
                Handle(context);
            }
            catch (Exception e)
            {
                try
                {
                    Reply(context, 500, Failed("server error: " + e.Message));
                }
                catch (Exception)
                {
                    // The client is gone; nothing to answer.
                }
            }
        }
    }

    private void Handle(HttpListenerContext context)
    {
        string path = context.Request.Url.AbsolutePath.TrimEnd('/');
        if (context.Request.HttpMethod != "POST")
        {
            Reply(context, 405, Failed("only POST is accepted"));
            return;
        }

        string body;
        using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
        {
            body = reader.ReadToEnd();
        }

        List<KeyValuePair<string, string>> form = ParseForm(body);
        Dictionary<string, object> answer;
        lock (gate)
        {
            switch (path)
            {
                case "/storage/save":
                    answer = Save(form);
                    break;
                case "/storage/load":
                    answer = Load(form);
                    break;
                case "/storage/remove":
                    answer = Remove(form);
                    break;
                case "/usage/add":
                    answer = AddUsage(form);
                    break;
                case "/leaderboard/submitscore":
                    answer = SubmitScore(form);
                    break;
                case "/leaderboard/getscore":
                    answer = GetScore(form);
                    break;
                default:
                    answer = null;
                    break;
            }
        }

        if (answer == null)
        {
            Reply(context, 404, Failed("not found: " + path));
        }
        else
        {
            Reply(context, 200, answer);
        }
    }

    private Dictionary<string, object> Save(List<KeyValuePair<string, string>> form)
    {
        string fbid = Field(form, "fbid");
        if (string.IsNullOrEmpty(fbid))
        {
            return Failed("fbid is required");
        }

        storage[fbid] = Field(form, "data") ?? string.Empty;
        return Succeeded();
    }

    private Dictionary<string, object> Load(List<KeyValuePair<string, string>> form)
    {
        string fbid = Field(form, "fbid");
        if (string.IsNullOrEmpty(fbid))
        {
            return Failed("fbid is required");
        }

        string data;
        bool found = storage.TryGetValue(fbid, out data);
        Dictionary<string, object> answer = Succeeded();
        answer.Add("num_rows", found ? 1 : 0);
        answer.Add("data", found ? data : string.Empty);
        return answer;
    }

    private Dictionary<string, object> Remove(List<KeyValuePair<string, string>> form)
    {
        string fbid = Field(form, "fbid");
        if (string.IsNullOrEmpty(fbid))
        {
            return Failed("fbid is required");
        }

        bool removed = storage.Remove(fbid);
        Dictionary<string, object> answer = Succeeded();
        answer.Add("num_rows", removed ? 1 : 0);
        return answer;
    }

    /// <summary>
    /// Records the device; registering the same apid again replaces its earlier record.
    /// </summary>
    private Dictionary<string, object> AddUsage(List<KeyValuePair<string, string>> form)
    {
        string apid = Field(form, "apid");
        if (string.IsNullOrEmpty(apid))
        {
            return Failed("apid is required");
        }

        devices.RemoveAll(delegate(Device device) { return device.Apid == apid; });
        devices.Add(new Device(Field(form, "app_key"), Field(form, "fbid"), Field(form, "os"), apid));
        return Succeeded();
    }

    /// <summary>
    /// Keeps each fbid's highest score; the name is always updated to the latest one sent.
    /// </summary>
    private Dictionary<string, object> SubmitScore(List<KeyValuePair<string, string>> form)
    {
        string fbid = Field(form, "fbid");
        if (string.IsNullOrEmpty(fbid))
        {
            return Failed("fbid is required");
        }

        long value;
        if (!long.TryParse(Field(form, "score"), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
        {
            return Failed("score must be a whole number");
        }

        string name = Field(form, "name") ?? string.Empty;
        Score old;
        if (scores.TryGetValue(fbid, out old) && old.Value > value)
        {
            value = old.Value;
        }

        scores[fbid] = new Score(fbid, name, value);
        return Succeeded();
    }

    /// <summary>
    /// The best scores, highest first (ties by fbid), at most limit rows; when fbid[] fields are
    /// sent, only those players.
    /// </summary>
    private Dictionary<string, object> GetScore(List<KeyValuePair<string, string>> form)
    {
        int limit = int.MaxValue;
        string limitText = Field(form, "limit");
        if (!string.IsNullOrEmpty(limitText) && !int.TryParse(limitText, NumberStyles.Integer, CultureInfo.InvariantCulture, out limit))
        {
            return Failed("limit must be a whole number");
        }

        List<string> only = Fields(form, "fbid[]");
        List<Score> rows = new List<Score>();
        foreach (Score score in scores.Values)
        {
            if (only.Count == 0 || only.Contains(score.Fbid))
            {
                rows.Add(score);
            }
        }

        rows.Sort(delegate(Score a, Score b)
        {
            int byValue = b.Value.CompareTo(a.Value);
            return byValue != 0 ? byValue : string.CompareOrdinal(a.Fbid, b.Fbid);
        });

        List<Dictionary<string, string>> data = new List<Dictionary<string, string>>();
        for (int i = 0; i < rows.Count && i < limit; i++)
        {
            Dictionary<string, string> row = new Dictionary<string, string>();
            row.Add("fbid", rows[i].Fbid);
            row.Add("name", rows[i].Name);
            row.Add("score", rows[i].Value.ToString(CultureInfo.InvariantCulture));
            data.Add(row);
        }

        Dictionary<string, object> answer = Succeeded();
        answer.Add("data", data);
        return answer;
    }

    private static List<KeyValuePair<string, string>> ParseForm(string body)
    {
        List<KeyValuePair<string, string>> form = new List<KeyValuePair<string, string>>();
        foreach (string pair in body.Split('&'))
        {
            if (pair.Length == 0)
            {
                continue;
            }

            int equals = pair.IndexOf('=');
            string name = equals < 0 ? pair : pair.Substring(0, equals);
            string value = equals < 0 ? string.Empty : pair.Substring(equals + 1);
            form.Add(new KeyValuePair<string, string>(WebUtility.UrlDecode(name), WebUtility.UrlDecode(value)));
        }

        return form;
    }

    private static string Field(List<KeyValuePair<string, string>> form, string name)
    {
        foreach (KeyValuePair<string, string> field in form)
        {
            if (field.Key == name)
            {
                return field.Value;
            }
        }

        return null;
    }

    private static List<string> Fields(List<KeyValuePair<string, string>> form, string name)
    {
        List<string> values = new List<string>();
        foreach (KeyValuePair<string, string> field in form)
        {
            if (field.Key == name)
            {
                values.Add(field.Value);
            }
        }

        return values;
    }

    private static Dictionary<string, object> Succeeded()
    {
        Dictionary<string, object> answer = new Dictionary<string, object>();
        answer.Add("status", "succeeded");
        return answer;
    }

    private static Dictionary<string, object> Failed(string error)
    {
        Dictionary<string, object> answer = new Dictionary<string, object>();
        answer.Add("status", "failed");
        answer.Add("error", error);
        return answer;
    }

    private static void Reply(HttpListenerContext context, int statusCode, Dictionary<string, object> answer)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer));
        context.Response.StatusCode = statusCode;
        context.Response.ContentType = "application/json; charset=utf-8";
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.OutputStream.Close();
    }
}
