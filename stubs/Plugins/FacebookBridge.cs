// Stand-in for the Facebook bridge: the canvas page's callback.php that UPGraphCall posts its graph
// commands to (form fields "command", "hash", "version", "up_<argument>"). It is a small HTTP responder on
// this machine's loopback; Start() points the setting FACEBOOK_BRIDGE_URL at it. It answers only from the
// player and friends it was given: "me"/"mePlus" give the player, "me/friends"/"me/friendsPlus" give
// {"data":[friends]}, a friend's id gives that friend, anything else an error object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class FacebookBridge
{
	static readonly object s_Lock = new object();
	static TcpListener s_Listener;
	static IDictionary<string, object> s_Player;
	static readonly List<IDictionary<string, object>> s_Friends = new List<IDictionary<string, object>>();
	static readonly List<string> s_Commands = new List<string>();

	/// <summary>Address of the running responder, or null.</summary>
	public static string Url { get; private set; }

	/// <summary>Starts the responder on a free loopback port (once) and sets FACEBOOK_BRIDGE_URL to it.</summary>
	public static string Start()
	{
		lock (s_Lock)
		{
			if (s_Listener == null)
			{
				s_Listener = new TcpListener(IPAddress.Loopback, 0);
				s_Listener.Start();
				Url = "http://127.0.0.1:" + ((IPEndPoint)s_Listener.LocalEndpoint).Port + "/fbcanvas/callback.php";
				Thread thread = new Thread(AcceptLoop) { IsBackground = true, Name = "FacebookBridge" };
				thread.Start();
			}
		}
		Environment.SetEnvironmentVariable("FACEBOOK_BRIDGE_URL", Url);
		return Url;
	}

	/// <summary>The signed-in Facebook player (fields as the graph gives them: id, name, first_name ...).</summary>
	public static void SetPlayer(IDictionary<string, object> player)
	{
		lock (s_Lock) { s_Player = player; }
	}

	/// <summary>The player's friends, replacing any given before.</summary>
	public static void SetFriends(IEnumerable<IDictionary<string, object>> friends)
	{
		lock (s_Lock)
		{
			s_Friends.Clear();
			s_Friends.AddRange(friends);
		}
	}

	/// <summary>The commands received so far, in order.</summary>
	public static List<string> Commands
	{
		get { lock (s_Lock) { return new List<string>(s_Commands); } }
	}

	static void AcceptLoop()
	{
		while (true)
		{
			TcpClient client;
			try
			{
				client = s_Listener.AcceptTcpClient();
			}
			catch (Exception)
			{
				return;
			}
			ThreadPool.QueueUserWorkItem(delegate { Serve(client); });
		}
	}

	static void Serve(TcpClient client)
	{
		try
		{
			using (client)
			{
				NetworkStream stream = client.GetStream();
				stream.ReadTimeout = 5000;
				string body = ReadRequestBody(stream);
				byte[] content = Encoding.UTF8.GetBytes(Answer(ParseForm(body)));
				string head = "HTTP/1.1 200 OK\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: " +
					content.Length + "\r\nConnection: close\r\n\r\n";
				byte[] headBytes = Encoding.ASCII.GetBytes(head);
				stream.Write(headBytes, 0, headBytes.Length);
				stream.Write(content, 0, content.Length);
			}
		}
		catch (Exception e)
		{
			Console.Error.WriteLine("FacebookBridge: request failed: " + e.Message);
		}
	}

	/// <summary>Reads the request head, then as many body bytes as Content-Length says.</summary>
	static string ReadRequestBody(Stream stream)
	{
		List<byte> received = new List<byte>();
		int headEnd = -1;
		int contentLength = 0;
		byte[] buffer = new byte[4096];
		while (true)
		{
			if (headEnd >= 0 && received.Count - headEnd >= contentLength)
			{
				break;
			}
			int count = stream.Read(buffer, 0, buffer.Length);
			if (count <= 0)
			{
				break;
			}
			for (int i = 0; i < count; i++)
			{
				received.Add(buffer[i]);
			}
			if (headEnd < 0)
			{
				string text = Encoding.ASCII.GetString(received.ToArray());
				int end = text.IndexOf("\r\n\r\n", StringComparison.Ordinal);
				if (end >= 0)
				{
					headEnd = end + 4;
					foreach (string line in text.Substring(0, end).Split(new[] { "\r\n" }, StringSplitOptions.None))
					{
						if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
						{
							contentLength = int.Parse(line.Substring(15).Trim(), CultureInfo.InvariantCulture);
						}
					}
				}
			}
		}
		if (headEnd < 0)
		{
			return string.Empty;
		}
		return Encoding.UTF8.GetString(received.ToArray(), headEnd, Math.Min(contentLength, received.Count - headEnd));
	}

	static Dictionary<string, string> ParseForm(string body)
	{
		Dictionary<string, string> fields = new Dictionary<string, string>();
		foreach (string pair in body.Split('&'))
		{
			if (pair.Length == 0)
			{
				continue;
			}
			int eq = pair.IndexOf('=');
			string key = eq < 0 ? pair : pair.Substring(0, eq);
			string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
			fields[Uri.UnescapeDataString(key.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
		}
		return fields;
	}

	static string Answer(Dictionary<string, string> form)
	{
		string command;
		form.TryGetValue("command", out command);
		lock (s_Lock)
		{
			s_Commands.Add(command ?? string.Empty);
			if (command == "me" || command == "mePlus")
			{
				return s_Player != null ? Json(s_Player) : Error("No Facebook player");
			}
			if (command == "me/friends" || command == "me/friendsPlus")
			{
				List<object> friends = new List<object>();
				foreach (IDictionary<string, object> friend in s_Friends)
				{
					friends.Add(friend);
				}
				return "{\"data\":" + Json(friends) + "}";
			}
			foreach (IDictionary<string, object> friend in s_Friends)
			{
				object id;
				if (friend.TryGetValue("id", out id) && Convert.ToString(id, CultureInfo.InvariantCulture) == command)
				{
					return Json(friend);
				}
			}
			return Error("Unknown command [" + command + "]");
		}
	}

	static string Error(string message)
	{
		return "{\"error\":" + Json(message) + "}";
	}

	static string Json(object value)
	{
		if (value == null)
		{
			return "null";
		}
		if (value is string)
		{
			StringBuilder sb = new StringBuilder("\"");
			foreach (char c in (string)value)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
						else sb.Append(c);
						break;
				}
			}
			return sb.Append('"').ToString();
		}
		if (value is bool)
		{
			return (bool)value ? "true" : "false";
		}
		if (value is IDictionary<string, object>)
		{
			List<string> members = new List<string>();
			foreach (KeyValuePair<string, object> pair in (IDictionary<string, object>)value)
			{
				members.Add(Json(pair.Key) + ":" + Json(pair.Value));
			}
			return "{" + string.Join(",", members.ToArray()) + "}";
		}
		if (value is IEnumerable)
		{
			List<string> items = new List<string>();
			foreach (object item in (IEnumerable)value)
			{
				items.Add(Json(item));
			}
			return "[" + string.Join(",", items.ToArray()) + "]";
		}
		return Convert.ToString(value, CultureInfo.InvariantCulture);
	}
}
