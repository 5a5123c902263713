using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The prison, the haiku rain, the cars, the poems in traffic.</summary>
public class PlaceTests
{
	static string File(int id, string name) => "file://" + World.Posts + "/" + id + "/" + name;

	[Fact]
	public void ThePrisonHoldsThePlayerUntilTheKeyShowsAndItsCardsGiveMemories()
	{
		World.Reset();
		World.Post(World.Posts, 30, "prisao", "audio1", "neutro", "2014-01-05", "audio.ogg");
		World.Post(World.Posts, 31, "prisao", "picha1", "neutro", "2014-01-05", "picture.png");
		World.Post(World.Posts, 32, "prisao", "picha2", "neutro", "2014-01-05", "video.ogg");
		// ficha1 is the only desencontro post, and the test expects its light to be blue.
		World.Post(World.Posts, 33, "prisao", "ficha1", "desencontro", "2014-01-05", "picture.png");
		var player = World.Play();
		Assert.Equal(File(31, "picture.png"), World.Texture("grafite1"));
		Assert.Equal(File(32, "video.ogg"), World.Texture("grafite2"));
		// Asserting null of a message makes a failure name grafite3 if its renderer is on.
		Assert.Null(World.Seen("grafite3").Contains("renderer on") ? "grafite3 shown" : null);
		// Stepping to this point sends the player into the prison, at (80, 0, 80) two frames
		// later.
		World.WalkTo(player, new Vector3(40, 0, 39));
		Engine.Frames(2);
		Assert.Equal(new Vector3(80, 0, 80), player.transform.position);
		Assert.Contains("renderer on", World.Seen("Balde"));
		Assert.Contains("renderer off", World.Seen("Chave"));
		Assert.Contains("light RGBA(0.000, 0.000, 1.000, 1.000)", World.Seen("ficha1"));
		Assert.Contains("playing " + File(30, "audio.ogg"), World.Seen("audio1"));

		// The card at (74, 0, 74) gives post 33 as a memory on the next frame.
		World.WalkTo(player, new Vector3(74, 0, 74));
		Engine.Frames(1);
		Assert.Equal(new[] { 33 }, World.Ids(World.Memories(player)));
		// 500 frames is 10 s at 50 frames a second; by then the bucket has gone and the key shows.
		Engine.Frames(500);
		Assert.Contains("renderer off", World.Seen("Balde"));
		Assert.Contains("renderer on", World.Seen("Chave"));
		// With the key shown, this step takes the player out to (40, 0, 50).
		World.WalkTo(player, new Vector3(80, 0, 88));
		Engine.Frames(1);
		Assert.Equal(new Vector3(40, 0, 50), player.transform.position);
	}

	[Fact]
	public void HaikuDropsFallWithTheirPostAndGiveItsMemoryWhenMet()
	{
		World.Reset();
		World.Post(World.Posts, 40, "praça", "haikai", "encontro", "2014-01-05", "text.png", "audio.ogg");
		var player = World.Play();
		var drop = GameObject.Find("GotaChuva(Clone)");
		Assert.Equal("ChuvaHaikais", drop.transform.parent.name);
		Assert.Equal(File(40, "text.png"), World.Texture("GotaChuva(Clone)"));
		// An encontro post lights its drop red.
		Assert.Contains("light RGBA(1.000, 0.000, 0.000, 1.000)", World.Seen("GotaChuva(Clone)"));
		float y = drop.transform.position.y;
		// 50 frames is one second, so drops fall 5 units a second.
		Engine.Frames(50);
		Assert.Equal(y - 5, drop.transform.position.y, 2);
		World.WalkTo(player, new Vector3(drop.transform.position.x, 0, drop.transform.position.z));
		var memories = World.Memories(player);
		// Frames run until the falling drop meets the player, capped at 1500 (30 s).
		for (int i = 0; i < 1500 && memories.getMemoLength() == 0; i++) Engine.Frames(1);
		Assert.Equal(new[] { 40 }, World.Ids(memories));
		Assert.Contains("playing " + File(40, "audio.ogg"), World.Seen("GotaChuva(Clone)"));
		Engine.Frames(60);
		// A destroyed Unity object compares equal to null, so this checks the drop was destroyed.
		Assert.True(drop == null);
	}

	[Fact]
	public void CarsShowTheirPostsAndTurn()
	{
		World.Reset();
		World.Post(World.Posts, 50, "ponte", "trânsito", "neutro", "2014-01-05", "text.png");
		World.Post(World.Posts, 51, "ponte", "trânsito", "neutro", "2014-01-05", "text.png");
		World.Enter();
		// Which car takes which post is not fixed, so the urls are sorted before comparing.
		var shown = new[] { World.Texture("car1"), World.Texture("car2") }.OrderBy(t => t);
		Assert.Equal(new[] { File(50, "text.png"), File(51, "text.png") }, shown);
		Assert.Contains("renderer on", World.Seen("car2"));
		// With two posts only two cars show, so car3 stays hidden.
		Assert.Contains("renderer off", World.Seen("car3"));
		float angle = GameObject.Find("Carros").transform.eulerAngles.y;
		Engine.Frames(50);
		// The cars turn 5 degrees a second, downward in yaw.
		Assert.Equal(angle - 5, GameObject.Find("Carros").transform.eulerAngles.y, 1);
	}

	[Fact]
	public void PoemsInTrafficShowTheirPosts()
	{
		World.Reset();
		// Poems read the hotspot spelled "transito"; the cars read "trânsito".
		World.Post(World.Posts, 60, "ponte", "transito", "neutro", "2014-01-05", "text.png");
		World.Post(World.Posts, 61, "ponte", "transito", "neutro", "2014-01-05", "text.png");
		// Deleting the file makes this post's text download fail.
		System.IO.File.Delete(World.Posts + "/61/text.png");
		World.Enter();
		Engine.Frames(2);
		// Post 61's text fails to download, so its poem goes and post 60's keeps its text.
		var poem = World.Seen("poema1") == null ? "poema2" : "poema1";
		Assert.Null(World.Seen(poem == "poema1" ? "poema2" : "poema1"));
		Assert.Equal(File(60, "text.png"), World.Texture(poem));
		Assert.Equal("Transparent/Cutout/Diffuse", World.Get<Renderer>(poem).material.shader.name);
		// poema3 has no post, and its texture prints as its own name.
		Assert.Equal("poema3", World.Texture("poema3"));
		// Setting ativo turns the renderer on or off by the next frame.
		World.Get<Poema>("poema3").ativo = false;
		Engine.Frames(1);
		Assert.Contains("renderer off", World.Seen("poema3"));
		World.Get<Poema>("poema3").ativo = true;
		Engine.Frames(1);
		Assert.Contains("renderer on", World.Seen("poema3"));
	}
}
