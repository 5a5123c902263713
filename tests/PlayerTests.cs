/*
 * Drives a fresh world through Engine's console commands (axis values, clicks, mouse position) and
 * frame steps, then checks the player's transform and components. Each test starts from
 * World.Reset and World.Play, so the player already has control. Play spends 300 frames on the
 * start screen's 6 s, so one frame is 0.02 s.
 */
using UnityEngine;
using Xunit;

/// <summary>Walking and looking, the about menu, flight.</summary>
public class PlayerTests
{
	[Fact]
	public void ThePlayerWalksWithTheAxesAndLooksWithTheMouse()
	{
		World.Reset();
		var player = World.Play();
		Engine.Execute("axis Vertical 1");
		// Reaching x = 6 in 50 frames is 0.12 units a frame.
		Engine.Frames(50);
		Assert.Equal(new Vector3(6, 0, 0), player.transform.position);
		Engine.Execute("axis Vertical 0");
		Engine.Execute("axis Mouse X 2");
		Engine.Frames(3);
		Assert.Equal(180f, player.transform.eulerAngles.y, 2);
		Engine.Execute("axis Mouse X 0");
		Engine.Execute("axis Mouse Y 1");
		// Two frames at axis 1 tilt the view to 330, which is 30 degrees up.
		Engine.Frames(2);
		// Child 1 carries the pitch, while the root transform carries only the yaw.
		Assert.Equal(330f, player.transform.GetChild(1).eulerAngles.x, 2);
		Engine.Execute("axis Mouse Y 0");
		Engine.Execute("axis Horizontal 1");
		// Going from x = 6 back to x = 3 in 25 frames is the same 0.12 units a frame as walking
		// forward.
		Engine.Frames(25);
		// Facing -z now, the player's right is -x.
		Assert.Equal(new Vector3(3, 0, 0), player.transform.position);
	}

	[Fact]
	public void RightClickOpensTheAboutMenuAndVoltarClosesIt()
	{
		World.Reset();
		var player = World.Play();
		// Button 1 is the right button, and while the menu is open the motor has no control.
		Engine.Execute("click 1");
		Engine.Frames(1);
		Assert.NotNull(World.Seen("Sobre"));
		Assert.Contains("gui button \"VOLTAR\" (660, 130, 120, 20)", Engine.Show());
		Assert.False(player.GetComponent<CharacterMotor>().canControl);
		// This point falls on the VOLTAR button, which closes Sobre and gives control back.
		Engine.Execute("mouse 700 460");
		Engine.Execute("click 0");
		Engine.Frames(1);
		Assert.Null(World.Seen("Sobre"));
		Assert.True(player.GetComponent<CharacterMotor>().canControl);
		Engine.Execute("click 1");
		Engine.Frames(1);
		// With the menu open again, this point hits the control that quits the application.
		Engine.Execute("mouse 700 431");
		Engine.Execute("click 0");
		Engine.Frames(1);
		Assert.True(Engine.quit);
	}

	[Fact]
	public void NearTheFlightPointThePlayerFliesClimbingWhereItLooksThenWalksAgain()
	{
		World.Reset();
		var player = World.Play();
		// Lowering maxTime on the Voo object lets the flight end within the frames this test runs.
		World.Get<habilitaVoo>("Voo").maxTime = 1;
		// Reaching z = 75 swaps the walking motor for the flight script playerMov.
		World.WalkTo(player, new Vector3(0, 0, 75));
		Engine.Frames(1);
		Assert.True(player.GetComponent<playerMov>().enabled);
		Assert.False(player.GetComponent<CharacterMotor>().enabled);
		Engine.Execute("axis Mouse Y 1");
		Engine.Frames(2);
		Engine.Execute("axis Mouse Y 0");
		Engine.Execute("axis Vertical 1");
		Engine.Frames(50);
		// At the pitch set above, the player climbs as well as moving forward, and z stays at 75.
		Assert.Equal(new Vector3(6, 6, 75), player.transform.position);
		Engine.Frames(40);
		// After 40 more frames the flight has ended and the motor is back.
		Assert.False(player.GetComponent<playerMov>().enabled);
		Assert.True(player.GetComponent<CharacterMotor>().enabled);
	}

	[Fact]
	public void FlightStaysInsideTheScenesLimits()
	{
		World.Reset();
		var player = World.Play();
		var mov = player.GetComponent<playerMov>();
		// Flight is switched on by hand here, without going to the flight point.
		mov.enabled = true;
		player.GetComponent<CharacterMotor>().enabled = false;
		player.transform.position = new Vector3(450, 199.9f, -430);
		Engine.Execute("axis Mouse Y 1");
		Engine.Execute("axis Vertical 1");
		Engine.Frames(5);
		// Five frames of pushing past the corner and the ceiling leave x and z clamped at 400 and
		// -400, and y just over 200.
		Assert.Equal(400f, player.transform.position.x, 3);
		Assert.Equal(-400f, player.transform.position.z, 3);
		Assert.InRange(player.transform.position.y, 200f, 200.04f);
	}
}
