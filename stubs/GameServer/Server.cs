// Stand-in for the game's own server. The game's server is not rebuilt here; this small plain server lets the
// client code in src/ServerManager.cs run against this machine and computes every answer from what was sent.
//
// Wire format, all taken from the client (src/ServerManager.cs):
// - TCP, one request per connection. The client writes the whole request in one go, does not half-close and
//   reads the reply until the server closes the connection.
// - Request and reply are ASCII put through the game's own RC4 class (RC2EncryptDecrypt), each with a cipher
//   built afresh from the shared key (the client builds a new one for every message and direction).
// - Fields end in '|'. Request = header "H|user|x|device|WEB|1.0|FB|0.1|RDS|1|" followed by a command code and
//   its fields. The end of a request is found from the field count of its command (below), or by a short idle time.
// - A reply is OK when its 3rd character is 'G' (IsResultOk): "0|G|...". Errors are "<result>|<errorId>|<text>|"
//   as ParseServerError reads them ([0] result code, non-zero on error, [1] error id, [2] text).
//   FactionDialogScript reacts to error id 15 (no such team: offer to create it) and 20 (passcode missing or wrong).
//
// Commands (fields after the header, reply layouts as the client's parsers read them):
//   U1|userId|userName|            create user (blocking RegisterUser sends U1|userId|)   -> 0|G|
//   U3||x|userName|                login / update the name of the header's user         -> 0|G| or error 10
//   L1|n| n x D|board|score|s1|s2|s3|   submit scores                                   -> 0|G|
//   L2|b1;b2|U|userId|1|1|s1|s2|s3|  or  L2|b1;b2|A||numResults|1|s1|s2|s3|
//        -> 0|G|count| count x D|userId|userName|board|score|s1|s2|s3|rank|            (GetLeaderboardScores)
//   L6 as L2, then one more field: team names separated by ',' (empty = no filter)
//        -> 0|G|count| count x D|userId|userName|board|score|s1|s2|s3|team|rank|       (...WithTeams)
//   L5|board|team|s1|s2|s3|C/S/A/M/X|groupOnTeam Y/N|sortDescending Y/N|segmentMask|numResults|1|
//        -> 0|G|count| count x D|board|team|s1|s2|s3|value|rank|                       (GetLeaderboardAggregates)
//   T1|name|passcode|  create team and join it  -> 0|G|id|name|passcode|   (error 25 if the name is taken)
//   T2|name|passcode|  join team                -> 0|G|id|name|passcode|   (error 15 unknown team, 20 passcode)
//   T3||               the user's team          -> 0|G|1|D|id|name|passcode|  or 0|G|0|
//   T4|name|           leave team               -> 0|G|id|name|            (error 15 unknown team, 30 not in it)
//   M1|A||  or  M1|N|timestamp|   application messages -> 0|G|count|timestamp| count x D|message|
//   E1|n| n x D|eventId|data|flags(P,E)|   event tracking, recorded                  -> 0|G|

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
	public class User
	{
		public string Id;
		public string Name = string.Empty;
		public string DeviceId = string.Empty;
		public Team Team;
	}

	public class Team
	{
		public string Id;
		public string Name;
		public string Passcode;
	}

	public class TrackedEvent
	{
		public string UserId;
		public string EventId;
		public string Data;
		public bool PageView;
		public bool Event;
	}

	public class Server
	{
		/// <summary>The same key string the client uses (ServerManager.encryptionKey).</summary>
		public const string DefaultKey = "<ENCRYPTION_KEY>";
		public const string ProtocolVersion = "1";

		public const int ErrorBadRequest = 1;
		public const int ErrorProtocolVersion = 2;
		public const int ErrorUnknownUser = 10;
		public const int ErrorUnknownTeam = 15;
		public const int ErrorWrongPasscode = 20;
		public const int ErrorTeamExists = 25;
		public const int ErrorNotInTeam = 30;

		static readonly string[] s_Commands = { "U1", "U3", "L1", "L2", "L5", "L6", "T1", "T2", "T3", "T4", "M1", "E1" };

		class Score
		{
			public User User;
			public string Board;
			public double Value;
			public string Segment1, Segment2, Segment3;
			public long Order;
		}

		class Message
		{
			public long Timestamp;
			public string Text;
		}

		readonly object m_Lock = new object();
		readonly Dictionary<string, User> m_Users = new Dictionary<string, User>();
		readonly List<Score> m_Scores = new List<Score>();
		readonly List<Team> m_Teams = new List<Team>();
		readonly List<Message> m_Messages = new List<Message>();
		readonly List<TrackedEvent> m_Events = new List<TrackedEvent>();
		readonly List<string> m_RequestLog = new List<string>();
		long m_LastTimestamp;
		long m_NextOrder;
		int m_NextTeamId = 1;

		TcpListener m_Listener;
		Thread m_AcceptThread;
		volatile bool m_Running;

		public string Key { get; private set; }

		/// <summary>False sends and reads plain ASCII, as the client does with usingEncryption = false.</summary>
		public bool UseEncryption = true;

		/// <summary>Time to wait for more bytes once a request has started but its field count is not reached.</summary>
		public int IdleMilliseconds = 200;

		public int Port { get; private set; }

		int m_Serving;

		/// <summary>Connections being answered now.</summary>
		public int Serving { get { return Volatile.Read(ref m_Serving); } }

		/// <summary>Writes each decrypted request and its reply to the console.</summary>
		public bool LogRequests = true;

		public Server() : this(DefaultKey) {}

		public Server(string key)
		{
			Key = key;
		}

		#region Start / stop

		/// <summary>Listens on loopback; port 0 takes any free port. Returns the port.</summary>
		public int Start(int port = 0)
		{
			m_Listener = new TcpListener(IPAddress.Loopback, port);
			m_Listener.Start();
			Port = ((IPEndPoint)m_Listener.LocalEndpoint).Port;
			m_Running = true;
			m_AcceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer" };
			m_AcceptThread.Start();
			return Port;
		}

		public void Stop()
		{
			if(!m_Running)
			{
				return;
			}
			m_Running = false;
			m_Listener.Stop();
			m_AcceptThread.Join(2000);
		}

		void AcceptLoop()
		{
			while(m_Running)
			{
				Socket socket;
				try
				{
					socket = m_Listener.AcceptSocket();
				}
				catch(Exception)
				{
					break;
				}
				Interlocked.Increment(ref m_Serving);
				ThreadPool.QueueUserWorkItem(_ => Serve(socket));
			}
		}

		void Serve(Socket socket)
		{
			try
			{
				string request = ReadRequest(socket);
				if(request.Length > 0)
				{
					byte[] reply = Encode(Handle(request));
					socket.Send(reply);
				}
				socket.Shutdown(SocketShutdown.Send);
			}
			catch(Exception e)
			{
				Console.Error.WriteLine("GameServer: connection failed: " + e.Message);
			}
			finally
			{
				socket.Close();
				Interlocked.Decrement(ref m_Serving);
			}
		}

		/// <summary>Reads until the request's field count is reached, the client closes, or it stays idle.</summary>
		string ReadRequest(Socket socket)
		{
			List<byte> received = new List<byte>();
			byte[] buffer = new byte[1024];
			string text = string.Empty;
			DateTime deadline = DateTime.UtcNow.AddSeconds(10);
			socket.ReceiveTimeout = 5000;

			while(DateTime.UtcNow < deadline)
			{
				int count;
				try
				{
					count = socket.Receive(buffer);
				}
				catch(SocketException)
				{
					break;
				}
				if(count <= 0)
				{
					break;
				}
				received.AddRange(buffer.Take(count));
				text = Decode(received.ToArray());
				if(IsComplete(text))
				{
					break;
				}
				socket.ReceiveTimeout = IdleMilliseconds;
			}
			return text;
		}

		string Decode(byte[] bytes)
		{
			if(!UseEncryption)
			{
				return Encoding.ASCII.GetString(bytes);
			}
			RC2EncryptDecrypt cipher = new RC2EncryptDecrypt(Key);
			return cipher.convertToString(cipher.decrypt(bytes));
		}

		byte[] Encode(string text)
		{
			if(!UseEncryption)
			{
				return Encoding.ASCII.GetBytes(text);
			}
			return new RC2EncryptDecrypt(Key).encrypt(text);
		}

		#endregion

		#region Request framing

		/// <summary>Index of the command code: 10 after the header, 9 after one without the protocol version.</summary>
		static int CommandIndex(string[] fields)
		{
			return fields.Length > 9 && s_Commands.Contains(fields[9]) ? 9 : 10;
		}

		/// <summary>Fields a command needs, counting the command itself; -1 while the count is not yet known.</summary>
		static int FieldsNeeded(string[] fields, int cmd, int complete)
		{
			switch(fields[cmd])
			{
				case "U1": case "T1": case "T2": case "M1": return 3;
				case "T3": case "T4": return 2;
				case "U3": return 4;
				case "L2": return 9;
				case "L6": return 10;
				case "L5": return 12;
				case "L1": case "E1":
					int count;
					if(complete - cmd < 2 || !int.TryParse(fields[cmd + 1], NumberStyles.Integer, CultureInfo.InvariantCulture, out count))
					{
						return -1;
					}
					return 2 + count * (fields[cmd] == "L1" ? 6 : 4);
				default: return 0;
			}
		}

		static bool IsComplete(string text)
		{
			string[] fields = text.Split('|');
			int complete = fields.Length - 1;
			int cmd = CommandIndex(fields);
			if(complete <= cmd)
			{
				return false;
			}
			int needed = FieldsNeeded(fields, cmd, complete);
			return needed >= 0 && complete - cmd >= needed;
		}

		#endregion

		#region Handling

		/// <summary>Answers one decrypted request with the decrypted reply. Usable directly by tests.</summary>
		public string Handle(string request)
		{
			string reply;
			lock(m_Lock)
			{
				reply = HandleLocked(request);
				m_RequestLog.Add(request);
				if(m_RequestLog.Count > 1000)
				{
					m_RequestLog.RemoveAt(0);
				}
			}
			if(LogRequests)
			{
				Console.WriteLine("GameServer: " + request + "  ->  " + reply);
			}
			return reply;
		}

		string HandleLocked(string request)
		{
			string[] fields = request.Split('|');
			if(fields.Length < 11 || fields[0] != "H")
			{
				return Error(ErrorBadRequest, "Bad header");
			}
			int cmd = CommandIndex(fields);
			if(cmd == 10 && fields[9] != ProtocolVersion)
			{
				return Error(ErrorProtocolVersion, "Unsupported protocol version");
			}

			int complete = fields.Length - 1;
			string command = fields[cmd];
			string[] f = fields.Skip(cmd).Take(complete - cmd).ToArray();
			int needed = FieldsNeeded(fields, cmd, complete);
			bool shortCreate = command == "U1" && f.Length == 2;
			if(needed <= 0 || (f.Length < needed && !shortCreate))
			{
				return Error(ErrorBadRequest, needed == 0 ? "Unknown command " + command : "Incomplete request");
			}

			string userId = fields[1];
			string deviceId = fields[3];
			try
			{
				switch(command)
				{
					case "U1": return CreateUser(shortCreate ? userId : f[1], shortCreate ? null : f[2], deviceId);
					case "U3": return LoginUser(userId, f[3], deviceId);
					case "L1": return SubmitScores(GetOrAddUser(userId), f);
					case "L2": return GetScores(f, false);
					case "L6": return GetScores(f, true);
					case "L5": return GetAggregates(f);
					case "T1": return CreateTeam(GetOrAddUser(userId), f[1], f[2]);
					case "T2": return JoinTeam(GetOrAddUser(userId), f[1], f[2]);
					case "T3": return ListTeam(GetOrAddUser(userId));
					case "T4": return LeaveTeam(GetOrAddUser(userId), f[1]);
					case "M1": return GetMessages(f[1], f[2]);
					default: return TrackEvents(userId, f);
				}
			}
			catch(FormatException e)
			{
				return Error(ErrorBadRequest, e.Message);
			}
		}

		static string Ok(params object[] fields)
		{
			StringBuilder reply = new StringBuilder("0|G|");
			foreach(object field in fields)
			{
				reply.Append(field).Append('|');
			}
			return reply.ToString();
		}

		static string Error(int errorId, string message)
		{
			return "1|" + errorId + "|" + message + "|";
		}

		static int ParseInt(string text, string what)
		{
			int value;
			if(!int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
			{
				throw new FormatException("Bad " + what + " [" + text + "]");
			}
			return value;
		}

		/// <summary>Integers are sent as integers; the client parses numbers with its current culture.</summary>
		static string FormatNumber(double value)
		{
			if(value == Math.Floor(value) && Math.Abs(value) < 1e15)
			{
				return ((long)value).ToString(CultureInfo.InvariantCulture);
			}
			return value.ToString("0.##", CultureInfo.InvariantCulture);
		}

		/// <summary>A segment filter of "*" or empty matches every value.</summary>
		static bool SegmentMatches(string filter, string value)
		{
			return string.IsNullOrEmpty(filter) || filter == "*" || filter == value;
		}

		User GetOrAddUser(string userId)
		{
			User user;
			if(!m_Users.TryGetValue(userId, out user))
			{
				user = new User { Id = userId };
				m_Users[userId] = user;
			}
			return user;
		}

		Team FindTeam(string idOrName)
		{
			return m_Teams.FirstOrDefault(t => t.Name == idOrName) ?? m_Teams.FirstOrDefault(t => t.Id == idOrName);
		}

		#endregion

		#region Users

		string CreateUser(string userId, string userName, string deviceId)
		{
			if(string.IsNullOrEmpty(userId))
			{
				return Error(ErrorBadRequest, "No user id");
			}
			// A create for an existing user (a repeated first attempt) updates it.
			User user = GetOrAddUser(userId);
			if(userName != null)
			{
				user.Name = userName;
			}
			user.DeviceId = deviceId;
			return Ok();
		}

		string LoginUser(string userId, string userName, string deviceId)
		{
			// RegisterUser falls back to U1 when U3 fails because the user does not exist yet.
			User user;
			if(!m_Users.TryGetValue(userId, out user))
			{
				return Error(ErrorUnknownUser, "User does not exist");
			}
			user.Name = userName;
			user.DeviceId = deviceId;
			return Ok();
		}

		#endregion

		#region Leaderboards

		string SubmitScores(User user, string[] f)
		{
			int count = ParseInt(f[1], "score count");
			List<Score> submitted = new List<Score>();
			for(int i = 0; i < count; i++)
			{
				int at = 2 + i * 6;
				double value;
				if(f[at] != "D" || f[at + 1].Length == 0 ||
				   !double.TryParse(f[at + 2], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
				{
					return Error(ErrorBadRequest, "Bad score entry " + i);
				}
				submitted.Add(new Score { User = user, Board = f[at + 1], Value = value, Segment1 = f[at + 3], Segment2 = f[at + 4], Segment3 = f[at + 5] });
			}
			foreach(Score score in submitted)
			{
				StoreScore(score);
			}
			return Ok();
		}

		/// <summary>One score per user and board: the latest submission, with its segments.</summary>
		void StoreScore(Score score)
		{
			m_Scores.RemoveAll(s => s.User == score.User && s.Board == score.Board);
			score.Order = m_NextOrder++;
			m_Scores.Add(score);
		}

		/// <summary>Scores of one board matching the segment filters, best first (ties: earliest first).</summary>
		List<Score> Ranked(string board, string s1, string s2, string s3, HashSet<string> teamNames)
		{
			return m_Scores
				.Where(s => s.Board == board && SegmentMatches(s1, s.Segment1) && SegmentMatches(s2, s.Segment2) && SegmentMatches(s3, s.Segment3))
				.Where(s => teamNames == null || (s.User.Team != null && teamNames.Contains(s.User.Team.Name)))
				.OrderByDescending(s => s.Value).ThenBy(s => s.Order)
				.ToList();
		}

		/// <summary>L2 / L6: one user's scores (U) or the top scores (A); ranks count the better scores under the same filters.</summary>
		string GetScores(string[] f, bool withTeams)
		{
			string[] boards = f[1].Split(';');
			string mode = f[2];
			string targetUser = f[3];
			int numResults = ParseInt(f[4], "number of results");
			string s1 = f[6], s2 = f[7], s3 = f[8];
			HashSet<string> teamNames = null;
			if(withTeams)
			{
				string[] names = f[9].Split(',').Where(n => n.Length > 0).ToArray();
				teamNames = names.Length > 0 ? new HashSet<string>(names) : null;
			}
			if(mode != "U" && mode != "A")
			{
				return Error(ErrorBadRequest, "Bad retrieval mode " + mode);
			}

			List<string> rows = new List<string>();
			foreach(string board in boards)
			{
				List<Score> ranked = Ranked(board, s1, s2, s3, teamNames);
				IEnumerable<Score> chosen = mode == "U" ? ranked.Where(s => s.User.Id == targetUser) : ranked.Take(Math.Max(numResults, 0));
				foreach(Score score in chosen)
				{
					int rank = 1 + ranked.Count(s => s.Value > score.Value);
					string row = "D|" + score.User.Id + "|" + score.User.Name + "|" + score.Board + "|" + FormatNumber(score.Value) + "|" +
						score.Segment1 + "|" + score.Segment2 + "|" + score.Segment3 + "|";
					if(withTeams)
					{
						row += (score.User.Team != null ? score.User.Team.Name : string.Empty) + "|";
					}
					rows.Add(row + rank + "|");
				}
			}
			return Ok(rows.Count) + string.Concat(rows);
		}

		/// <summary>
		/// L5: Count/Sum/Average/Min/Max of the stored scores, grouped on team (groupOnTeam) and on each segment whose bit
		/// is set in the mask (4 = segment1, 2 = segment2, 1 = segment3). A named team limits it to that team's members.
		/// </summary>
		string GetAggregates(string[] f)
		{
			string board = f[1], teamField = f[2];
			string s1 = f[3], s2 = f[4], s3 = f[5];
			string aggregate = f[6];
			bool groupOnTeam = f[7] == "Y";
			bool descending = f[8] == "Y";
			int mask = ParseInt(f[9], "segment mask");
			int numResults = ParseInt(f[10], "number of results");
			if(!new[] { "C", "S", "A", "M", "X" }.Contains(aggregate))
			{
				return Error(ErrorBadRequest, "Bad aggregate type " + aggregate);
			}

			IEnumerable<Score> scores = Ranked(board, s1, s2, s3, null);
			string teamColumn = teamField;
			if(teamField.Length > 0)
			{
				Team team = FindTeam(teamField);
				teamColumn = team != null ? team.Name : teamField;
				scores = scores.Where(s => team != null && s.User.Team == team);
			}
			if(groupOnTeam)
			{
				scores = scores.Where(s => s.User.Team != null);
			}

			var groups = scores
				.GroupBy(s => new
				{
					Team = groupOnTeam ? s.User.Team.Name : teamColumn,
					S1 = (mask & 4) != 0 ? s.Segment1 : s1,
					S2 = (mask & 2) != 0 ? s.Segment2 : s2,
					S3 = (mask & 1) != 0 ? s.Segment3 : s3,
				})
				.Select(g => new { g.Key, Value = Aggregate(aggregate, g.Select(s => s.Value).ToList()), First = g.Min(s => s.Order) })
				.ToList();
			var ordered = (descending ? groups.OrderByDescending(g => g.Value) : groups.OrderBy(g => g.Value)).ThenBy(g => g.First).ToList();

			StringBuilder rows = new StringBuilder();
			int count = 0;
			foreach(var group in ordered.Take(Math.Max(numResults, 0)))
			{
				int rank = 1 + ordered.Count(g => descending ? g.Value > group.Value : g.Value < group.Value);
				rows.Append("D|" + board + "|" + group.Key.Team + "|" + group.Key.S1 + "|" + group.Key.S2 + "|" + group.Key.S3 + "|" +
					FormatNumber(group.Value) + "|" + rank + "|");
				count++;
			}
			return Ok(count) + rows;
		}

		static double Aggregate(string type, List<double> values)
		{
			switch(type)
			{
				case "C": return values.Count;
				case "S": return values.Sum();
				case "A": return values.Average();
				case "M": return values.Min();
				default: return values.Max();
			}
		}

		#endregion

		#region Teams

		static void SetTeam(User user, Team team)
		{
			// A user is in one team at a time; joining another leaves the old one.
			user.Team = team;
		}

		string CreateTeam(User user, string name, string passcode)
		{
			if(name.Trim().Length == 0)
			{
				return Error(ErrorBadRequest, "No team name");
			}
			if(FindTeam(name) != null)
			{
				return Error(ErrorTeamExists, "Team already exists");
			}
			Team team = new Team { Id = (m_NextTeamId++).ToString(CultureInfo.InvariantCulture), Name = name, Passcode = passcode };
			m_Teams.Add(team);
			SetTeam(user, team);
			return Ok(team.Id, team.Name, team.Passcode);
		}

		string JoinTeam(User user, string name, string passcode)
		{
			Team team = FindTeam(name);
			if(team == null)
			{
				return Error(ErrorUnknownTeam, "Team does not exist");
			}
			if(team.Passcode.Length > 0 && passcode != team.Passcode)
			{
				return Error(ErrorWrongPasscode, passcode.Length == 0 ? "Passcode required" : "Wrong passcode");
			}
			SetTeam(user, team);
			return Ok(team.Id, team.Name, team.Passcode);
		}

		string ListTeam(User user)
		{
			if(user.Team == null)
			{
				return Ok(0);
			}
			return Ok(1, "D", user.Team.Id, user.Team.Name, user.Team.Passcode);
		}

		string LeaveTeam(User user, string name)
		{
			Team team = FindTeam(name);
			if(team == null)
			{
				return Error(ErrorUnknownTeam, "Team does not exist");
			}
			if(user.Team != team)
			{
				return Error(ErrorNotInTeam, "Not a member of this team");
			}
			SetTeam(user, null);
			return Ok(team.Id, team.Name);
		}

		#endregion

		#region Messages and events

		long NextTimestamp()
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			m_LastTimestamp = Math.Max(now, m_LastTimestamp + 1);
			return m_LastTimestamp;
		}

		/// <summary>M1: all messages (A) or those added after the timestamp the client got last time (N).</summary>
		string GetMessages(string mode, string timestamp)
		{
			long since;
			IEnumerable<Message> messages = m_Messages;
			if(mode == "N" && long.TryParse(timestamp, NumberStyles.Integer, CultureInfo.InvariantCulture, out since))
			{
				messages = messages.Where(m => m.Timestamp > since);
			}
			else if(mode != "A" && mode != "N")
			{
				return Error(ErrorBadRequest, "Bad message mode " + mode);
			}
			List<Message> list = messages.ToList();
			return Ok(list.Count, NextTimestamp()) + string.Concat(list.Select(m => "D|" + m.Text + "|"));
		}

		string TrackEvents(string userId, string[] f)
		{
			int count = ParseInt(f[1], "event count");
			List<TrackedEvent> events = new List<TrackedEvent>();
			for(int i = 0; i < count; i++)
			{
				int at = 2 + i * 4;
				if(f[at] != "D")
				{
					return Error(ErrorBadRequest, "Bad event entry " + i);
				}
				events.Add(new TrackedEvent { UserId = userId, EventId = f[at + 1], Data = f[at + 2], PageView = f[at + 3].Contains("P"), Event = f[at + 3].Contains("E") });
			}
			m_Events.AddRange(events);
			return Ok();
		}

		#endregion

		#region Seeding and inspection (tests, console)

		/// <summary>Adds an application message (M1); '|' cannot travel in a field and becomes '/'. Returns its timestamp.</summary>
		public string AddMessage(string text)
		{
			lock(m_Lock)
			{
				Message message = new Message { Timestamp = NextTimestamp(), Text = text.Replace('|', '/').Replace('\r', ' ').Replace('\n', ' ') };
				m_Messages.Add(message);
				return message.Timestamp.ToString(CultureInfo.InvariantCulture);
			}
		}

		public void AddUser(string userId, string userName)
		{
			lock(m_Lock)
			{
				GetOrAddUser(userId).Name = userName;
			}
		}

		/// <summary>Stores a score as an L1 submission would; board is the client's board string, e.g. "Kills".</summary>
		public void SubmitScore(string userId, string board, double score, string segment1, string segment2 = "", string segment3 = "")
		{
			lock(m_Lock)
			{
				StoreScore(new Score { User = GetOrAddUser(userId), Board = board, Value = score, Segment1 = segment1, Segment2 = segment2, Segment3 = segment3 });
			}
		}

		/// <summary>Creates a team (empty passcode = anyone may join) and returns its id.</summary>
		public string AddTeam(string name, string passcode)
		{
			lock(m_Lock)
			{
				Team team = new Team { Id = (m_NextTeamId++).ToString(CultureInfo.InvariantCulture), Name = name, Passcode = passcode ?? string.Empty };
				m_Teams.Add(team);
				return team.Id;
			}
		}

		/// <summary>Puts a user into a team by name or id, without a passcode check.</summary>
		public void PutUserInTeam(string userId, string team)
		{
			lock(m_Lock)
			{
				SetTeam(GetOrAddUser(userId), FindTeam(team));
			}
		}

		public User GetUser(string userId)
		{
			lock(m_Lock)
			{
				User user;
				return m_Users.TryGetValue(userId, out user) ? user : null;
			}
		}

		public Team GetTeam(string idOrName)
		{
			lock(m_Lock)
			{
				return FindTeam(idOrName);
			}
		}

		public List<TrackedEvent> GetEvents()
		{
			lock(m_Lock)
			{
				return new List<TrackedEvent>(m_Events);
			}
		}

		/// <summary>The decrypted requests handled so far (last 1000), in order.</summary>
		public List<string> GetRequestLog()
		{
			lock(m_Lock)
			{
				return new List<string>(m_RequestLog);
			}
		}

		#endregion
	}
}
