using System;
using System.IO;
using UnityEngine;

// The start: dotnet run --project host -- [DATA_FOLDER [PERSISTENT_FOLDER]] [--content URL]
// Builds the game's levels on the engine stand-in, loads level 0 and hands standard input to the
// console device. The content site (and the connection tester) is at --content, this machine by
// default; the master server's address is Data/server.txt.
var rest = new System.Collections.Generic.List<string>(args);
var content = "http://127.0.0.1:8080/";
int option = rest.IndexOf("--content");
if (option >= 0)
{
	content = rest[option + 1];
	rest.RemoveRange(option, 2);
}
Application.dataPath = Path.GetFullPath(rest.Count > 0 ? rest[0] : "Data");
Application.persistentDataPath = Path.GetFullPath(rest.Count > 1 ? rest[1]
	: Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game-scripts"));
var contentUri = new Uri(content);
Network.connectionTesterIP = contentUri.Host;
Network.connectionTesterPort = contentUri.Port;
Scenes.Register(content);
Application.LoadLevel(0);
Engine.Run(Console.In);
