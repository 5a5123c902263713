/*
 * Walks the player into the water and checks the freeze, the Esquecido sign and the reload of
 * level 1.
 */
using UnityEngine;
using Xunit;

/// <summary>Stepping into the water.</summary>
public class WaterTests
{
	[Fact]
	public void TheWaterFreezesThePlayerShowsForgottenAndReloadsTheLevel()
	{
		World.Reset();
		var player = World.Play();
		var water = GameObject.Find("WaterCollision");
		World.WalkTo(player, new Vector3(0, 0, -78));
		Engine.Frames(1);
		Assert.False(player.GetComponent<CharacterMotor>().canControl);
		Assert.NotNull(World.Seen("Esquecido"));
		// After 240 frames (4.8 s) the scene is still the same one; by 260 frames (5.2 s) it has
		// been reloaded.
		Engine.Frames(240);
		Assert.True(GameObject.Find("WaterCollision") == water);
		Engine.Frames(20);
		Assert.Equal(1, Application.loadedLevel);
		Assert.True(GameObject.Find("WaterCollision") != water && GameObject.Find("WaterCollision") != null);
	}
}
