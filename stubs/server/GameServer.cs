// Stand-in for the game's server and its social sign-in: one small HTTP server on 127.0.0.1 that
// answers every script the game calls (GameSetup.net_*, FacebookAccess.facebook_*). It reads the
// "keywords" parameter with the game's own SimpleEncryption.Decrypt, keeps what it is sent
// (players, scores per layout, feedback, social users, sessions, auto-logins, challenges) in
// memory, and answers from that in the forms the game reads. Social sign-in is plain: each login
// token gets a new social user, "Player <uid>"; every social user is a friend of every other.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace _52Pickup.Stubs
{
	public class GameServer
	{
		private const string KEY = "ENCRYPTION_KEY_PLACEHOLDER";

		private HttpListener m_listener;
		private Thread m_thread;
		private object m_lock = new object();

		private Dictionary<string, string> m_passwords = new Dictionary<string, string>();
		private Dictionary<string, List<string[]>> m_scores = new Dictionary<string, List<string[]>>();
		private List<string> m_feedback = new List<string>();
		private Dictionary<string, string> m_tokens = new Dictionary<string, string>();
		private Dictionary<string, string[]> m_sessions = new Dictionary<string, string[]>();
		private List<string> m_socialUsers = new List<string>();
		private Dictionary<string, string[]> m_autoLogins = new Dictionary<string, string[]>();
		private Dictionary<string, List<string[]>> m_challenges = new Dictionary<string, List<string[]>>();
		private List<string> m_feeds = new List<string>();

		/// <summary>
		/// The newest version of the game that the server knows.
		/// </summary>
		public string NewestVersion = "1.5.0";

		public string[] Feedback
		{
			get { lock (m_lock) { return m_feedback.ToArray(); } }
		}

		public string[] Feeds
		{
			get { lock (m_lock) { return m_feeds.ToArray(); } }
		}

		public static void Main(string[] p_args)
		{
			GameServer server = new GameServer();
			if (p_args.Length > 1)
			{
				server.NewestVersion = p_args[1];
			}
			server.Start(p_args.Length > 0 ? Convert.ToInt32(p_args[0]) : 8052);
			Console.WriteLine("Game server stand-in on http://127.0.0.1:" + (p_args.Length > 0 ? p_args[0] : "8052") + "/cgi-bin/52Pickup");
			Thread.Sleep(Timeout.Infinite);
		}

		public void Start(int p_port)
		{
			m_listener = new HttpListener();
			m_listener.Prefixes.Add("http://127.0.0.1:" + p_port + "/");
			m_listener.Start();
			m_thread = new Thread(Serve);
			m_thread.IsBackground = true;
			m_thread.Start();
		}

		public void Stop()
		{
			m_listener.Close();
			m_thread.Join();
		}

		private void Serve()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = m_listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				string answer;
				try
				{
					string script = context.Request.Url.AbsolutePath;
					script = script.Substring(script.LastIndexOf('/') + 1);
					lock (m_lock)
					{
						answer = Answer(script, Parameters(context.Request.QueryString["keywords"]));
					}
				}
				catch (Exception e)
				{
					answer = "failure\t0\t" + e.Message;
				}
				byte[] body = Encoding.UTF8.GetBytes(answer);
				context.Response.ContentType = "text/plain; charset=utf-8";
				context.Response.ContentLength64 = body.Length;
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		}

		/// <summary>
		/// The decrypted "key=value&amp;..." pairs; the game escapes &amp; and = inside them.
		/// </summary>
		private static Dictionary<string, string> Parameters(string p_keywords)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			if (string.IsNullOrEmpty(p_keywords))
			{
				return parameters;
			}
			string plain = new SimpleEncryption(KEY).Decrypt(p_keywords);
			foreach (string pair in plain.Split('&'))
			{
				int eq = pair.IndexOf('=');
				if (eq > 0)
				{
					parameters[Unescape(pair.Substring(0, eq))] = Unescape(pair.Substring(eq + 1));
				}
			}
			return parameters;
		}

		private static string Unescape(string p_text)
		{
			return p_text.Replace("%3d", "=").Replace("%26", "&");
		}

		private static string Get(Dictionary<string, string> p_parameters, string p_key)
		{
			string value;
			return p_parameters.TryGetValue(p_key, out value) ? value : "";
		}

		private static string Error(int p_code, string p_message)
		{
			return "{\"error_code\":" + p_code + ",\"error_msg\":\"" + p_message + "\"}";
		}

		private string Answer(string p_script, Dictionary<string, string> p)
		{
			string script = p_script.Split('.')[0];
			switch (script)
			{
				case "signup": return SignUp(p);
				case "sethighscore": return SetHighScore(p);
				case "gethighscores": return GetHighScores(p);
				case "feedbackInGame":
					m_feedback.Add(Get(p, "nickname") + ": " + Get(p, "message"));
					return "success\t0\tThank you for your feedback.";
				case "getGameVersion":
					return "success\t0\t" + NewestVersion;
				case "facebookToken":
					string token = Guid.NewGuid().ToString("N");
					m_socialUsers.Add(Convert.ToString(m_socialUsers.Count + 1));
					m_tokens[token] = m_socialUsers[m_socialUsers.Count - 1];
					return token + "\n";
				case "facebookSession": return Session(p);
				case "facebookdbchallenge": return Challenge(p);
				case "facebookdbautologins": return AutoLogin(p);
			}
			string uid = SessionUser(p);
			if (uid == null)
			{
				return Error(102, "Session key invalid or no longer valid");
			}
			switch (script)
			{
				case "facebookUserGetInfo":
					StringBuilder xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<users_getInfo_response>");
					foreach (string user in Get(p, "users").Split(','))
					{
						if (m_socialUsers.Contains(user))
						{
							xml.Append("<user><uid>" + user + "</uid><first_name>Player</first_name><last_name>" + user + "</last_name></user>");
						}
					}
					return xml.Append("</users_getInfo_response>").ToString();
				case "facebookExpireSession":
					m_sessions.Remove(Get(p, "session_key"));
					return "success\t0\t1";
				case "facebookSendFeed":
					m_feeds.Add("Player " + uid + " scored " + Get(p, "score") + " on " + Get(p, "layout") + " with " + Get(p, "seed"));
					return "success\t0\t1";
				case "facebookGetFriends":
					return "[" + string.Join(",", m_socialUsers.Where(u => u != uid).Select(u => "{\"name\":\"Player " + u + "\",\"uid\":" + u + "}").ToArray()) + "]";
				case "facebookSendNotification":
					return "success\t0\t1";
				case "facebookCheck":
					return "success\t0\t1";
			}
			return "failure\t0\tNo such script: " + p_script;
		}

		private string SignUp(Dictionary<string, string> p)
		{
			string nickname = Get(p, "nickname");
			string password;
			if (m_passwords.TryGetValue(nickname, out password) && password != Get(p, "password"))
			{
				return "failure\t0\tThe nickname " + nickname + " is taken.";
			}
			m_passwords[nickname] = Get(p, "password");
			return "success\t0\tWelcome, " + nickname + ".";
		}

		private string SetHighScore(Dictionary<string, string> p)
		{
			string nickname = Get(p, "nickname");
			string password;
			if (!m_passwords.TryGetValue(nickname, out password) || password != Get(p, "password"))
			{
				return "failure\t0\tUnknown player or wrong password.";
			}
			List<string[]> board;
			if (!m_scores.TryGetValue(Get(p, "layout"), out board))
			{
				board = m_scores[Get(p, "layout")] = new List<string[]>();
			}
			string[] row = { nickname, Get(p, "location"), Get(p, "score"), Get(p, "seed"), Convert.ToString(DateTime.Now.Ticks) };
			int rank = board.TakeWhile(r => Convert.ToInt32(r[2]) >= Convert.ToInt32(row[2])).Count();
			board.Insert(rank, row);
			if (board.Count > 100)
			{
				board.RemoveAt(100);
			}
			return "success\t0\tScore saved at rank " + (rank + 1) + ".";
		}

		private string GetHighScores(Dictionary<string, string> p)
		{
			List<string[]> board;
			if (!m_scores.TryGetValue(Get(p, "layout"), out board))
			{
				board = new List<string[]>();
			}
			StringBuilder answer = new StringBuilder("success\t0\t" + board.Count + "\n");
			foreach (string[] row in board)
			{
				answer.Append(string.Join("\t", row) + "\n");
			}
			return answer.ToString();
		}

		private string SessionUser(Dictionary<string, string> p)
		{
			string[] session;
			if (m_sessions.TryGetValue(Get(p, "session_key"), out session) && session[1] == Get(p, "session_secret"))
			{
				return session[0];
			}
			return null;
		}

		private string Session(Dictionary<string, string> p)
		{
			string uid;
			if (!m_tokens.TryGetValue(Get(p, "auth_token"), out uid))
			{
				return Error(100, "Invalid auth token");
			}
			m_tokens.Remove(Get(p, "auth_token"));
			string key = Guid.NewGuid().ToString("N");
			string secret = Guid.NewGuid().ToString("N");
			m_sessions[key] = new string[] { uid, secret };
			return "{\"session_key\":\"" + key + "\",\"uid\":" + uid + ",\"secret\":\"" + secret + "\",\"expires\":0}";
		}

		private string Challenge(Dictionary<string, string> p)
		{
			string uid = Get(p, "uid");
			List<string[]> open;
			switch (Get(p, "action"))
			{
				case "send":
					foreach (string to in Get(p, "to").Split(','))
					{
						if (!m_challenges.TryGetValue(to, out open))
						{
							open = m_challenges[to] = new List<string[]>();
						}
						open.Add(new string[] { Get(p, "name"), Get(p, "score"), Get(p, "seed"), Get(p, "layout") });
					}
					return "success\t0\tChallenge sent.";
				case "get":
					if (m_challenges.TryGetValue(uid, out open) && open.Count > 0)
					{
						return "success\t0\t" + open.Count + "\t" + string.Join("\t", open[open.Count - 1]);
					}
					return "success\t0\t0";
				case "done":
					if (m_challenges.TryGetValue(uid, out open) && open.Count > 0)
					{
						open.RemoveAt(open.Count - 1);
					}
					return "success\t0\tChallenge done.";
			}
			return "failure\t0\tNo such action.";
		}

		private string AutoLogin(Dictionary<string, string> p)
		{
			string nickname = Get(p, "nickname");
			string[] stored;
			switch (Get(p, "action"))
			{
				case "store":
					m_autoLogins[nickname] = new string[] { Get(p, "session_key"), Get(p, "uid"), Get(p, "secret") };
					return "success\t0\tStored.";
				case "get":
					if (m_autoLogins.TryGetValue(nickname, out stored))
					{
						return "success\t0\t1\t" + string.Join("\t", stored);
					}
					return "failure\t0\tNo stored login for " + nickname + ".";
			}
			return "failure\t0\tNo such action.";
		}
	}
}
