// Stand-in for the game's leaderboard server, which is not rebuilt. It answers the scores scene's
// POST (uuid, score) with the number of ids whose best score is higher: the zero-based place.
// Best scores live in memory for as long as it runs.
using System.Collections.Concurrent;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

public static class Leaderboard {

	/// <summary>Run with --urls http://127.0.0.1:PORT, and point the game at it with http_proxy.</summary>
	public static void Main(string[] args) { Build(args).Run(); }

	public static WebApplication Build(string[] args) {
		WebApplication app = WebApplication.CreateBuilder(args).Build();
		ConcurrentDictionary<string, int> best = new ConcurrentDictionary<string, int>();
		// The game's request comes through as a proxy request for the scores URL, whatever its host.
		app.MapPost("{**path}", async (HttpRequest request) => {
			IFormCollection form = await request.ReadFormAsync();
			int score = int.Parse(form["score"]);
			int kept = best.AddOrUpdate(form["uuid"], score, (id, old) => System.Math.Max(old, score));
			return best.Values.Count(other => other > kept).ToString();
		});
		return app;
	}
}
