// Stands in for the game's leaderboard web service: answers LoadScore, GetUserScore and GetRanking on 127.0.0.1,
// reached by the game through the http_proxy setting (request lines may carry absolute URLs). Scores kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

public class LeaderboardServer
{
    private class Score { public string UserId, UserName; public int Value; public long Order; }

    private readonly TcpListener listener;
    private readonly Dictionary<string, List<Score>> boards = new Dictionary<string, List<Score>>();
    private long submissions;

    public LeaderboardServer(int port)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
    }

    public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

    public void Start()
    {
        listener.Start();
        new Thread(AcceptLoop) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        listener.Stop();
    }

    private void AcceptLoop()
    {
        try {
            while (true) {
                TcpClient client = listener.AcceptTcpClient();
                Task.Run(() => Serve(client));
            }
        } catch (SocketException) { } catch (ObjectDisposedException) { }
    }

    private void Serve(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream()) {
            try {
                string method, target; Dictionary<string, string> headers; byte[] body;
                if (!ReadRequest(stream, out method, out target, out headers, out body))
                    return;
                int status; string text;
                lock (boards)
                    Answer(method, target, body, out status, out text);
                Console.WriteLine("[leaderboard] " + method + " " + target + " -> " + status);
                byte[] content = Encoding.UTF8.GetBytes(text);
                string head = "HTTP/1.1 " + status + " " + (status == 200 ? "OK" : status == 404 ? "Not Found" : "Bad Request") +
                    "\r\nContent-Type: text/xml; charset=utf-8\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n";
                stream.Write(Encoding.ASCII.GetBytes(head));
                stream.Write(content);
            } catch (IOException) { }
        }
    }

    private static bool ReadRequest(Stream stream, out string method, out string target, out Dictionary<string, string> headers, out byte[] body)
    {
        method = target = null; body = null;
        headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        string[] requestLine = (ReadLine(stream) ?? "").Split(' ');
        if (requestLine.Length < 2)
            return false;
        method = requestLine[0]; target = requestLine[1];
        for (string line = ReadLine(stream); !string.IsNullOrEmpty(line); line = ReadLine(stream)) {
            int colon = line.IndexOf(':');
            if (colon > 0)
                headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
        }
        string length;
        body = new byte[headers.TryGetValue("Content-Length", out length) ? int.Parse(length) : 0];
        for (int read = 0, n; read < body.Length; read += n)
            if ((n = stream.Read(body, read, body.Length - read)) == 0)
                return false;
        return true;
    }

    private static string ReadLine(Stream stream)
    {
        StringBuilder line = new StringBuilder();
        for (int b = stream.ReadByte(); b != '\n'; b = stream.ReadByte()) {
            if (b < 0) return line.Length == 0 ? null : line.ToString();
            if (b != '\r') line.Append((char)b);
        }
        return line.ToString();
    }

    private void Answer(string method, string target, byte[] body, out int status, out string text)
    {
        int question = target.IndexOf('?');
        string path = question < 0 ? target : target.Substring(0, question);
        Dictionary<string, string> fields = ParseForm(question < 0 ? "" : target.Substring(question + 1));
        if (method == "POST")
            foreach (KeyValuePair<string, string> field in ParseForm(Encoding.UTF8.GetString(body)))
                fields[field.Key] = field.Value;
        string call = path.Substring(path.LastIndexOf('/') + 1);
        string name, userId, userName, scoreText, startText, countText;
        int score, start, count;
        fields.TryGetValue("name", out name); fields.TryGetValue("user_id", out userId); fields.TryGetValue("user_name", out userName);
        fields.TryGetValue("score", out scoreText); fields.TryGetValue("range_start", out startText); fields.TryGetValue("range_count", out countText);
        status = 400; text = "missing or bad parameters";
        List<Score> board = name == null ? null : boards.TryGetValue(name, out board) ? board : null;
        if (call == "LoadScore" && method == "POST") {
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(userId) || !int.TryParse(scoreText, out score))
                return;
            if (board == null)
                boards[name] = board = new List<Score>();
            Score entry = board.FirstOrDefault(s => s.UserId == userId);
            if (entry == null)
                board.Add(entry = new Score { UserId = userId, Value = int.MinValue });
            entry.UserName = userName ?? entry.UserName;
            if (score > entry.Value) {
                entry.Value = score;
                entry.Order = submissions++;
            }
            Reply(EntryJson(Ranked(board), entry), out status, out text);
        } else if (call == "GetUserScore") {
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(userId))
                return;
            Score entry = board == null ? null : board.FirstOrDefault(s => s.UserId == userId);
            if (entry == null) {
                status = 404; text = "no score for user " + userId;
                return;
            }
            Reply(EntryJson(Ranked(board), entry), out status, out text);
        } else if (call == "GetRanking") {
            if (string.IsNullOrEmpty(name) || !int.TryParse(startText, out start) || !int.TryParse(countText, out count) || count < 0)
                return;
            if (board == null || board.Count == 0) {
                Reply("N", out status, out text);
                return;
            }
            List<Score> ranked = Ranked(board);
            IEnumerable<string> page = ranked.Skip(Math.Max(start, 1) - 1).Take(count).Select(s => EntryJson(ranked, s));
            Reply("{\"range_max\":" + ranked.Count + ",\"entries\":[" + string.Join(",", page) + "]}", out status, out text);
        } else {
            status = 404; text = "unknown call " + call;
        }
    }

    /// <summary>Highest score first; equal scores in the order they were reached.</summary>
    private static List<Score> Ranked(List<Score> board)
    {
        return board.OrderByDescending(s => s.Value).ThenBy(s => s.Order).ToList();
    }

    private static string EntryJson(List<Score> ranked, Score entry)
    {
        Dictionary<string, object> json = new Dictionary<string, object> {
            { "position", ranked.IndexOf(entry) + 1 }, { "score", entry.Value }, { "user_id", entry.UserId } };
        if (entry.UserName != null)
            json["user_name"] = entry.UserName;
        return JsonSerializer.Serialize(json);
    }

    private static void Reply(string json, out int status, out string text)
    {
        status = 200;
        text = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<string xmlns=\"http://tempuri.org/\">" + SecurityElement.Escape(json) + "</string>";
    }

    private static Dictionary<string, string> ParseForm(string encoded)
    {
        Dictionary<string, string> fields = new Dictionary<string, string>();
        foreach (string pair in encoded.Split('&', StringSplitOptions.RemoveEmptyEntries)) {
            int equals = pair.IndexOf('=');
            string key = equals < 0 ? pair : pair.Substring(0, equals), value = equals < 0 ? "" : pair.Substring(equals + 1);
            fields[WebUtility.UrlDecode(key)] = WebUtility.UrlDecode(value);
        }
        return fields;
    }
}
