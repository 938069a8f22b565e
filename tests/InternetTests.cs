/*
 * Runs the game's internet features against the in-process GameServer held in the base class's
 * server field. The tests cover sign-up, net high scores, feedback, the version check and what
 * happens when no server answers. Strings queued on screen.answers feed the game's prompts, and
 * anything the game tells the player collects in screen.told. Since the server answers on its own
 * thread, each test waits with RunUntil for the result to appear.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Xunit;

namespace _52Pickup.Tests
{
	public class InternetTests : GameTest
	{
		[Fact]
		public void ANetGamesScoreComesBackAsTheNetTopScore()
		{
			TestScreen screen = Start();
			screen.SetPlayNet(true);
			// A random six-character suffix gives a nickname that no earlier sign-up on the server
			// already holds.
			string nickname = "Ann" + Guid.NewGuid().ToString("N").Substring(0, 6);
			screen.answers.Enqueue(NewPlayer(nickname, "pw"));
			screen.CreatePlayer();
			Assert.True(screen.RunUntil(() => GameStatus.internetNickname == nickname));
			screen.ChooseLayout("Clovers");
			// The 9 and then the 8 of one suit score 21. The net score file must then name the
			// player.
			FinishGame(screen, new Card(2, 9), new Card(2, 8));
			Assert.True(screen.RunUntil(() => File.Exists(GameSetup.scoreFileNet) && File.ReadAllText(GameSetup.scoreFileNet).Contains(nickname)));
			Assert.Empty(screen.told);

			// another player, elsewhere, sees it as the top score on the net
			File.Delete(GameSetup.scoreFileLocal);
			File.Delete(GameSetup.scoreFileNet);
			GameStatus.internetNickname = null;
			TestScreen other = Start();
			other.ChooseLayout("Clovers");
			other.SetPlayNet(true);
			Assert.True(other.RunUntil(() => GameStatus.highScoreNetPlayer == nickname));
			Assert.Equal(21, GameStatus.highScore);
		}

		[Fact]
		public void ANicknameTakenOnTheServerIsRefused()
		{
			string nickname = "Bo" + Guid.NewGuid().ToString("N").Substring(0, 6);
			TestScreen screen = Start();
			screen.SetPlayNet(true);
			screen.answers.Enqueue(NewPlayer(nickname, "one"));
			screen.CreatePlayer();
			Assert.True(screen.RunUntil(() => GameStatus.internetNickname == nickname));

			// A new working directory gives the second screen no saved users. The same nickname
			// with a different password must be refused as taken, and no user is stored.
			Directory.SetCurrentDirectory(Directory.CreateDirectory(Path.Combine(folder, "elsewhere")).FullName);
			TestScreen other = Start();
			other.SetPlayNet(true);
			other.answers.Enqueue(NewPlayer(nickname, "two"));
			other.CreatePlayer();
			Assert.True(other.RunUntil(() => other.told.Count > 0));
			Assert.Contains("taken", other.told[0]);
			Assert.Empty(other.m_users.UserHash);
		}

		[Fact]
		public void FeedbackIsSentAndAnEmptyMessageIsRefused()
		{
			TestScreen screen = Start();
			// An empty message is refused at once, before any call goes out, so told[0] is checked
			// without waiting.
			screen.answers.Enqueue("");
			screen.SendFeedback();
			Assert.Equal("The feedback message is empty.", screen.told[0]);

			screen.answers.Enqueue("More layouts, please");
			screen.SendFeedback();
			Assert.True(screen.RunUntil(() => screen.told.Count == 2));
			Assert.Contains("Thank you", screen.told[1]);
			Assert.Contains(": More layouts, please", string.Join("\n", server.Feedback));
		}

		[Fact]
		public void ANewerVersionIsReported()
		{
			server.NewestVersion = "9.1.0";
			// Starting with the net enabled runs the version check. The finally block restores
			// 1.5.0, the server's default version.
			GameStatus.netEnabled = true;
			try
			{
				TestScreen screen = Start();
				Assert.True(screen.RunUntil(() => screen.told.Count > 0));
				Assert.Contains("9.1.0", screen.told[0]);
				Assert.Contains(InternetSettings.DownloadPage, screen.told[0]);
			}
			finally
			{
				server.NewestVersion = "1.5.0";
			}
		}

		[Fact]
		public void WithNoServerTheFailureIsShownAndTheRetryMinuteWaited()
		{
			// After the server is stopped, the failed call is reported to the player and the
			// connection status shows the failure. A further CallFile then returns the retry-wait
			// message without trying again. The finally block clears the private static
			// timeToNextAttempt so later calls are not held back.
			FieldInfo retry = typeof(InternetConnection).GetField("timeToNextAttempt", BindingFlags.NonPublic | BindingFlags.Static);
			server.Stop();
			server = null;
			try
			{
				TestScreen screen = Start();
				screen.answers.Enqueue("Hello");
				screen.SendFeedback();
				Assert.True(screen.RunUntil(() => screen.told.Count > 0));
				Assert.Contains("failed", screen.told[0]);
				screen.ShowInternetStatus();
				Assert.Contains("Connection failure", screen.told[1]);
				Assert.Contains("Waiting out retry attempt", InternetConnection.CallFile(GameSetup.net_feedbackInGame_CGIFile, new Hashtable()));
			}
			finally
			{
				retry.SetValue(null, new DateTime(0));
			}
		}
	}
}
