/*
 * Tests that end a game and read the score file back through ScoreBoard, and that create, switch
 * and remove players through the test screen and UserFile. Each test starts from Start(), queues
 * dialog answers in screen.answers ahead of the call that consumes them, and then checks both the
 * files on disk and the shared GameStatus fields. The score tests cover a saved rank, a full board
 * that turns a low score away, and a broken file that must stay untouched. The player tests cover
 * the stored user file, refused nicknames and what a second Start() restores.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using Xunit;

namespace _52Pickup.Tests
{
	public class ScoreAndPlayerTests : GameTest
	{
		[Fact]
		public void AFinishedGameIsSavedAtItsRankAndBecomesTheTopScore()
		{
			TestScreen screen = Start();
			screen.answers.Enqueue(NewPlayer("Ann", "secret"));
			screen.CreatePlayer();
			// The seed phrase is captured before the game ends so the saved row can be matched to
			// this deal.
			string phrase = screen.m_seedManager.seedName;
			FinishGame(screen, new Card(1, 9), new Card(1, 8));

			ScoreBoard board = new ScoreBoard(GameSetup.scoreFileLocal, "Original");
			board.LoadBoard();
			Assert.Equal("21", board.boardRows[0]["score"]);
			Assert.Equal("Ann", board.boardRows[0]["nickname"]);
			Assert.Equal("Lyon", board.boardRows[0]["location"]);
			Assert.Equal(phrase, board.boardRows[0]["seed"]);
			// As the only row, the new score takes rank 1 and also becomes the high score and
			// scoreID in GameStatus.
			Assert.Equal(21, GameStatus.highScore);
			Assert.Equal(1, GameStatus.scoreID);

			// the same deal again, from the row
			screen.m_seedManager.MakeNewPhrase();
			// MakeNewPhrase has just replaced the current seed, so getting the old phrase back
			// proves PlayScoreRow takes it from the row before it starts dealing.
			screen.PlayScoreRow(board.boardRows[0]);
			Assert.Equal(phrase, screen.m_seedManager.seedName);
			Assert.Equal(GameStates.DEALING, GameStatus.state);
		}

		[Fact]
		public void AScoreTooLowForAFullBoardIsNotSaved()
		{
			StringBuilder xml = new StringBuilder("<scores><board name=\"Original\">");
			// Fills the board with 100 ranks, all scoring 50, so the score this game reaches has
			// no rank left to take.
			for (int i = 1; i <= 100; i++)
			{
				xml.Append("<rank position=\"" + i + "\"><nickname>Bo</nickname><location>Oslo</location><score>50</score><seed>happy red fox</seed><date>0</date></rank>");
			}
			File.WriteAllText(GameSetup.scoreFileLocal, xml.Append("</board></scores>").ToString());
			TestScreen screen = Start();
			FinishGame(screen, new Card(1, 9), new Card(1, 8));

			ScoreBoard board = new ScoreBoard(GameSetup.scoreFileLocal, "Original");
			board.LoadBoard();
			Assert.Equal(100, board.numScores);
			Assert.Equal("50", board.boardRows[99]["score"]);
			// The top score stays at 50 because the new score was never written.
			Assert.Equal(50, GameStatus.highScore);

			// a board given room for one more rank puts the score there
			board.MaxRank = 101;
			// CheckScore returns the rank a score would take: below all 100 rows of 50, a score of
			// 21 lands at 101 once MaxRank allows it.
			Assert.Equal(101, board.CheckScore(21));
		}

		[Fact]
		public void AnUnreadableScoreFileIsLeftAsItIs()
		{
			// The XML stops inside an open rank element, so it cannot be parsed.
			string broken = "<scores><board name=\"Original\"><rank position=\"1\"><nickname>Bo</nickname>";
			File.WriteAllText(GameSetup.scoreFileLocal, broken);
			TestScreen screen = Start();
			FinishGame(screen, new Card(1, 9), new Card(1, 8));
			// Finishing a game must not rewrite a score file that could not be read.
			Assert.Equal(broken, File.ReadAllText(GameSetup.scoreFileLocal));

			// ResetBoardScores reports false on the unreadable file and leaves it exactly as it
			// was.
			Assert.False(new ScoreBoard(GameSetup.scoreFileLocal, "Original").ResetBoardScores("Original"));
			Assert.Equal(broken, File.ReadAllText(GameSetup.scoreFileLocal));
		}

		[Fact]
		public void PlayersAreCreatedChangedAndRemoved()
		{
			TestScreen screen = Start();
			Assert.True(GameStatus.showingFirstTime);
			screen.answers.Enqueue(NewPlayer("Ann", "secret"));
			screen.CreatePlayer();
			screen.answers.Enqueue(NewPlayer("Bo", "secret"));
			screen.CreatePlayer();
			Assert.Equal("Bo", GameStatus.internetNickname);
			Assert.Equal("secret", GameStatus.internetPassword);
			UserFile users = new UserFile();
			users.LoadUsers(InternetSettings.LocalUserFile);
			Assert.Equal(2, users.UserHash.Count);
			// WriteUsers succeeds on the loaded set, and the location read next comes from the
			// stored record.
			Assert.True(users.WriteUsers(InternetSettings.LocalUserFile));
			Assert.Equal("Lyon", users.UserValue("Ann", "location"));

			// The second item chooses whether the named player is removed; false only switches the
			// current player to Ann.
			screen.answers.Enqueue(new object[] { "Ann", false });
			screen.ChangePlayer();
			Assert.Equal("Ann", GameStatus.internetNickname);

			// Removing Bo leaves Ann as the current nickname.
			screen.answers.Enqueue(new object[] { "Bo", true });
			screen.ChangePlayer();
			users.LoadUsers(InternetSettings.LocalUserFile);
			Assert.Null(users.GetUser("Bo"));
			Assert.Equal("Ann", GameStatus.internetNickname);

			// the next start keeps the player and the layout
			screen.ChooseLayout("Tight");
			// The second Start() reads back what the first run stored, so the first-time screen no
			// longer shows.
			Start();
			Assert.False(GameStatus.showingFirstTime);
			Assert.Equal("Ann", GameStatus.internetNickname);
			Assert.Equal("Tight", GameStatus.pileName);
		}

		[Fact]
		public void AnEmptyOrTakenNicknameIsRefused()
		{
			TestScreen screen = Start();
			screen.answers.Enqueue(NewPlayer("Ann", "secret"));
			screen.CreatePlayer();
			screen.answers.Enqueue(NewPlayer("Ann", "secret"));
			screen.CreatePlayer();
			screen.answers.Enqueue(NewPlayer(" ", "secret"));
			screen.CreatePlayer();
			// Only two messages arrive, for the taken name and the blank one, and the first names
			// the duplicate; only one user is stored.
			Assert.Equal(2, screen.told.Count);
			Assert.Contains("taken", screen.told[0]);
			Assert.Single(screen.m_users.UserHash);
		}
	}
}
