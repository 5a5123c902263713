using UnityEngine;
using Xunit;

/// <summary>Cameras, simple movers, scrolling textures, each in a small scene.</summary>
public class MoverTests
{
	static T Scene<T>(string name, System.Action<T> set = null) where T : Component
	{
		World.Reset();
		T script = null;
		// Inside Build, AddComponent does not awaken the object, so set fills fields before the
		// script's first callbacks.
		Engine.Build(() =>
		{
			var go = new GameObject(name);
			go.AddComponent<Renderer>();
			script = go.AddComponent<T>();
			set?.Invoke(script);
		});
		return script;
	}

	[Fact]
	public void TexturesScrollByTheirSpeedAndWrapPastOne()
	{
		var rio = Scene<Animacao>("Rio", a => a.bgSpeed = 0.5f);
		// 100 frames are 2 s: 2 × 0.5 gives an offset of 1, and one frame later it has wrapped to
		// 0.
		Engine.Frames(100);
		Assert.Equal(1f, rio.renderer.material.GetTextureOffset("_MainTex").x, 3);
		Engine.Frames(1);
		Assert.Equal(0f, rio.renderer.material.GetTextureOffset("_MainTex").x, 3);

		var ceu = Scene<anima>("Ceu", a => a.bgSpeed = -0.25f);
		// 2 s × -0.25 gives -0.5, since a negative speed is not wrapped back into 0 to 1.
		Engine.Frames(100);
		Assert.Equal(-0.5f, ceu.renderer.material.GetTextureOffset("_MainTex").x, 3);
	}

	[Fact]
	public void MouseOrbitTurnsAroundItsTargetWithPitchClamped()
	{
		var orbit = Scene<MouseOrbit>("CameraOrbita");
		Engine.Build(() => orbit.target = new GameObject("TV").transform);
		orbit.target.position = new Vector3(5, 0, 0);
		Engine.Execute("axis Mouse X 1");
		Engine.Frames(18);
		// 18 frames × 250 × 0.02 = 90° of yaw: the camera stands 10 units to the target's -x.
		Assert.Equal(new Vector3(-5, 0, 0), orbit.transform.position);
		Assert.True(orbit.moveuCamera);
		Engine.Execute("axis Mouse X 0");
		Engine.Execute("axis Mouse Y -1");
		// 60 frames of downward mouse would pitch far past the limit; the pitch stops at 80°.
		Engine.Frames(60);
		Assert.Equal(80f, orbit.transform.eulerAngles.x, 2);
	}

	[Fact]
	public void ClampAngleFoldsOneTurnThenClamps()
	{
		// -370 folds to -10 by one turn; 400 folds to 40; -90 stays outside and is clamped to -20.
		Assert.Equal(-10f, MouseOrbit.ClampAngle(-370, -20, 80));
		Assert.Equal(40f, MouseOrbit.ClampAngle(400, -20, 80));
		Assert.Equal(-20f, MouseOrbit.ClampAngle(-90, -20, 80));
	}

	[Fact]
	public void CameraSimpleFollowsItsTargetAndTurnsIt()
	{
		var cam = Scene<CameraSimpleScript>("CameraSimples");
		Engine.Build(() => cam.target = new GameObject("Player"));
		Engine.Execute("axis Mouse X 1");
		// The same 90° yaw turns the target, and the camera stands 10 units behind it and 2 above.
		Engine.Frames(18);
		Assert.Equal(90f, cam.target.transform.eulerAngles.y, 2);
		Assert.Equal(new Vector3(-10, 2, 0), cam.transform.position);
	}

	[Fact]
	public void SimpleMoversWalkOneUnitAFrameByTheAxes()
	{
		var player = Scene<Player>("Player");
		// Facing +x, Vertical 1 moves along +x and Horizontal -1 along +z, one unit a frame each:
		// 10 frames give (10, 0, 10).
		player.transform.rotation = Quaternion.Euler(0, 90, 0);
		Engine.Execute("axis Vertical 1");
		Engine.Execute("axis Horizontal -1");
		Engine.Frames(10);
		Assert.Equal(new Vector3(10, 0, 10), player.transform.position);

		var simples = Scene<PlayerSimpleScript>("PlayerSimples");
		Engine.Execute("axis Vertical 1");
		Engine.Frames(3);
		Assert.Equal(new Vector3(0, 0, 3), simples.transform.position);
	}
}
