// Console start of the stand-in for the game's own server (see Server.cs).
//
//   dotnet run --project stubs/GameServer -- [--port N] [--key K] [--plain] [--message TEXT]... [--messages FILE]
//
// Port: --port, else the environment variable GAME_SERVER_PORT (the one the client reads), else 54321. 0 = any free port.
// Key: --key, else GAMESERVER_KEY, else the client's key string. --messages FILE preloads one application message
// per line. Every line typed on standard input while it runs is added as a new application message.
// It runs until killed (Ctrl+C or SIGTERM).

using System;
using System.IO;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string portText = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
			string key = Environment.GetEnvironmentVariable("GAMESERVER_KEY");
			bool plain = false;
			Server server = null;
			System.Collections.Generic.List<string> messages = new System.Collections.Generic.List<string>();

			for(int i = 0; i < args.Length; i++)
			{
				string value = i + 1 < args.Length ? args[i + 1] : null;
				switch(args[i])
				{
					case "--port": portText = value; i++; break;
					case "--key": key = value; i++; break;
					case "--plain": plain = true; break;
					case "--message": messages.Add(value); i++; break;
					case "--messages": messages.AddRange(File.ReadAllLines(value)); i++; break;
					default:
						Console.Error.WriteLine("Unknown argument [" + args[i] + "]. Usage: GameServer [--port N] [--key K] [--plain] [--message TEXT]... [--messages FILE]");
						return 2;
				}
			}

			int port = 54321;
			if(!string.IsNullOrEmpty(portText) && !int.TryParse(portText, out port))
			{
				Console.Error.WriteLine("Bad port [" + portText + "].");
				return 2;
			}

			server = new Server(string.IsNullOrEmpty(key) ? Server.DefaultKey : key);
			server.UseEncryption = !plain;
			foreach(string message in messages)
			{
				if(message != null && message.Trim().Length > 0)
				{
					server.AddMessage(message);
				}
			}

			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
			AppDomain.CurrentDomain.ProcessExit += (sender, e) => { stop.Set(); server.Stop(); };

			port = server.Start(port);
			Console.WriteLine("GameServer listening on 127.0.0.1:" + port + (plain ? " (plain)" : " (RC4)") + ", " + messages.Count + " message(s) preloaded.");

			Thread input = new Thread(() =>
			{
				string line;
				while((line = Console.In.ReadLine()) != null)
				{
					if(line.Trim().Length > 0)
					{
						Console.WriteLine("GameServer: message added, timestamp " + server.AddMessage(line));
					}
				}
			}) { IsBackground = true };
			input.Start();

			stop.WaitOne();
			server.Stop();
			return 0;
		}
	}
}
