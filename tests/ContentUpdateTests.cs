using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The content update at start, from the content server stand-in.</summary>
public class ContentUpdateTests
{
	static string Update(string url)
	{
		Engine.Reset();
		Engine.Out = World.Log;
		var uri = new System.Uri(url);
		Scenes.Register(url);
		Network.connectionTesterIP = uri.Host;
		Network.connectionTesterPort = uri.Port;
		Application.LoadLevel(0);
		string text = null;
		// The loop stops on the frame that leaves level 0, or after 2000 frames at most.
		for (int i = 0; i < 2000 && Application.loadedLevel == 0; i++)
		{
			// The splash is read before each step, so the text returned is the last one shown
			// while level 0 was still loaded.
			text = World.Get<GUIText>("Splash").text;
			Engine.Frames(1);
		}
		Assert.Equal("cena_pulao", Application.loadedLevelName);
		return text;
	}

	/// <summary>
	/// The cache keeps one folder per post id under wordpress/posts.
	/// </summary>
	static string Cached(int id, string file) => Path.Combine(World.Cache, "wordpress", "posts", id.ToString(), file);

	[Fact]
	public void TheUpdateCachesEachPostWithItsMediaAndSkipsPostsWhoseDateIsUnchanged()
	{
		World.Reset();
		World.Post(World.Posts, 1, "praça", "luz");
		var site = Path.Combine(World.Data, "..", "site");
		World.Post(site, 4, "praça", "luz", "encontro", "2014-01-05", "audio.ogg", "picture.png", "text.png", "iconm.png");
		World.Post(site, 5, "ponte", "trânsito", "neutro", "2014-02-01", "picture.png", "text.png", "iconm.png");
		World.Post(site, 6, "ponte", "trânsito", "neutro", "2014-02-01", "text.png", "iconm.png");
		// Post 6 lacks text.png on the site, and the first update is expected not to cache that
		// post at all, not even its date.
		File.Delete(Path.Combine(site, "6", "text.png"));
		var url = World.Site(site, out var server);
		try
		{
			var text = Update(url);
			Assert.Contains("verificando conexao com a Internet... OK!", text);
			Assert.Contains("conferindo 3 posts", text);
			Assert.Contains("conteudo pronto: abrindo o ambiente", text);
			Assert.True(File.Exists(Cached(1, "id.dat")));
			Assert.Equal("2014-01-05", File.ReadAllText(Cached(4, "date.dat")).Trim());
			Assert.Equal("praça", File.ReadAllText(Cached(4, "place.dat")).Trim());
			Assert.Equal(File.ReadAllBytes(Path.Combine(World.Media, "one.ogg")), File.ReadAllBytes(Cached(4, "audio.ogg")));
			Assert.True(File.Exists(Cached(4, "text.png")) && File.Exists(Cached(5, "iconm.png")) && File.Exists(Cached(5, "picture.png")));
			Assert.False(File.Exists(Cached(6, "date.dat")));

			// Media deleted from the cache of post 4 stays missing, because its date is unchanged
			// and the post is skipped; post 5 gets a new date and so is fetched again.
			File.Delete(Cached(4, "audio.ogg"));
			File.Delete(Cached(5, "picture.png"));
			File.WriteAllText(Path.Combine(site, "5", "date.dat"), "2014-03-01\n");
			File.Copy(Path.Combine(World.Media, "blank.png"), Path.Combine(site, "6", "text.png"));
			Update(url);
			Assert.True(File.Exists(Cached(6, "text.png")) && File.Exists(Cached(6, "date.dat")));
			Assert.False(File.Exists(Cached(4, "audio.ogg")));
			Assert.True(File.Exists(Cached(5, "picture.png")));
			Assert.Equal("2014-03-01", File.ReadAllText(Cached(5, "date.dat")).Trim());

			// A content path with nothing behind it must fail at the update step and still open
			// the world.
			Assert.Contains("procurando atualizacoes de conteudo... ERRO!", Update(url + "nada/"));
		}
		finally { server.Stop(); }
	}

	[Fact]
	public void OfflineTheSplashSaysErroAndOpensTheWorldWithTheCache()
	{
		World.Reset();
		World.Post(World.Posts, 1, "praça", "luz");
		var text = Update(World.Url);
		Assert.Contains("verificando conexao com a Internet... ERRO!", text);
		Assert.True(File.Exists(Cached(1, "date.dat")));
	}
}
