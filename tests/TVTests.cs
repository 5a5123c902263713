/*
 * Checks what the TV object's renderer and audio show, reading them back through World.Texture and
 * World.Seen. The first test collects a memory by walking to it. The second builds a bare TV wired
 * to a Conexao object and feeds it posts through addMemory.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The TV shows the memories the player collects, the newest next.</summary>
public class TVTests
{
	[Fact]
	public void TheTVShowsACollectedMemory()
	{
		World.Reset();
		World.Post(World.Posts, 3, "praça", "luz", "encontro", "2014-01-05", "audioa.ogg", "picturem.png");
		var player = World.Play();
		World.WalkTo(player, new Vector3(38, 0, 0));
		Engine.Frames(1);
		Assert.Equal(new[] { 3 }, World.Ids(World.Memories(player)));
		// 15 * 50 frames is 15 s at 0.02 s a frame.
		Engine.Frames(15 * 50);
		Assert.Equal("file://" + World.Posts + "/3/picturem.png", World.Texture("TV"));
	}

	[Fact]
	public void NewMemoriesPlayNextAndAFullTVDropsItsLast()
	{
		World.Reset();
		TVScript tv = null;
		Engine.Build(() =>
		{
			var conexao = new GameObject("Conexao");
			conexao.AddComponent<ConnectionScript>();
			var go = new GameObject("TV");
			go.AddComponent<Renderer>();
			go.AddComponent<AudioSource>();
			tv = go.AddComponent<TVScript>();
			tv.conexao = conexao;
			tv.maximum = 3;
			tv.pictureTime = 1;
		});
		Engine.Frames(1);
		WPPost Memory(string name) { var p = World.NewPost(name[0]); p.memoryPicture = "file:///tv/" + name; return p; }
		var shown = new List<string>();
		void Next()
		{
			var before = World.Texture("TV");
			// Waits up to 200 frames for the texture to change, then records the new picture's
			// name.
			for (int i = 0; i < 200 && World.Texture("TV") == before; i++) Engine.Frames(1);
			shown.Add(World.Texture("TV").Substring("file:///tv/".Length));
		}
		tv.addMemory(Memory("A"));
		tv.addMemory(Memory("B"));
		Next();
		tv.addMemory(Memory("C"));
		Next(); Next();
		tv.addMemory(Memory("D"));
		tv.addMemory(Memory("E"));
		Next(); Next(); Next(); Next();
		// New memories play next, so B comes before A and C comes next. Adding D and E to the full
		// list of three drops two, which leaves E, D and B, and the cycle then returns to E.
		Assert.Equal(new[] { "B", "C", "A", "E", "D", "B", "E" }, shown);

		WPPost Sound(string name) { var p = World.NewPost(name[0]); p.memoryAudio = "file://" + World.Media + "/" + name; return p; }
		tv.addMemory(Sound("one.ogg"));
		tv.addMemory(Sound("two.ogg"));
		for (int i = 0; i < 200 && !World.Seen("TV").Contains("playing"); i++) Engine.Frames(1);
		// The later sound plays first. two.ogg is two seconds long, so 110 frames (2.2 s) move
		// playback on to one.ogg.
		Assert.EndsWith("playing file://" + World.Media + "/two.ogg", World.Seen("TV"));
		Engine.Frames(110);
		Assert.EndsWith("playing file://" + World.Media + "/one.ogg", World.Seen("TV"));
	}
}
