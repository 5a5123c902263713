/*
 * Builds a WordPress object over posts written to the data folder. The tests check that it loads
 * one post a frame, that getPosts filters by place and hotspot, and that ids map to posts. The
 * first test instead enters the full level and also checks the start screen.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The world's content from the bundled posts, then the start screen.</summary>
public class WordPressTests
{
	/// <summary>
	/// Post 30 gets the hotspot miudeza, and every other post gets luz.
	/// </summary>
	static WordPress Load(params int[] ids)
	{
		World.Reset();
		foreach (var id in ids) World.Post(World.Posts, id, "praça", id == 30 ? "miudeza" : "luz", "encontro", "2014-01-05", "picture.png", "audioa.ogg");
		WordPress wp = null;
		Engine.Build(() =>
		{
			wp = new GameObject("WordPress").AddComponent<WordPress>();
			wp.placeList = Scenes.PlaceList;
			wp.url = World.Url;
		});
		return wp;
	}

	[Fact]
	public void BundledPostsLoadOneAFrameThenTheStartScreenGivesControl()
	{
		World.Reset();
		World.Post(World.Posts, 7, "praça", "luz", "encontro", "2014-01-05", "picture.png", "text.png");
		World.Post(World.Posts, 8, "ponte", "trânsito");
		var player = World.Enter();
		var wp = World.Get<WordPress>("WordPress");
		Assert.True(wp.ready);
		var posts = wp.getPosts("praça", "luz");
		Assert.Equal(1, posts.length);
		var post = (WPPost)posts[0];
		Assert.Equal("file://" + World.Posts + "/7/picture.png", post.picture);
		Assert.Equal("file://" + World.Posts + "/7/text.png", post.text);
		// getPostFromID returns the same object that getPosts gave.
		Assert.Same(post, wp.getPostFromID("7"));

		Assert.True(GameObject.Find("TelaInicial") != null);
		Assert.False(player.GetComponent<CharacterMotor>().canControl);
		// 300 frames cover the start screen's 6 s.
		Engine.Frames(300);
		Assert.True(GameObject.Find("TelaInicial") == null);
		Assert.True(player.GetComponent<CharacterMotor>().canControl);
		Assert.True(player.GetComponent<CharacterController>().enabled);
	}

	[Fact]
	public void LoadsOnePostAFrameAndIsReadyAfterTheLast()
	{
		var wp = Load(1, 2, 3);
		// Posts load one a frame: two of three are in after two frames, and the object is ready
		// only after the third.
		Engine.Frames(2);
		Assert.False(wp.ready);
		Assert.Equal(2, wp.getPosts("praça", "luz").length);
		Engine.Frames(1);
		Assert.True(wp.ready);
		Assert.Equal(3, wp.getPosts("praça", "luz").length);
	}

	[Fact]
	public void GetPostsLeavesMissingFilesSkipsABrokenFolderAndKnowsNoOtherPlace()
	{
		var wp = Load(5, 6);
		wp.placeList = "praça";
		File.Delete(Path.Combine(World.Posts, "5", "audioa.ogg"));
		// A non-numeric atime.dat breaks folder 6, so that post is skipped.
		File.WriteAllText(Path.Combine(World.Posts, "6", "atime.dat"), "soon\n");
		Engine.Frames(2);
		Assert.True(wp.ready);
		Assert.Equal(1, wp.getPosts("praça", "luz").length);
		var post = (WPPost)wp.getPosts("praça", "luz")[0];
		// The deleted audio file's name is kept as written. The missing text file falls back to
		// the server's textpicture url.
		Assert.Equal("audioa.ogg", post.audioActive);
		Assert.StartsWith("file://", post.picture);
		Assert.Equal(World.Url + "textpicture/?post=5", post.text);
		// lua is not in placeList, and no post has the hotspot miudeza.
		Assert.Equal(0, wp.getPosts("lua", "luz").length);
		Assert.Equal(0, wp.getPosts("praça", "miudeza").length);
	}

	[Fact]
	public void PostsFromListKeepTheListOrderAndSkipUnknownIds()
	{
		var wp = Load(10, 20, 30);
		Engine.Frames(3);
		wp.getPosts("praça", "luz");
		// 99 matches no post and is left out, while the other ids keep the list's order.
		var posts = wp.postsFromList("20,99,10,30");
		Assert.Equal(new[] { 20, 10, 30 }, new[] { ((WPPost)posts[0]).id, ((WPPost)posts[1]).id, ((WPPost)posts[2]).id });
		Assert.Null(wp.getPostFromID("99"));
	}
}
