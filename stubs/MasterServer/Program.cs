// Stand-in for the engine maker's master server (the list of game hosts): listens on 127.0.0.1 at
// the port given (23466 by default) and keeps each host registered per game name while its
// registration connection stays open. One request a line:
//   REGISTER<TAB>game<TAB>name<TAB>comment<TAB>port  -> OK, and the host is listed until the connection closes
//   LIST<TAB>game                                    -> one line a host (ip, port, name, comment), then END
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

var port = args.Length > 0 ? int.Parse(args[0]) : 23466;
var hosts = new List<(TcpClient client, string game, string line)>();
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine("master server listening on 127.0.0.1:" + port);
while (true)
{
	var client = listener.AcceptTcpClient();
	new Thread(() => Serve(client)) { IsBackground = true }.Start();
}

void Serve(TcpClient client)
{
	var reader = new StreamReader(client.GetStream());
	var writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
	try
	{
		for (string request; (request = reader.ReadLine()) != null;)
		{
			var f = request.Split('\t');
			if (f[0] == "REGISTER" && f.Length == 5)
			{
				var ip = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString();
				lock (hosts) hosts.Add((client, f[1], ip + "\t" + f[4] + "\t" + f[2] + "\t" + f[3]));
				Console.WriteLine("registered " + f[2] + " at " + ip + ":" + f[4]);
				writer.WriteLine("OK");
			}
			else if (f[0] == "LIST" && f.Length == 2)
			{
				lock (hosts) foreach (var h in hosts.Where(h => h.game == f[1])) writer.WriteLine(h.line);
				writer.WriteLine("END");
			}
			else writer.WriteLine("ERROR");
		}
	}
	catch (IOException) { }
	lock (hosts) if (hosts.RemoveAll(h => h.client == client) > 0) Console.WriteLine("host left");
	client.Close();
}
