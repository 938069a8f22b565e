/*
 * Opens the tutorial, the help screens, the About screen and the options through the front-page
 * drawer buttons, and checks the GameStatus flags each one sets and clears. Each test first clicks
 * at (10,10) before the drawer buttons. A click near the bottom-left corner, at (10,590), closes
 * the open screen. The About tests read or write an adinfo.txt file next to the test binaries. The
 * sound test checks both flags that silence the game, then confirms that a card click produces no
 * native output.
 */
using System.Drawing;
using System.IO;
using Xunit;

namespace _52Pickup.Tests
{
	public class HelpTests : GameTest
	{
		private static Point Inside(Rectangle p_r)
		{
			// The point lies 5 px inside the button's top-left corner, so the click lands on the
			// button and not on its edge.
			return new Point(p_r.X + 5, p_r.Y + 5);
		}

		[Fact]
		public void TheTutorialsPointerSelectsAndItsPagesAdvanceToTheEnd()
		{
			TestScreen screen = Start();
			screen.ClickAt(new Point(10, 10));
			screen.ClickAt(Inside(coors.drBtnFPHelpTutorial));
			// The tutorial deals a full 52-card table and starts on page 1.
			Assert.Equal(GameStates.TUTORIAL, GameStatus.state);
			Assert.Equal(1, GameStatus.tutorialPage);
			Assert.Equal(52, screen.m_pile.FilledCount);

			// the pointer arrives, rests, and the table takes its selection; then it moves on
			Assert.True(screen.RunUntil(() => screen.m_tutorial.pointerPosition.X != -1));
			Assert.True(screen.RunUntil(() => screen.m_animationManager.running));

			// Any click on the table advances a page. The click after page 3 ends the tutorial,
			// returns the game to JUST_OPENED and makes Run report DONE.
			screen.ClickAt(new Point(400, 300));
			Assert.Equal(2, GameStatus.tutorialPage);
			screen.ClickAt(new Point(400, 300));
			Assert.Equal(3, GameStatus.tutorialPage);
			screen.ClickAt(new Point(400, 300));
			Assert.Equal(GameStates.JUST_OPENED, GameStatus.state);
			Assert.Equal(TutorialManager.TutorialState.DONE, screen.m_tutorial.Run());
		}

		[Fact]
		public void EachHelpScreenOpensFromItsButtonAndClosesOnAClick()
		{
			TestScreen screen = Start();
			screen.ClickAt(new Point(10, 10));
			screen.ClickAt(Inside(coors.drBtnFPHelpGamePlay));
			Assert.True(GameStatus.showingHelp);
			// The gameplay help, internet help and About screens get one frame before the closing
			// click. The play-phrase help closes without one.
			screen.NextFrame();
			screen.ClickAt(new Point(10, 590));
			Assert.False(GameStatus.showingHelp);

			screen.ClickAt(Inside(coors.drBtnFPHelpPlayPhrase));
			Assert.True(GameStatus.showingPlayPhraseHelp);
			screen.ClickAt(new Point(10, 590));
			Assert.False(GameStatus.showingPlayPhraseHelp);

			screen.ClickAt(Inside(coors.drBtnFPHelpInternet));
			Assert.True(GameStatus.showingInternetHelp);
			screen.NextFrame();
			screen.ClickAt(new Point(10, 590));
			Assert.False(GameStatus.showingInternetHelp);

			screen.ClickAt(Inside(coors.drBtnFPHelpAbout));
			Assert.True(GameStatus.showingAboutScreen);
			// With no adinfo file present, the ad manager has no Info.
			Assert.Null(screen.m_adManager.Info);
			screen.NextFrame();
			screen.ClickAt(new Point(10, 590));
			Assert.False(GameStatus.showingAboutScreen);
		}

		[Fact]
		public void AboutShowsTheDistributorOfAnAdInfoFile()
		{
			string adInfo = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "resources", "adinfo.txt");
			// The tab-separated line gives ID 7 and a company name. The finally block deletes the
			// file so that the null Info expected in the test above still holds.
			File.WriteAllText(adInfo, "7\tAcme Games\thttp://acme.example/\n");
			try
			{
				TestScreen screen = Start();
				screen.ShowAbout();
				screen.NextFrame();
				Assert.Equal("Acme Games", screen.m_adManager.Info["company"]);
				Assert.Equal(7, screen.m_adManager.ID);
			}
			finally
			{
				File.Delete(adInfo);
			}
		}

		[Fact]
		public void SoundOffSilencesTheValidClick()
		{
			TestScreen screen = Start();
			screen.ClickAt(new Point(10, 10));
			screen.ClickAt(Inside(coors.drBtnFPOptions));
			Assert.True(GameStatus.showingOptions);
			screen.NextFrame();
			screen.ClickAt(Inside(coors.drBtnOptionsSoundNo));
			Assert.False(GameStatus.playSound);
			Assert.True(SoundSelector.disabled);
			screen.ClickAt(new Point(10, 590));
			Assert.False(GameStatus.showingOptions);

			screen.DealAndWait();
			int place = screen.Uncovered()[0];
			// With sound off, a valid click produces no native output at all, even though the card
			// is still taken.
			Assert.Equal("", NativeOutput(() => screen.ClickAt(screen.CardPoint(place, true))));
			Assert.Single(screen.m_leftCards);

			screen.ShowOptions();
			// Turning sound back on restores both flags together.
			screen.ClickAt(Inside(coors.drBtnOptionsSoundYes));
			Assert.True(GameStatus.playSound);
			Assert.False(SoundSelector.disabled);
		}
	}
}
