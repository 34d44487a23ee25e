// Stand-in for the game's level server (the real one is not part of this repository).
// Serves the routes src/World/Server.cs uses from a folder of *.conduct level files:
//   dotnet run --project stubs/LevelServer -- <level folder> <port> [page size]
// Level id = file name without extension. Optional sidecar <id>.json
// {"username": "...", "created_at": "ISO 8601", "downloads": N}; optional thumbnail <id>.png.
// A file named "status" in the folder, holding an HTTP status (500, 403, ...), makes every route
// answer that status while it is there, to try the game's error handling.
using System.Text.Json;
using System.Text.Json.Nodes;

if (args.Length < 2 || !Directory.Exists(args[0]) || !int.TryParse(args[1], out int port)) {
    Console.Error.WriteLine("usage: LevelServer <level folder> <port> [page size]");
    return 2;
}
string dir = Path.GetFullPath(args[0]);
int pageSize = args.Length > 2 ? int.Parse(args[2]) : 10;
object gate = new();

var app = WebApplication.Create();
app.Urls.Add($"http://127.0.0.1:{port}");
app.Use(async (HttpContext ctx, Func<Task> next) => {
    string status = Path.Combine(dir, "status");
    if (!File.Exists(status)) { await next(); return; }
    ctx.Response.StatusCode = int.Parse(File.ReadAllText(status));
    await ctx.Response.WriteAsync("status set by the level folder's status file");
});

app.MapGet("/api/levels", (HttpRequest req) => {
    var q = req.Query;
    string search = q["search"].ToString(), sort = Or(q["sort"], "popular"), direction = Or(q["direction"], "descending");
    if (sort is not ("name" or "newest" or "popular") || direction is not ("ascending" or "descending")
        || Or(q["filter"], "none") != "none" || !int.TryParse(Or(q["page"], "1"), out int page) || page < 1)
        return Results.BadRequest(new { error = "bad sort, direction, filter or page" });
    List<JsonObject> levels;
    lock (gate) levels = Directory.GetFiles(dir, "*.conduct").Select(f => Level(Path.GetFileNameWithoutExtension(f))).ToList();
    levels = levels.Where(l => ((string)l["name"]).Contains(search, StringComparison.OrdinalIgnoreCase)).ToList();
    if (page > 1 && levels.Count <= (page - 1) * pageSize) return Results.NotFound(new { error = "no such page" });
    Comparison<JsonObject> cmp = sort switch {
        "name" => (a, b) => string.Compare((string)a["name"], (string)b["name"], StringComparison.OrdinalIgnoreCase),
        "newest" => (a, b) => Date(a).CompareTo(Date(b)),
        _ => (a, b) => ((int)a["downloads"]).CompareTo((int)b["downloads"]),
    };
    int sign = direction == "ascending" ? 1 : -1;
    levels.Sort((a, b) => { int c = sign * cmp(a, b); return c != 0 ? c : string.CompareOrdinal((string)a["id"], (string)b["id"]); });
    string next = levels.Count > page * pageSize
        ? $"/api/levels?search={Uri.EscapeDataString(search)}&sort={sort}&direction={direction}&filter=none&page={page + 1}" : "";
    return Results.Json(new {
        levels = levels.Skip((page - 1) * pageSize).Take(pageSize),
        pagination = new { links = new { next = new { uri = next } } },
    });
});

app.MapGet("/api/levels/{id}/download", (string id) => {
    lock (gate) {
        if (!Exists(id)) return Results.NotFound(new { error = "no such level" });
        JsonObject side = Sidecar(id);
        side["downloads"] = ((int?)side["downloads"] ?? 0) + 1;
        File.WriteAllText(Path.Combine(dir, id + ".json"), side.ToJsonString());
    }
    return Results.Json(new { file_url = $"/api/levels/{Uri.EscapeDataString(id)}/file" });
});

app.MapGet("/api/levels/{id}/file", (string id) => Exists(id)
    ? Results.File(Path.Combine(dir, id + ".conduct"), "application/json") : Results.NotFound(new { error = "no such level" }));

app.MapGet("/api/levels/{id}/thumbnail", (string id) => Exists(id) && File.Exists(Path.Combine(dir, id + ".png"))
    ? Results.File(Path.Combine(dir, id + ".png"), "image/png") : Results.NotFound(new { error = "no thumbnail" }));

app.Run();
return 0;

static string Or(Microsoft.Extensions.Primitives.StringValues v, string fallback) => string.IsNullOrEmpty(v) ? fallback : v.ToString();
static DateTimeOffset Date(JsonObject l) => DateTimeOffset.TryParse((string)l["created_at"], out var d) ? d : DateTimeOffset.MinValue;

// Only ids of files actually in the folder are accepted, so no path can escape it.
bool Exists(string id) => id == Path.GetFileName(id) && !id.StartsWith('.') && File.Exists(Path.Combine(dir, id + ".conduct"));

JsonObject Sidecar(string id) {
    string path = Path.Combine(dir, id + ".json");
    try { return File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)) as JsonObject ?? new() : new(); } catch (JsonException) { return new(); }
}

JsonObject Level(string id) {
    string path = Path.Combine(dir, id + ".conduct");
    JsonNode props = null;
    try { props = JsonNode.Parse(File.ReadAllText(path))?["properties"]; } catch (JsonException) { }
    JsonObject side = Sidecar(id);
    return new JsonObject {
        ["id"] = id,
        ["name"] = (string)props?["name"] ?? id,
        ["user"] = new JsonObject { ["username"] = (string)side["username"] ?? "anonymous" },
        ["downloads"] = (int?)side["downloads"] ?? 0,
        ["passenger_goal"] = (int?)props?["passengerTarget"] ?? 0,
        ["time_limit"] = (int?)props?["timeLimit"] ?? 0,
        ["completed_by_author"] = (bool?)props?["completedByAuthor"] ?? false,
        ["thumbnail_url"] = File.Exists(Path.Combine(dir, id + ".png")) ? $"/api/levels/{Uri.EscapeDataString(id)}/thumbnail" : "",
        ["created_at"] = (string)side["created_at"] ?? File.GetLastWriteTimeUtc(path).ToString("yyyy-MM-ddTHH:mm:ssZ"),
    };
}
