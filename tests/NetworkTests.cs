using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>The network start, and two players in two host processes.</summary>
public class NetworkTests
{
	/// <summary>A program from the test's folder, fed commands on standard input.</summary>
	sealed class Program : IDisposable
	{
		readonly Process process;
		readonly BlockingCollection<string> lines = new BlockingCollection<string>();

		public Program(string dll, params string[] args)
		{
			var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
			start.ArgumentList.Add("exec");
			start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, dll));
			foreach (var a in args) start.ArgumentList.Add(a);
			process = Process.Start(start);
			// Output lines arrive on another thread and are queued for Do.
			process.OutputDataReceived += (_, e) => { if (e.Data != null) lines.Add(e.Data); };
			process.BeginOutputReadLine();
		}

		/// <summary>Runs the commands, once the peers' last calls have come in, and returns what
		/// they printed.</summary>
		public string Do(params string[] commands)
		{
			// The pause lets calls from the other peers reach this host before the commands run.
			System.Threading.Thread.Sleep(200);
			foreach (var c in commands) process.StandardInput.WriteLine(c);
			// sync is not a host command, so its "unknown command" answer marks the end of this
			// batch; each line waits 60 s at most.
			process.StandardInput.WriteLine("sync");
			var printed = new StringBuilder();
			for (string line; lines.TryTake(out line, TimeSpan.FromSeconds(60)) && line != "unknown command: sync";)
				printed.AppendLine(line);
			return printed.ToString();
		}

		/// <summary>
		/// Closing standard input ends the host, which gets 10 s to exit.
		/// </summary>
		public void Quit() { process.StandardInput.Close(); process.WaitForExit(10000); }

		/// <summary>
		/// A host still running after the test is killed.
		/// </summary>
		public void Dispose() { if (!process.HasExited) process.Kill(); }
	}

	/// <summary>
	/// Show lists each object on a line indented by two spaces, the name followed by " (".
	/// </summary>
	static string Line(string seen, string name) => Array.Find(seen.Split('\n'), l => l.StartsWith("  " + name + " ("))?.Trim();

	static Program MasterServer()
	{
		var master = new Program("MasterServer.dll");
		// Polls port 23466 every 100 ms, for up to 10 s, until the master server accepts.
		for (int i = 0; i < 100; i++)
			try { new TcpClient("127.0.0.1", 23466).Close(); break; }
			catch (SocketException) { System.Threading.Thread.Sleep(100); }
		return master;
	}

	[Fact]
	public void TheFirstGameServesAndSpawnsItsPlayer()
	{
		World.Reset();
		World.Post(World.Posts, 1, "ponte", "nenhum");
		using var master = MasterServer();
		Scenes.Register(World.Url);
		Application.LoadLevel(0);
		Engine.Frames(5);
		Assert.Equal("cena_pulao", Application.loadedLevelName);
		Assert.True(Network.isServer);
		Assert.Equal(0, World.Get<NetworkManager>("NetworkManager(Clone)").myID);
		Assert.NotNull(World.Seen("0"));
		Assert.True(GameObject.Find("Rede") == null);
		Assert.Contains("Registered Server!", World.Log.ToString());
		Engine.Reset();
	}

	[Fact]
	public void TheServerLetsIn32PlayersAtOnceAndNoIdPastItsArrays()
	{
		World.Reset();
		World.Enter();
		var manager = World.Get<NetworkManager>("NetworkManager(Clone)");
		// With the server as player 0, ids 1 to 31 fill the places and 32 is turned away.
		for (int id = 1; id <= 32; id++) manager.OnPlayerConnected(new NetworkPlayer(id));
		Assert.NotNull(World.Seen("31"));
		Assert.Null(World.Seen("32"));
		// Once 31 leaves, 33 takes its place; the connect of 256 must not throw.
		manager.OnPlayerDisconnected(new NetworkPlayer(31));
		manager.OnPlayerConnected(new NetworkPlayer(256));
		manager.OnPlayerConnected(new NetworkPlayer(33));
		Engine.Frames(1);
		Assert.Null(World.Seen("31"));
		Assert.NotNull(World.Seen("33"));
		Engine.Reset();
	}

	[Fact]
	public void TwoPlayersSeeEachOtherAndExchangeMemoriesStandingSideBySide()
	{
		World.Reset();
		World.Post(World.Posts, 3, "praça", "luz", "encontro", "2014-01-05", "audioa.ogg", "picturem.png", "iconm.png");
		using var master = MasterServer();
		using var a = new Program("host.dll", World.Data, World.Cache + "A", "--content", World.Url);
		// 400 frames let host A fetch its content, start serving and spawn player 0.
		Assert.Contains("\n  0 (0.0, 0.0, 0.0)", a.Do("frames 400", "show"));
		using var b = new Program("host.dll", World.Data, World.Cache + "B", "--content", World.Url);
		b.Do("frames 5");
		// One frame on A takes in B's connection before B runs on.
		a.Do("frames 1");
		var seen = b.Do("frames 400", "show");
		Assert.Contains("\n  0 (0.0, 0.0, 0.0)", seen);
		Assert.Contains("\n  1 (0.0, 0.0, 0.0)", seen);

		// B walks away, turns and walks back, ending beside A about 2.4 units along x.
		b.Do("axis Vertical 1", "frames 300", "axis Vertical 0", "axis Mouse X 2", "frames 6", "axis Mouse X 0", "axis Vertical 1", "frames 280", "axis Vertical 0", "frames 2");
		seen = a.Do("frames 1", "show");
		Assert.StartsWith("1 (2.4, 0.0, ", Line(seen, "1"));
		Assert.Contains("light RGBA(1.000, 0.500, 0.500, 1.000)", Line(seen, "1"));
		Assert.Contains("MEMORIAS ALHEIAS!!", seen);
		b.Do("frames 1");
		// A click on the icon of B's memory brings up the button to receive it.
		seen = a.Do("frames 3", "mouse 150 400", "click 0", "frames 2", "show");
		Assert.Contains("gui button \"Receber memória\"", seen);
		Assert.Contains("\n  0 (0.0, 0.0, 0.0): light RGBA(1.000, 1.000, 1.000, 1.000)", seen);
		// Receiving the memory turns A's light to B's colour, and B sees the change too.
		seen = a.Do("mouse 400 75", "click 0", "frames 2", "show");
		Assert.Contains("\n  0 (0.0, 0.0, 0.0): light RGBA(1.000, 0.500, 0.500, 1.000)", seen);
		seen = b.Do("frames 2", "show");
		Assert.Contains("\n  0 (0.0, 0.0, 0.0): light RGBA(1.000, 0.500, 0.500, 1.000)", seen);

		b.Quit();
		// Once B quits, its player is gone from A's scene.
		Assert.DoesNotContain("\n  1 (", a.Do("frames 2", "show"));
		a.Quit();
	}
}
