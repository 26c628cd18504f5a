// Stand-in for the servers that Kink talks to, on 127.0.0.1 (the game reaches it through http_proxy,
// its URLs unchanged). www.game-host.example: the global scores, the forum's user check and the
// register addresses, which always refuse. www.stats-host.example: analytics, recorded and printed.
// Settings (appsettings.json or --Name value): Urls, SecretKey, ForumUsers, ScoresFile.
using System.Collections.Concurrent;

public static class KinkServers
{
	public static ConcurrentQueue<string> recorded = new ConcurrentQueue<string>();

	static void Record(string line)
	{
		recorded.Enqueue(line);
		Console.WriteLine(line);
	}

	public static WebApplication Build(string[] args)
	{
		var app = WebApplication.CreateBuilder(args).Build();
		const string game = "www.game-host.example", stats = "www.stats-host.example";
		var file = Path.Combine(app.Environment.ContentRootPath, app.Configuration["ScoresFile"] ?? "scores.txt");
		var board = new List<(string name, int score)>();
		if (File.Exists(file))
			foreach (var line in File.ReadAllLines(file).Where(l => l.Trim().Length > 0))
				board.Add((line.Substring(0, line.LastIndexOf(' ')), int.Parse(line.Substring(line.LastIndexOf(' ') + 1))));
		var forumUsers = (app.Configuration["ForumUsers"] ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
		var secretKey = app.Configuration["SecretKey"];

		app.MapGet("/Kink/display.php", () =>
		{
			lock (board)
				return string.Concat(board.OrderByDescending(s => s.score).Take(100).Select((s, i) => $"{i + 1} {s.name} {s.score}\n"));
		}).RequireHost(game);
		app.MapPost("/forum/validuser.php", (HttpRequest request) => forumUsers.Contains((string)request.Form["forum_user"]) ? "EXISTS" : "CLEAR").RequireHost(game);
		app.MapGet("/Kink/addscore.php", (string name, int score, string hash) =>
		{
			if (hash != Md5.Md5Sum(name + score + secretKey)) return Results.StatusCode(403);
			lock (board) board.Add((name, score));
			return Results.Ok();
		}).RequireHost(game);
		app.MapPost("/register/{page}", (string page, HttpRequest request) =>
		{
			Record($"register {page} refused: {string.Join("&", request.Form.Select(f => f.Key + "=" + f.Value))}");
			return Results.StatusCode(403);
		}).RequireHost(game);
		app.Map("/api/analytics/{kind}", (string kind, HttpRequest request) => Record($"analytics {kind} {Uri.UnescapeDataString(request.QueryString.Value)}")).RequireHost(stats);
		return app;
	}

	public static void Main(string[] args) { Build(args).Run(); }
}
