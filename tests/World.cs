using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine with its own data and cache folders, and the host's scenes. Enter() starts the
/// world as the serving game does once networkInit has served: level 1, NetworkManager, player "0".
/// </summary>
public static class World
{
	public static string Data, Cache, Posts, Media = Path.Combine(AppContext.BaseDirectory, "media");
	public const string Url = "http://127.0.0.1:1/";
	public static StringWriter Log;

	public static void Reset()
	{
		Engine.Reset();
		Engine.Out = Log = new StringWriter();
		var root = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Data = Path.Combine(root, "Data");
		Cache = Path.Combine(root, "Cache");
		Posts = Path.Combine(Data, "wordpress", "posts");
		Directory.CreateDirectory(Posts);
		Directory.CreateDirectory(Cache);
		File.WriteAllText(Path.Combine(Data, "server.txt"), "127.0.0.1");
		Application.dataPath = Data;
		Application.persistentDataPath = Cache;
	}

	/// <summary>Writes a post the way the game caches it; files named in media ("audio.ogg", or
	/// "audio.ogg:two.ogg" for two seconds of sound) are copied in and named in their .dat file.</summary>
	public static void Post(string folder, int id, string place, string hotspot, string state = "encontro", string date = "2014-01-05", params string[] media)
	{
		var dir = Directory.CreateDirectory(Path.Combine(folder, id.ToString())).FullName;
		foreach (var f in new[] { "picture", "picturea", "audio", "audioa", "video", "videoa", "picturem", "audiom", "videom", "textm", "iconm" })
			File.WriteAllText(Path.Combine(dir, f + ".dat"), "\n");
		File.WriteAllText(Path.Combine(dir, "id.dat"), id + "\n");
		File.WriteAllText(Path.Combine(dir, "date.dat"), date + "\n");
		File.WriteAllText(Path.Combine(dir, "place.dat"), place + "\n");
		File.WriteAllText(Path.Combine(dir, "hotspot.dat"), hotspot + "\n");
		File.WriteAllText(Path.Combine(dir, "state.dat"), state + "\n");
		File.WriteAllText(Path.Combine(dir, "atime.dat"), "0\n");
		foreach (var m in media)
		{
			var name = m.Split(':')[0];
			var source = m.Contains(':') ? m.Split(':')[1] : name.EndsWith(".ogg") ? "one.ogg" : "blank.png";
			File.Copy(Path.Combine(Media, source), Path.Combine(dir, name));
			File.WriteAllText(Path.Combine(dir, Path.GetFileNameWithoutExtension(name) + ".dat"), name + "\n");
		}
	}

	/// <summary>Starts the content server stand-in on a free loopback port for the folder; gives its url.</summary>
	public static string Site(string folder, out ContentServer server)
	{
		var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		listener.Start();
		int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		server = new ContentServer(folder, port);
		server.Start();
		return "http://127.0.0.1:" + port + "/";
	}

	/// <summary>Level 1 with this game serving and its player spawned, after WordPress is ready.</summary>
	public static GameObject Enter()
	{
		if (Directory.GetDirectories(Posts).Length == 0) Post(Posts, 1, "ponte", "nenhum");
		Scenes.Register(Url);
		Application.LoadLevel(0);
		Engine.Frames(1);
		GameObject.Find("Rede").GetComponent<networkInit>().startServer();
		Application.LoadLevel(1);
		Engine.Frames(Directory.GetDirectories(Posts).Length + 3);
		return GameObject.Find("0");
	}

	/// <summary>Enter(), then the start screen's 6 s, so the player has control.</summary>
	public static GameObject Play()
	{
		var player = Enter();
		Engine.Frames(300);
		return player;
	}

	public static T Get<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

	/// <summary>Moves the player by its own motor, as walking does.</summary>
	public static void WalkTo(GameObject player, Vector3 target)
	{
		player.GetComponent<CharacterController>().Move(target - player.transform.position);
	}

	/// <summary>What `show` prints of the first active object of that name, or null.</summary>
	public static string Seen(string name) =>
		Engine.Show().Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith(name + " ("));

	/// <summary>The texture source `show` prints for the object's renderer.</summary>
	public static string Texture(string name) => System.Text.RegularExpressions.Regex.Match(Seen(name) ?? "", "renderer \\w+ ([^;\\s]+)").Groups[1].Value;

	public static GerenciadorMemoria Memories(GameObject player) => player.GetComponent<GerenciadorMemoria>();

	public static int[] Ids(GerenciadorMemoria memories) =>
		Enumerable.Range(0, memories.getMemoLength()).Select(i => ((WPPost)memories.getMemo(i)).id).ToArray();

	public static WPPost NewPost(int id, string state = "encontro") =>
		new WPPost(id, "2014-01-05", "", "praça", "luz", state, "", "", "", "", "", "", "", "", "", "", "", 0);
}
