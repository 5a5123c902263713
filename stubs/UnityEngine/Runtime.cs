// Stand-in for the Unity engine's runtime classes the scripts call: Time, Input, Application,
// Screen, Debug, Gizmos, GUI, GUILayout, GUIText and GUITexture. Input comes from the console
// device (Engine.Execute); the GUI is recorded for `show`.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// Every frame lasts exactly 0.02 s of game time here, unlike Unity, where deltaTime
		/// follows the real frame rate.
		/// </summary>
		public static float time => Engine.frameCount * 0.02f;
		public static float deltaTime => 0.02f;
	}

	public enum KeyCode { None, Escape, Space, Return }

	public static class Input
	{
		public static float GetAxis(string axisName) => Engine.axes.TryGetValue(axisName, out var v) ? v : 0f;
		public static bool GetButton(string buttonName) => Engine.buttons.Contains(buttonName);
		public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key.ToString());
		public static bool GetMouseButtonDown(int button) => Engine.mouseDown.Contains(button);
		public static Vector3 mousePosition => Engine.mousePosition;
	}

	public static class Application
	{
		public static string dataPath { get; set; } = "Data";
		public static string persistentDataPath { get; set; } = "Data";
		public static int loadedLevel => Engine.loadedLevel;
		public static string loadedLevelName => Engine.loadedLevelName;
		public static void LoadLevel(int index) => Engine.LoadLevel(index);
		public static void LoadLevel(string name) => Engine.LoadLevel(name);
		public static void Quit() { Engine.quit = true; }
	}

	public static class Screen
	{
		/// <summary>
		/// The screen is always 800 by 600, unlike Unity, where it follows the window.
		/// </summary>
		public static int width => 800;
		public static int height => 600;
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.Out.WriteLine(message == null ? "Null" : Convert.ToString(message, CultureInfo.InvariantCulture));
	}

	public static class Gizmos
	{
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public static class GUI
	{
		public static Color color { get; set; } = Color.white;

		public static void Label(Rect position, string text) => Engine.guiDrawn.Add("label \"" + text + "\" " + position);

		/// <summary>True in the frame of a left click inside the button (GUI space: origin top left).</summary>
		public static bool Button(Rect position, string text)
		{
			Engine.guiDrawn.Add("button \"" + text + "\" " + position);
			var p = Input.mousePosition;
			return Input.GetMouseButtonDown(0) && position.Contains(new Vector2(p.x, Screen.height - p.y));
		}
	}

	public static class GUILayout
	{
		internal static readonly Stack<Rect> areas = new Stack<Rect>();

		public static void BeginArea(Rect screenRect) => areas.Push(screenRect);
		public static void EndArea() => areas.Pop();
		public static void Space(float pixels) { var a = areas.Pop(); areas.Push(new Rect(a.x, a.y + pixels, a.width, a.height - pixels)); }
		public static bool Button(string text)
		{
			var a = areas.Pop();
			areas.Push(new Rect(a.x, a.y + 24, a.width, a.height - 24));
			return GUI.Button(new Rect(a.x, a.y, a.width, 20), text);
		}
	}

	public class GUIText : Behaviour
	{
		public string text = string.Empty;
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
		/// <summary>Pixel rectangle, offset from the object's position in screen fractions.</summary>
		public Rect pixelInset;

		internal Rect ScreenRect()
		{
			var p = transform.position;
			return new Rect(p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height);
		}

		public bool HitTest(Vector3 screenPosition) => ScreenRect().Contains(screenPosition);
	}
}
