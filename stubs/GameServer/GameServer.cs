// Stand-in for the game's online highscore server: players, bans and highscores in memory (kept in a file when
// one is given), over loopback HTTP.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

public class GameServer
{
	class Player
	{
		public int Id;
		public string Nickname, Country, BannedUntil;
		public int Score = -1;
		public double Timestamp;
	}

	readonly HttpListener listener = new HttpListener();
	static readonly JsonSerializerOptions FileFormat = new JsonSerializerOptions { IncludeFields = true };
	Dictionary<int, Player> players = new Dictionary<int, Player>();
	string file;
	public string BaseUrl { get; private set; }

	/// <summary>Starts serving http://127.0.0.1:port/api/v1/ on a background thread; port 0 picks a free one.
	/// With a file, the players are read from it and written back after each change.</summary>
	public static GameServer Start(int port, string file = null)
	{
		if (port == 0)
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		var server = new GameServer { file = file };
		if (file != null && File.Exists(file)) server.players = JsonSerializer.Deserialize<Dictionary<int, Player>>(File.ReadAllText(file), FileFormat);
		server.listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		server.listener.Start();
		server.BaseUrl = "http://127.0.0.1:" + port + "/api/v1/";
		new Thread(server.Serve) { IsBackground = true }.Start();
		return server;
	}

	public void Stop()
	{
		listener.Close();
	}

	public static void Main(string[] args)
	{
		int port = int.Parse(args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "5080");
		Console.WriteLine("Game server at " + Start(port, args.Length > 1 ? args[1] : null).BaseUrl);
		Thread.Sleep(Timeout.Infinite);
	}

	void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext ctx;
			try { ctx = listener.GetContext(); }
			catch (Exception) { return; }
			object answer;
			try
			{
				answer = Handle(ctx.Request);
				if (file != null && ctx.Request.HttpMethod == "POST") File.WriteAllText(file, JsonSerializer.Serialize(players, FileFormat));
			}
			catch (Exception e) { answer = new { error = e.Message }; }
			byte[] body = Encoding.UTF8.GetBytes(answer == null ? "{\"error\": \"not found\"}" : JsonSerializer.Serialize(answer));
			ctx.Response.StatusCode = answer == null ? 404 : 200;
			ctx.Response.ContentType = "application/json";
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		}
	}

	object Handle(HttpListenerRequest req)
	{
		string[] path = req.Url.AbsolutePath.Trim('/').Split('/');
		if (path.Length < 3 || path[0] != "api" || path[1] != "v1") return null;
		NameValueCollection query = req.QueryString;
		NameValueCollection form = HttpUtility.ParseQueryString(req.HasEntityBody ? new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd() : "");
		bool post = req.HttpMethod == "POST";
		if (path[2] == "player" && path.Length == 3 && post)
		{
			var p = new Player { Id = players.Count + 1, Nickname = form["nickname"], Country = form["country"] };
			players[p.Id] = p;
			return PlayerJson(p);
		}
		if (path[2] == "player" && path.Length == 4)
		{
			Player p;
			if (!players.TryGetValue(int.Parse(path[3]), out p)) return new { error = "unknown player " + path[3] };
			if (post) p.BannedUntil = form["banned_until"];
			return PlayerJson(p);
		}
		if (path[2] != "highscore" || path.Length != 3) return null;
		if (post)
		{
			Player p;
			if (!players.TryGetValue(int.Parse(form["player"]), out p)) return new { error = "unknown player " + form["player"] };
			int score = int.Parse(form["score"]);
			if (score > p.Score)
			{
				p.Score = score;
				double.TryParse(form["timestamp"], NumberStyles.Float, CultureInfo.InvariantCulture, out p.Timestamp);
			}
			return new { rank_global = Rank(p, false), rank = Rank(p, true) };
		}
		string country = query["country"];
		int limit = int.Parse(query["limit"] ?? "20"), asking = int.Parse(query["player"] ?? "-1");
		var list = players.Values.Where(p => p.Score >= 0 && (country == null || p.Country == country))
			.OrderByDescending(p => p.Score).ThenBy(p => p.Timestamp).Take(limit).Select(ScoreJson).ToList();
		Player me;
		return new { scores = list, player = players.TryGetValue(asking, out me) && me.Score >= 0 ? ScoreJson(me) : null };
	}

	/// <summary>1 + the number of players with a higher score, in the player's country or over all.</summary>
	int Rank(Player p, bool domestic)
	{
		return 1 + players.Values.Count(o => o.Score > p.Score && (!domestic || o.Country == p.Country));
	}

	static object PlayerJson(Player p)
	{
		return new { id = p.Id, nickname = p.Nickname, country = p.Country, banned_until = p.BannedUntil };
	}

	object ScoreJson(Player p)
	{
		return new { id = p.Id, nickname = p.Nickname, country = p.Country, score = p.Score, rank = Rank(p, true), rank_global = Rank(p, false) };
	}
}
