using UnityEngine;
using Xunit;

/// <summary>Collecting memories and the player's light; the rules of adicionaMemoria.</summary>
public class MemoryTests
{
	static playerAparencia Look(GameObject player) => player.GetComponent<playerAparencia>();

	[Fact]
	public void CollectingAPostOnceLightsThePlayer()
	{
		World.Reset();
		var player = World.Play();
		var memories = World.Memories(player);
		memories.adicionaMemoria(World.NewPost(12));
		// A second post with the same id is ignored, so the list reads "12,7".
		memories.adicionaMemoria(World.NewPost(12));
		memories.adicionaMemoria(World.NewPost(7, "desencontro"));
		Engine.Frames(1);
		Assert.Equal("12,7", memories.listaPosts);
		Assert.Equal(new Color(0.5f, 0.5f, 1f), Look(player).theLight.color);
		Assert.Equal(0.4f, Look(player).theLight.intensity, 3);
		Assert.Equal(6f, Look(player).moodLight.intensity, 3);
		memories.limpaMemos();
		Assert.Equal(string.Empty, memories.listaPosts);
	}

	[Fact]
	public void ColourAndIntensityStepByState()
	{
		World.Reset();
		var player = World.Enter();
		var memories = World.Memories(player);
		var look = Look(player);
		// Five encontro posts from the start reach colour index 7 and intensity index 3, light 8.
		for (int id = 1; id <= 5; id++) memories.adicionaMemoria(World.NewPost(id));
		Assert.Equal((7, 3, 8f), (look.indiceCor, look.indiceIntensidade, look.intensityLuz));
		Assert.Equal(0.8f, look.rangeLuz, 3);
		// A desencontro steps the colour index down by one and leaves the intensity.
		memories.adicionaMemoria(World.NewPost(6, "desencontro"));
		Assert.Equal((6, 3, 8f), (look.indiceCor, look.indiceIntensidade, look.intensityLuz));
		// Each neutro steps the intensity index down by one: 3 to 1 gives light 4.
		memories.adicionaMemoria(World.NewPost(7, "neutro"));
		memories.adicionaMemoria(World.NewPost(8, "neutro"));
		Assert.Equal((6, 1, 4f), (look.indiceCor, look.indiceIntensidade, look.intensityLuz));

		World.Reset();
		player = World.Enter();
		World.Memories(player).adicionaMemoria(World.NewPost(1, "desencontro"));
		// A lone desencontro from the start gives colour 3 and intensity index 0, light 2.
		Assert.Equal((3, 0, 2f), (Look(player).indiceCor, Look(player).indiceIntensidade, Look(player).intensityLuz));
		World.Memories(player).adicionaMemoria(World.NewPost(2, "neutro"));
		// Neutro posts cannot take the intensity index below 0, but the light falls to 0.
		World.Memories(player).adicionaMemoria(World.NewPost(3, "neutro"));
		Assert.Equal((0, 0f), (Look(player).indiceIntensidade, Look(player).intensityLuz));
	}

	[Fact]
	public void TheCollectionKeepsTheNewestTenAndAHeldPostChangesNothing()
	{
		World.Reset();
		var memories = World.Memories(World.Enter());
		// The eleventh post pushes out the oldest, id 1.
		for (int id = 1; id <= 11; id++) memories.adicionaMemoria(World.NewPost(id));
		Assert.Equal(new[] { 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 }, World.Ids(memories));
		Engine.Frames(1);
		// Adding a held post again must not move it to the end.
		memories.adicionaMemoria(World.NewPost(5));
		Assert.Equal(new[] { 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 }, World.Ids(memories));
	}
}
