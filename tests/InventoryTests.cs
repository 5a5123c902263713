using UnityEngine;
using Xunit;

/// <summary>The inventory of memories.</summary>
public class InventoryTests
{
	static string File(int id, string name) => "file://" + World.Posts + "/" + id + "/" + name;

	/// <summary>
	/// Coordinates are screen pixels with the origin at bottom left, the space GUITexture.HitTest
	/// uses; GUI.Button flips y against the 600 px height. One frame lets the scripts see the
	/// click.
	/// </summary>
	static void Click(int x, int y)
	{
		Engine.Execute("mouse " + x + " " + y);
		Engine.Execute("click 0");
		Engine.Frames(1);
	}

	[Fact]
	public void AClickOpensTheMemoriesAndEachOneShowsItsMedia()
	{
		World.Reset();
		World.Post(World.Posts, 3, "praça", "luz", "encontro", "2014-01-05", "audioa.ogg", "audiom.ogg", "iconm.png");
		World.Post(World.Posts, 4, "praça", "miudeza", "neutro", "2014-01-05", "picture.png", "picturem.png", "iconm.png");
		var player = World.Play();
		World.WalkTo(player, new Vector3(37, 0, 0));
		Engine.Frames(1);
		World.WalkTo(player, new Vector3(0, 0, 37));
		Engine.Frames(1);
		World.WalkTo(player, Vector3.zero);
		Engine.Frames(1);

		Click(10, 10);
		Engine.Frames(2);
		Assert.Contains("gui label \"Carregando memórias... 1 de 2\"", Engine.Show());
		Engine.Frames(1);
		// Icons step 130 px from x 100, so the first spans 100 to 200 and the second 230 to 330.
		Assert.Contains("guitexture (100, 350, 100, 100) " + File(3, "iconm.png"), World.Seen("memo1"));
		Assert.Contains("guitexture (230, 350, 100, 100) " + File(4, "iconm.png"), World.Seen("memo2"));
		Assert.Null(World.Seen("memo3"));
		Assert.DoesNotContain("Carregando", Engine.Show());

		Click(150, 400);
		Click(400, 300);
		Engine.Frames(3);
		Assert.Contains("guitexture (200, 100, 400, 400) " + File(3, "iconm.png") + "; playing " + File(3, "audiom.ogg"), World.Seen("conteudo"));
		Assert.Null(World.Seen("memo1"));

		// The click at (760, 560) lands near the top right and closes the open content.
		Click(760, 560);
		Assert.Null(World.Seen("conteudo"));
		Click(280, 400);
		Engine.Frames(2);
		Assert.Contains("guitexture (200, 100, 400, 400) " + File(4, "picturem.png"), World.Seen("conteudo"));

		// The first click closes the content, the second the inventory.
		Click(760, 560);
		Click(760, 560);
		Assert.Null(World.Seen("memo1"));
		Assert.False(World.Memories(player).vendoMemorias);

		var video = World.NewPost(5);
		video.memoryVideo = "file://" + World.Media + "/two.ogg";
		video.memoryIcon = "file://" + World.Media + "/blank.png";
		World.Memories(player).adicionaMemoria(video);
		Click(10, 10);
		Click(10, 10);
		Engine.Frames(3);
		// The third icon spans x 360 to 460, so 410 picks the video memory.
		Click(410, 400);
		Click(400, 300);
		Engine.Frames(2);
		Assert.Contains("playing file://" + World.Media + "/two.ogg", World.Seen("conteudo"));
		Assert.DoesNotContain("inventarioScript", World.Log.ToString());
	}
}
