/*
 * Tests of the social login run against the test server held by GameTest: logging in and out, an
 * automatic login restored at the next start, a challenge sent to a friend, and a login that fails
 * once the server is gone. LogIn drives the modal login screen from a WinForms timer. StartAgain
 * clears the FacebookAccess singleton and GameStatus.loggedIn so that Start() behaves like a new
 * run of the program. Players are added through the same queued answers as in the other tests. The
 * singleton's Id and ChallengeData carry state from one simulated run to the next.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace _52Pickup.Tests
{
	public class SocialTests : GameTest
	{
		private static void AddPlayer(TestScreen p_screen, string p_nickname)
		{
			p_screen.answers.Enqueue(NewPlayer(p_nickname, "pw"));
			p_screen.CreatePlayer();
		}

		/// <summary>
		/// Logs in as the player would: the login screen shows, and the player goes on.
		/// </summary>
		private static void LogIn(TestScreen p_screen)
		{
			// p_screen.LogIn waits while the login screen is open, so this timer, whose ticks
			// still arrive through that dialog's message loop, is what closes it.
			Timer goOn = new Timer();
			goOn.Interval = 50;
			goOn.Tick += delegate
			{
				// Checks every 50 ms for an open FacebookLoginScreen, and stops the timer before
				// closing the form so it does not fire again.
				foreach (Form form in Application.OpenForms)
				{
					if (form is FacebookLoginScreen)
					{
						goOn.Stop();
						form.DialogResult = DialogResult.OK;
						break;
					}
				}
			};
			goOn.Start();
			p_screen.LogIn();
			goOn.Dispose();
		}

		/// <summary>
		/// A new start of the game, as another run of the program.
		/// </summary>
		private TestScreen StartAgain()
		{
			// Without clearing the singleton and the loggedIn flag, the previous session would
			// still be in memory and the restore at start would never be exercised.
			FacebookAccess.GetInstance().Clear();
			GameStatus.loggedIn = false;
			return Start();
		}

		[Fact]
		public void LoggingInShowsTheNameAndLoggingOutEndsTheSession()
		{
			TestScreen screen = Start();
			AddPlayer(screen, "Ann");
			LogIn(screen);
			FacebookAccess fa = FacebookAccess.GetInstance();
			// The screen's messages are put into the failure text, so a failed login explains
			// itself.
			Assert.True(fa.LoggedIn, string.Join("|", screen.told));
			// The test server names each user "Player " followed by the user's id.
			Assert.Equal("Player " + fa.Id, fa.FacebookUserName);
			Assert.True(GameStatus.showingLogin);
			Assert.Equal("true", screen.m_users.UserValue("Ann", "fbuser"));
			screen.NextFrame();

			screen.LogOut();
			Assert.False(fa.LoggedIn);
			Assert.Equal("", fa.FacebookUserName);
		}

		[Fact]
		public void AnAutoLoginIsRestoredAtTheNextStartUnlessItsSessionIsGone()
		{
			TestScreen screen = Start();
			AddPlayer(screen, "Ann");
			LogIn(screen);
			string id = FacebookAccess.GetInstance().Id;
			// These are the answers for the dialog the click below opens; afterwards fbautologin
			// is stored as true for Ann.
			screen.answers.Enqueue(new bool[] { true, false });
			screen.ClickAt(new System.Drawing.Point(300, 250));
			Assert.True(GameStatus.showingLogin);
			Assert.Equal("true", screen.m_users.UserValue("Ann", "fbautologin"));

			StartAgain();
			Assert.True(FacebookAccess.GetInstance().LoggedIn);
			Assert.Equal(id, FacebookAccess.GetInstance().Id);

			// once the session has ended on the server, the stored one no longer logs in
			FacebookAccess.GetInstance().Logout();
			StartAgain();
			Assert.False(FacebookAccess.GetInstance().LoggedIn);
		}

		[Fact]
		public void AChallengeReachesTheFriendAndSetsTheScoreToBeat()
		{
			TestScreen screen = Start();
			AddPlayer(screen, "Bo");
			LogIn(screen);
			string bo = FacebookAccess.GetInstance().Id;
			// Bo's options are stored while Bo is the current player, so they can apply when Bo is
			// current again at a later start.
			screen.SetLoginOptions(true, true);

			// Clearing drops Bo's session from memory so that Ann can log in as a second user.
			FacebookAccess.GetInstance().Clear();
			AddPlayer(screen, "Ann");
			LogIn(screen);
			screen.ClickAt(new System.Drawing.Point(10, 590));
			Assert.False(GameStatus.showingLogin);
			screen.ChooseLayout("Tracks");
			string phrase = screen.m_seedManager.seedName;
			string ann = FacebookAccess.GetInstance().Id;
			// Bo's id is queued as the friend to challenge when the game ends.
			screen.answers.Enqueue(new string[] { bo });
			FinishGame(screen, new Card(3, 9), new Card(3, 8));
			Assert.Equal("Player " + bo, screen.friendsOffered[bo]);
			// The feed text carries the score, the layout and the seed phrase of the finished
			// game.
			Assert.Contains("scored 21 on Tracks with " + phrase, string.Join("\n", server.Feeds));

			// Bo starts again, logged in by the stored session, and is challenged
			screen.answers.Enqueue(new object[] { "Bo", false });
			// Switching to Bo and choosing another layout means the layout and seed checked after
			// the restart can only come from the challenge.
			screen.ChangePlayer();
			screen.ChooseLayout("Frame");
			TestScreen bos = StartAgain();
			FacebookChallengeData challenge = FacebookAccess.GetInstance().ChallengeData;
			Assert.True(challenge.active);
			Assert.Equal(21, challenge.score);
			Assert.Equal(bo, FacebookAccess.GetInstance().Id);
			Assert.Equal("Player " + ann, challenge.challengerName);
			Assert.Equal(phrase, bos.m_seedManager.seedName);
			Assert.Equal("Tracks", GameStatus.pileName);
			bos.NextFrame();
		}

		[Fact]
		public void ARefusedLoginLeavesTheGameLoggedOut()
		{
			// The private static timeToNextAttempt is reached by reflection so the finally block
			// can reset it, leaving no wait from this failed attempt for the tests that follow.
			FieldInfo retry = typeof(InternetConnection).GetField("timeToNextAttempt", BindingFlags.NonPublic | BindingFlags.Static);
			TestScreen screen = Start();
			AddPlayer(screen, "Ann");
			// With the server stopped, the login attempt cannot succeed.
			server.Stop();
			server = null;
			try
			{
				LogIn(screen);
				Assert.False(FacebookAccess.GetInstance().LoggedIn);
				Assert.Contains("log in failed", screen.told[0]);
				Assert.False(GameStatus.showingLogin);
			}
			finally
			{
				retry.SetValue(null, new DateTime(0));
			}
		}
	}
}
