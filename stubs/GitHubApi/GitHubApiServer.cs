// Stand-in for GitHub's REST API (not reachable here): a small HTTP server on 127.0.0.1 that
// serves the latest release of each repository, and its assets, from a folder laid out as
//   <root>/<owner>/<repo>/<tag>/notes.md   the release notes (body), optional
//   <root>/<owner>/<repo>/<tag>/<file>     each other file is an asset of the release
// The latest release is the highest tag, read as a version ("v1.2.0" or "1.2.0").
// Start: dotnet run --project stubs/GitHubApi -- <root> [port]; the app finds it through
// GITHUB_API_URL=http://127.0.0.1:<port>/ (Octokit then asks for /api/v3/...).
using System.Net;
using System.Net.Sockets;
using System.Text.Json;

public sealed class GitHubApiServer : IDisposable
{
    readonly HttpListener _listener = new();
    readonly string _root;

    GitHubApiServer(string root, int port)
    {
        _root = root;
        Url = $"http://127.0.0.1:{port}/";
        _listener.Prefixes.Add(Url);
        _listener.Start();
        _ = Task.Run(ServeAsync);
    }

    public string Url { get; }

    public static GitHubApiServer Start(string root, int port = 0)
    {
        if (port == 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        return new GitHubApiServer(root, port);
    }

    public static async Task Main(string[] args)
    {
        using var server = Start(args[0], args.Length > 1 ? int.Parse(args[1]) : 0);
        Console.WriteLine($"GitHub API stand-in at {server.Url}");
        await Task.Delay(Timeout.Infinite);
    }

    async Task ServeAsync()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await _listener.GetContextAsync();
            }
            catch (Exception) when (!_listener.IsListening)
            {
                return;
            }
            using var response = context.Response;
            var path = context.Request.Url!.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            // Only these two routes answer; any other path gets a 404 with a not-found message,
            // and assets are served here directly rather than through GitHub's download redirect.
            byte[] body = path switch
            {
                ["api", "v3", "repos", var owner, var repo, "releases", "latest"] => LatestRelease(owner, repo),
                ["download", var owner, var repo, var tag, var file] => Asset(Path.Combine(owner, repo, tag, file)),
                _ => null,
            };
            response.StatusCode = body is null ? 404 : 200;
            response.ContentType = path[0] == "api" ? "application/json" : "application/octet-stream";
            body ??= "{\"message\":\"Not Found\"}"u8.ToArray();
            await response.OutputStream.WriteAsync(body);
        }
    }

    byte[] Asset(string relativePath)
    {
        var file = Path.GetFullPath(Path.Combine(_root, relativePath));
        return file.StartsWith(Path.GetFullPath(_root)) && File.Exists(file) ? File.ReadAllBytes(file) : null;
    }

    byte[] LatestRelease(string owner, string repo)
    {
        var folder = Path.Combine(_root, owner, repo);
        if (!Directory.Exists(folder))
            return null;
        // The latest release is the highest version tag here, where GitHub takes the newest
        // published release marked latest and skips drafts and prereleases.
        var latest = Directory.GetDirectories(folder)
            .Select(d => (Folder: d, Tag: Path.GetFileName(d)))
            .Where(r => Version.TryParse(r.Tag.TrimStart('v'), out _))
            .MaxBy(r => Version.Parse(r.Tag.TrimStart('v')));
        if (latest.Folder is null)
            return null;
        var notes = Path.Combine(latest.Folder, "notes.md");
        var assets = Directory.GetFiles(latest.Folder).Where(f => f != notes).Order().Select((file, index) => new Dictionary<string, object>
        {
            ["id"] = index + 1,
            ["name"] = Path.GetFileName(file),
            ["size"] = new FileInfo(file).Length,
            ["state"] = "uploaded",
            ["content_type"] = "application/octet-stream",
            ["browser_download_url"] = $"{Url}download/{owner}/{repo}/{latest.Tag}/{Uri.EscapeDataString(Path.GetFileName(file))}",
        });
        return JsonSerializer.SerializeToUtf8Bytes(new Dictionary<string, object>
        {
            ["id"] = 1,
            ["tag_name"] = latest.Tag,
            ["name"] = latest.Tag,
            ["body"] = File.Exists(notes) ? File.ReadAllText(notes) : "",
            ["html_url"] = $"https://github.com/{owner}/{repo}/releases/tag/{latest.Tag}",
            ["assets"] = assets.ToList(),
        });
    }

    public void Dispose() => _listener.Close();
}
