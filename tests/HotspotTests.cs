using UnityEngine;
using Xunit;

/// <summary>The light hotspot, the miudeza hotspot, the restaurant table.</summary>
public class HotspotTests
{
	static string File(int id, string name) => "file://" + World.Posts + "/" + id + "/" + name;

	[Fact]
	public void TheLightHotspotLoopsItsSoundAndPlaysTheActiveOneWhenMet()
	{
		World.Reset();
		World.Post(World.Posts, 3, "praça", "luz", "encontro", "2014-01-05", "audio.ogg", "audioa.ogg:two.ogg");
		var player = World.Play();
		Assert.Equal("LuzPraca (40.0, 0.0, 0.0): renderer on vermelho; playing " + File(3, "audio.ogg"), World.Seen("LuzPraca"));
		Engine.Frames(1);
		Assert.False(player.GetComponent<AudioSource>().mute);
		// Standing 3 units from the light at x 40 counts as meeting it: the active sound plays,
		// post 3 is collected and the player's own audio is muted.
		World.WalkTo(player, new Vector3(37, 0, 0));
		Engine.Frames(2);
		Assert.Contains("playing " + File(3, "audioa.ogg"), World.Seen("LuzPraca"));
		Assert.Equal(new[] { 3 }, World.Ids(World.Memories(player)));
		Assert.True(player.GetComponent<AudioSource>().mute);
		// After 110 frames, 2.2 s of game time, the idle loop must be back.
		Engine.Frames(110);
		Assert.Contains("playing " + File(3, "audio.ogg"), World.Seen("LuzPraca"));

		// With no post for the light, the scene must log no error from LightHotspotScript.
		World.Reset();
		World.Play();
		Assert.DoesNotContain("LightHotspotScript", World.Log.ToString());
	}

	[Fact]
	public void TheMiudezaShowsItsActivePictureWhenMetThenItsIdleOne()
	{
		World.Reset();
		World.Post(World.Posts, 6, "praça", "miudeza", "desencontro", "2014-01-05", "picture.png", "picturea.png");
		var player = World.Play();
		Assert.Equal(File(6, "picture.png"), World.Texture("Imagem"));
		// A desencontro post gives the miudeza a blue light.
		Assert.Contains("light RGBA(0.000, 0.000, 1.000, 1.000)", World.Seen("LuzMiudeza"));
		World.WalkTo(player, new Vector3(0, 0, 37));
		Engine.Frames(2);
		Assert.Equal(File(6, "picturea.png"), World.Texture("Imagem"));
		Assert.Equal(new[] { 6 }, World.Ids(World.Memories(player)));
		World.WalkTo(player, Vector3.zero);
		// 500 frames after the player walks away, the idle picture returns.
		Engine.Frames(500);
		Assert.Equal(File(6, "picture.png"), World.Texture("Imagem"));

		World.Reset();
		World.Post(World.Posts, 7, "praça", "miudeza", "neutro", "2014-01-05", "video.ogg:two.ogg", "picturea.png");
		player = World.Play();
		World.WalkTo(player, new Vector3(0, 0, 37));
		Engine.Frames(2);
		Assert.Equal(File(7, "picturea.png"), World.Texture("Imagem"));
		World.WalkTo(player, Vector3.zero);
		// With a video post, the idle state shows the video on Imagem and plays it from Miudeza
		// once the active picture is over.
		Engine.Frames(510);
		Assert.Contains("renderer on " + File(7, "video.ogg"), World.Seen("Imagem"));
		Assert.Contains("playing " + File(7, "video.ogg"), World.Seen("Miudeza"));
	}

	[Fact]
	public void TheTablePlaysItsAmbienceAndACharacterSpeaksWhenMet()
	{
		World.Reset();
		World.Post(World.Posts, 20, "restaurante", "mesa1-p1", "neutro", "2014-01-05", "picture.png", "picturea.png");
		World.Post(World.Posts, 21, "restaurante", "mesa1-p2", "neutro", "2014-01-05", "picture.png", "picturea.png");
		World.Post(World.Posts, 22, "restaurante", "mesa1-ambiente", "neutro", "2014-01-05", "audio.ogg");
		World.Post(World.Posts, 23, "restaurante", "mesa1-clique", "encontro", "2014-01-05", "audio.ogg:two.ogg");
		var player = World.Play();
		Assert.Equal(File(20, "picture.png"), World.Texture("Personagem1"));
		Assert.Contains("playing " + File(22, "audio.ogg"), World.Seen("MesaRestaurante"));
		Assert.Contains("light RGBA(1.000, 0.000, 0.000, 1.000)", World.Seen("Luz2"));
		// Standing at (-2, 0, -37) meets the table: the clique sound plays, character 2 shows its
		// active picture and only the clique post is collected.
		World.WalkTo(player, new Vector3(-2, 0, -37));
		Engine.Frames(3);
		Assert.Contains("playing " + File(23, "audio.ogg"), World.Seen("MesaRestaurante"));
		Assert.Equal(File(21, "picturea.png"), World.Texture("Personagem2"));
		Assert.Equal(new[] { 23 }, World.Ids(World.Memories(player)));

		// Without a clique post, meeting the table keeps the ambience playing and collects
		// nothing.
		World.Reset();
		World.Post(World.Posts, 20, "restaurante", "mesa1-p1", "neutro", "2014-01-05", "picture.png");
		World.Post(World.Posts, 21, "restaurante", "mesa1-p2", "neutro", "2014-01-05", "picture.png");
		World.Post(World.Posts, 22, "restaurante", "mesa1-ambiente", "neutro", "2014-01-05", "audio.ogg");
		player = World.Play();
		World.WalkTo(player, new Vector3(-2, 0, -37));
		Engine.Frames(150);
		Assert.Contains("playing " + File(22, "audio.ogg"), World.Seen("MesaRestaurante"));
		Assert.Empty(World.Ids(World.Memories(player)));
	}
}
