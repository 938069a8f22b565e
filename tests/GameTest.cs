using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using _52Pickup.Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace _52Pickup.Tests
{
	/// <summary>
	/// The game's main window with the player's answers given by the test.
	/// </summary>
	public class TestScreen : MainScreen
	{
		public List<string> told = new List<string>();
		public Queue<object> answers = new Queue<object>();
		public string serialShown;
		public Hashtable friendsOffered;

		protected override void Tell(string p_message) { told.Add(p_message); }
		protected override Hashtable AskNewPlayer() { return (Hashtable)answers.Dequeue(); }
		protected override string AskFeedback() { return (string)answers.Dequeue(); }
		protected override bool[] AskLoginOptions(bool p_autoLogin, bool p_challengeCheck) { return (bool[])answers.Dequeue(); }

		protected override string AskPlayer(string[] p_nicknames, out bool p_remove)
		{
			object[] answer = (object[])answers.Dequeue();
			p_remove = (bool)answer[1];
			return (string)answer[0];
		}

		protected override string AskActivationCode(string p_why, string p_serial)
		{
			serialShown = p_serial;
			return (string)answers.Dequeue();
		}

		protected override string[] AskFriends(Hashtable p_friends)
		{
			friendsOffered = p_friends;
			return (string[])answers.Dequeue();
		}

		/// <summary>
		/// Runs frames until the condition holds; false when it never does.
		/// </summary>
		public bool RunUntil(Func<bool> p_condition)
		{
			DateTime end = DateTime.Now.AddSeconds(20);
			while (!p_condition() && DateTime.Now < end)
			{
				NextFrame();
				System.Threading.Thread.Sleep(1);
			}
			return p_condition();
		}

		public void DealAndWait()
		{
			Play();
			Assert.True(RunUntil(() => GameStatus.state == GameStates.PLAYING));
		}

		/// <summary>
		/// The scene point on a pile card's left or right half.
		/// </summary>
		public Point CardPoint(int p_place, bool p_left)
		{
			PlaceDesc place = m_pile.GetPlace(p_place);
			return new Point(place.xposit + (p_left ? 10 : 50), place.yposit + 45);
		}

		/// <summary>
		/// The uncovered pile places, in place order.
		/// </summary>
		public List<int> Uncovered()
		{
			List<int> places = new List<int>();
			for (int i = 0; i < m_pile.Count; i++)
			{
				if (m_pile.GetPlace(i).state == CardState.FILLED && !m_pile.IsCardOverlapped(i))
				{
					places.Add(i);
				}
			}
			return places;
		}
	}

	/// <summary>
	/// Each test starts the game in a folder of its own, with a fresh trial.
	/// </summary>
	public class GameTest : IDisposable
	{
		internal const string TrialKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\" + MainScreen.trialCompany;
		private static bool hostReady;
		protected static int serverPort;
		protected static GameServer server;
		private string m_oldDirectory;
		protected string folder;
		private List<TestScreen> m_screens = new List<TestScreen>();

		public GameTest()
		{
			if (!hostReady)
			{
				// The machine identity the host supplies (Mono's registry has none), in a registry
				// folder of the test run's own.
				string registry = Path.Combine(Path.GetTempPath(), "52pickup-registry-" + Guid.NewGuid().ToString("N"));
				Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", registry);
				Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\MICROSOFT\WINDOWS\CurrentVersion", "Productid", "TEST-" + Guid.NewGuid().ToString("N").Substring(0, 12));
				// The game's server stand-in, which the game's address setting points at.
				System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
				probe.Start();
				serverPort = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				Properties.Settings.Default["ServerRoot"] = "http://127.0.0.1:" + serverPort + "/cgi-bin/52Pickup";
				hostReady = true;
			}
			if (server == null)
			{
				server = new GameServer();
				server.Start(serverPort);
			}
			using (RegistryKey software = Registry.LocalMachine.OpenSubKey("SOFTWARE", true))
			{
				software.DeleteSubKeyTree(MainScreen.trialCompany, false);
			}
			m_oldDirectory = Directory.GetCurrentDirectory();
			folder = Path.Combine(Path.GetTempPath(), "52pickup-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			Directory.SetCurrentDirectory(folder);
			GameStatus.netEnabled = false;
			GameStatus.playNet = false;
			GameStatus.showingHelp = GameStatus.showingAboutScreen = GameStatus.showingOptions = false;
			GameStatus.showingPlayPhraseHelp = GameStatus.showingInternetHelp = GameStatus.showingLogin = false;
			GameStatus.showingYesNoMsgBox = GameStatus.showingGameOverMessage = false;
			GameStatus.scoreID = 0;
			FacebookAccess.GetInstance().Clear();
		}

		protected static Hashtable NewPlayer(string p_nickname, string p_password)
		{
			Hashtable user = new Hashtable();
			user["nickname"] = p_nickname;
			user["location"] = "Lyon";
			user["email"] = p_nickname + "@mail.example";
			user["yob"] = "1990";
			user["gender"] = "F";
			user["password"] = p_password;
			user["rememberpw"] = "true";
			return user;
		}

		/// <summary>
		/// Deals, then plays a pile of these cards, each to the left trick, to the game's end.
		/// </summary>
		protected static void FinishGame(TestScreen p_screen, params Card[] p_cards)
		{
			p_screen.DealAndWait();
			p_screen.m_pile.Clear();
			for (int i = 0; i < p_cards.Length; i++)
			{
				p_screen.m_pile.PutCard(p_screen.m_pile.AddPlace(200 + i * 100, 100), p_cards[i]);
			}
			for (int i = 0; i < p_cards.Length; i++)
			{
				p_screen.ClickAt(p_screen.CardPoint(i, true));
			}
			Assert.True(p_screen.RunUntil(() => GameStatus.state == GameStates.GAME_OVER));
		}

		protected TestScreen Start()
		{
			TestScreen screen = new TestScreen();
			m_screens.Add(screen);
			return screen;
		}

		public virtual void Dispose()
		{
			foreach (TestScreen screen in m_screens)
			{
				screen.Dispose();
			}
			Directory.SetCurrentDirectory(m_oldDirectory);
			try
			{
				Directory.Delete(folder, true);
			}
			catch (IOException)
			{
			}
		}

		[DllImport("libc")] private static extern int dup(int p_fd);
		[DllImport("libc")] private static extern int dup2(int p_fd, int p_fd2);
		[DllImport("libc")] private static extern int open(string p_path, int p_flags, int p_mode);
		[DllImport("libc")] private static extern int close(int p_fd);

		/// <summary>
		/// What native code prints while p_action runs: the sound stand-in prints each sound.
		/// </summary>
		protected static string NativeOutput(Action p_action)
		{
			string file = Path.GetTempFileName();
			int saved = dup(1);
			int fd = open(file, 0x241, 0x1b6); // O_WRONLY | O_CREAT | O_TRUNC
			dup2(fd, 1);
			close(fd);
			try
			{
				p_action();
			}
			finally
			{
				dup2(saved, 1);
				close(saved);
			}
			string output = File.ReadAllText(file);
			File.Delete(file);
			return output;
		}
	}
}
