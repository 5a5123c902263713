// Stand-in for the game's WordPress content site and its endpoints of the game's own: a small
// HTTP server on 127.0.0.1 that serves a posts folder (one subfolder a post, named by its id,
// holding the .dat files the game caches, text.png, iconm.png and media files).
//   allposts/?from=N         one page of posts from offset N in id order, as a "values" reply
//   textpicture/?post=ID     the post's text.png;  iconimage/?post=ID  the post's iconm.png
//   media/ID/FILE            a media file of the post
// Being reachable is also what the game's connection test looks for.
// Start: dotnet run --project stubs/ContentServer -- POSTS_FOLDER [PORT]   (port 8080 by default)
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

public class ContentServer
{
	public const int PageSize = 10;
	static readonly string[] Fields = { "id", "date", "place", "state", "hotspot", "audio", "video", "picture", "audioa", "videoa", "picturea", "maudio", "mvideo", "mpicture", "mtext", "micon", "atime" };
	static readonly string[] Files = { "id", "date", "place", "state", "hotspot", "audio", "video", "picture", "audioa", "videoa", "picturea", "audiom", "videom", "picturem", "textm", null, "atime" };
	const int FirstMedia = 5, LastMedia = 13;

	readonly string folder;
	readonly string baseUrl;
	readonly HttpListener listener = new HttpListener();

	public ContentServer(string folder, int port)
	{
		this.folder = folder;
		baseUrl = "http://127.0.0.1:" + port + "/";
		listener.Prefixes.Add(baseUrl);
	}

	public static void Main(string[] args)
	{
		var server = new ContentServer(args[0], args.Length > 1 ? int.Parse(args[1]) : 8080);
		server.Start();
		Console.WriteLine("content server for " + args[0] + " at " + server.baseUrl);
		System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
	}

	public void Start()
	{
		listener.Start();
		listener.BeginGetContext(Serve, null);
	}

	public void Stop() => listener.Close();

	void Serve(IAsyncResult result)
	{
		HttpListenerContext context;
		try
		{
			context = listener.EndGetContext(result);
			listener.BeginGetContext(Serve, null);
		}
		catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException) { return; }
		var path = context.Request.Url.AbsolutePath.Trim('/');
		var query = context.Request.QueryString;
		byte[] body = null;
		if (path == "allposts")
			body = Encoding.UTF8.GetBytes(Page(int.TryParse(query["from"], out var from) ? from : 0));
		else if (path == "textpicture" || path == "iconimage")
			body = Read(Path.Combine(folder, query["post"] ?? "", path == "textpicture" ? "text.png" : "iconm.png"));
		else if (path.StartsWith("media/"))
			body = Read(Path.Combine(folder, path.Substring("media/".Length)));
		context.Response.StatusCode = body == null ? 404 : 200;
		if (body != null) context.Response.OutputStream.Write(body, 0, body.Length);
		context.Response.Close();
	}

	byte[] Read(string file) => !Path.GetFullPath(file).StartsWith(Path.GetFullPath(folder)) || !File.Exists(file) ? null : File.ReadAllBytes(file);

	/// <summary>Each field holds the page's values, joined by commas and escaped.</summary>
	string Page(int from)
	{
		var ids = Directory.GetDirectories(folder).Select(Path.GetFileName).Where(d => int.TryParse(d, out _))
			.OrderBy(int.Parse).Skip(from).Take(PageSize).ToList();
		var reply = new StringBuilder("values&error=0&total=" + ids.Count);
		for (int f = 0; f < Fields.Length; f++)
		{
			var values = ids.Select(id =>
			{
				if (Files[f] == null) return baseUrl + "iconimage/?post=" + id;
				var file = Path.Combine(folder, id, Files[f] + ".dat");
				var value = File.Exists(file) ? File.ReadAllText(file).Trim() : string.Empty;
				bool media = f >= FirstMedia && f <= LastMedia && value != string.Empty && File.Exists(Path.Combine(folder, id, value));
				return media ? baseUrl + "media/" + id + "/" + value : value;
			});
			reply.Append('&').Append(Fields[f]).Append('=').Append(Uri.EscapeDataString(string.Join(",", values)));
		}
		return reply.ToString();
	}
}
