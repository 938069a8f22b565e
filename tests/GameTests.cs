/*
 * Plays the card table through a TestScreen from the GameTest base. Each test clicks card places
 * or buttons, runs frames until the animation manager stops or a state is reached, and then checks
 * the pile, the two tricks, the discard pile and the scores and states in GameStatus. Most tests
 * build a known table with TableOf, which deals normally and then swaps in chosen cards, so each
 * Take moves one known card into the left or right trick. Other tests cover repeat deals,
 * shuffling, quitting, pasted phrases and the shipped layouts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Xunit;

namespace _52Pickup.Tests
{
	public class GameTests : GameTest
	{
		/// <summary>
		/// Builds one string of every place's position and card index, so two whole tables compare
		/// in one assertion. It also asserts that each index equals (suit - 1) * 13 + number; for
		/// example, suit 2, number 9 must have index 22.
		/// </summary>
		private static string Table(TestScreen p_screen)
		{
			string table = "";
			for (int i = 0; i < p_screen.m_pile.Count; i++)
			{
				PlaceDesc place = p_screen.m_pile.GetPlace(i);
				Assert.Equal(place.card.index, (place.card.suit - 1) * 13 + place.card.number);
				table += place.xposit + "," + place.yposit + ":" + place.card.index + " ";
			}
			return table;
		}

		/// <summary>
		/// A dealt table whose pile is replaced by these cards, side by side, none covered.
		/// </summary>
		private TestScreen TableOf(params Card[] p_cards)
		{
			TestScreen screen = Start();
			screen.DealAndWait();
			screen.m_pile.Clear();
			for (int i = 0; i < p_cards.Length; i++)
			{
				// Lays out nine cards per row, 70 px apart across and 95 px apart down; for
				// example, i = 10 goes to pile.X + 70, pile.Y + 95. These steps are larger than
				// the 65 by 90 card size used in the layout test, so no card covers another.
				int place = screen.m_pile.AddPlace(coors.pile.X + (i % 9) * 70, coors.pile.Y + (i / 9) * 95);
				screen.m_pile.PutCard(place, p_cards[i]);
			}
			return screen;
		}

		private static void Take(TestScreen p_screen, int p_place, bool p_left)
		{
			// p_left picks the point on the card that sends it to the left trick rather than the
			// right one. The wait fails the test if the animation never stops.
			p_screen.ClickAt(p_screen.CardPoint(p_place, p_left));
			Assert.True(p_screen.RunUntil(() => !p_screen.m_animationManager.running));
		}

		[Fact]
		public void TheSamePhraseAndLayoutDealTheSameTable()
		{
			TestScreen screen = Start();
			screen.DealAndWait();
			string first = Table(screen);
			Assert.Equal(52, screen.m_pile.FilledCount);

			// Redeal must flag a repeating deal and give back exactly the first table. NewDeal
			// must give a different one.
			screen.Redeal();
			Assert.True(GameStatus.repeatingDeal);
			Assert.True(screen.RunUntil(() => GameStatus.state == GameStates.PLAYING));
			Assert.Equal(first, Table(screen));

			screen.NewDeal();
			Assert.True(screen.RunUntil(() => GameStatus.state == GameStates.PLAYING));
			Assert.NotEqual(first, Table(screen));
		}

		[Fact]
		public void AShuffleCanLeaveACardInItsPlace()
		{
			// a fair shuffle keeps some card in its place in most deals
			bool kept = false;
			// For a uniform shuffle, the chance that a deal keeps no card in place is about 1/e,
			// roughly 0.37. The chance that all 20 seeded deals keep none is therefore about 0.37
			// to the 20th power, which is negligible.
			for (int seed = 0; seed < 20; seed++)
			{
				CardDeck deck = new CardDeck();
				deck.Shuffle(new Random(seed));
				for (int place = 1; place <= 52; place++)
				{
					// Pop order is compared with the indexes 1 to 52, so a card counts as kept
					// when its index equals its position in the popped order.
					kept |= deck.Pop().index == place;
				}
			}
			Assert.True(kept);
		}

		[Fact]
		public void ALegalClickMovesTheCardAndAnIllegalOneIsRefused()
		{
			// The first 9 goes onto the empty left trick. The 5 of suit 3 must be refused and stay
			// FILLED on the pile. The valid click and the refused click are told apart by the byte
			// counts in the native output each one produces.
			TestScreen screen = TableOf(new Card(1, 9), new Card(2, 9), new Card(3, 5));
			string valid = NativeOutput(() => Take(screen, 0, true));
			Assert.Contains("844 bytes", valid);
			Assert.Single(screen.m_leftCards);
			Assert.Equal(1, screen.m_leftTrick.FilledCount);

			string invalid = NativeOutput(() => Take(screen, 2, true));
			Assert.Contains("1244 bytes", invalid);
			Assert.Equal(CardState.FILLED, screen.m_pile.GetPlace(2).state);

			Take(screen, 1, false);
			Assert.Single(screen.m_rightCards);
			// Putting one card into an empty trick scores nothing, which matches the 0 for the
			// first card of the help-page example.
			Assert.Equal(0, GameStatus.player1Score);
		}

		[Fact]
		public void ACoveredCardCannotBeTaken()
		{
			TestScreen screen = TableOf(new Card(1, 9), new Card(2, 9));
			// Shifting place 1 only 20 px right of place 0 makes the two cards overlap, and the
			// covered card 0 must not move when clicked.
			screen.m_pile.GetPlace(1).xposit = screen.m_pile.GetPlace(0).xposit + 20;
			Assert.True(screen.m_pile.IsCardOverlapped(0));
			Take(screen, 0, true);
			Assert.Empty(screen.m_leftCards);
		}

		[Fact]
		public void TheHelpPagesExampleScoresAsItSays()
		{
			// the help page's cards, by picture: cardImages[31], [17], [3], [41], ...
			int[] pictures = { 31, 17, 3, 41, 15, 28, 2, 1, 0, 12, 11, 10 };
			Card[] cards = new Card[pictures.Length];
			for (int i = 0; i < pictures.Length; i++)
			{
				// Picture p maps to suit p / 13 + 1 and number p % 13 + 1; for example, 31 gives
				// suit 3, number 6, and 17 gives suit 2, number 5.
				cards[i] = new Card(pictures[i] / 13 + 1, pictures[i] % 13 + 1);
			}
			TestScreen screen = TableOf(cards);
			// These are the points for each take. The running total is checked after every click
			// and ends at 211. The trick's score must equal the player's, and a run count of 12
			// means every card continued the run.
			int[] expected = { 0, 6, 7, 8, 14, 15, 16, 27, 28, 29, 30, 31 };
			int total = 0;
			for (int i = 0; i < cards.Length; i++)
			{
				Take(screen, i, true);
				total += expected[i];
				Assert.Equal(total, GameStatus.player1Score);
			}
			Assert.Equal(total, GameStatus.trick1Score);
			Assert.Equal(12, GameStatus.leftTrickRunCount);
		}

		[Fact]
		public void AFullTrickTakesNoMoreAndKeepsItsBottomCardWhenCalled()
		{
			List<Card> cards = new List<Card>();
			for (int number = 13; number >= 1; number--)
			{
				// number % 2 + 1 alternates the suits: odd numbers get suit 2 and even numbers get
				// suit 1. This puts King to Ace at places 0 to 12, with a King of suit 3 at place
				// 13 and a Queen of suit 4 at place 14.
				cards.Add(new Card(number % 2 + 1, number));
			}
			cards.Add(new Card(3, 13));
			cards.Add(new Card(4, 12));
			TestScreen screen = TableOf(cards.ToArray());
			for (int i = 0; i < 13; i++)
			{
				Take(screen, i, true);
			}
			// A trick holding 13 cards is full, so the King at place 13 is refused and stays on
			// the pile.
			Take(screen, 13, true);
			Assert.Equal(13, screen.m_leftCards.Count);
			Assert.Equal(CardState.FILLED, screen.m_pile.GetPlace(13).state);

			// Clicking the trick box calls the trick. Twelve cards go to the discard pile, and the
			// Ace, which was taken last, stays as the only card in slot 0. The trick score returns
			// to 0.
			screen.ClickAt(new Point(coors.trickbox1.X + 10, coors.trickbox1.Y + 10));
			Assert.True(screen.RunUntil(() => !screen.m_animationManager.running));
			Assert.Equal(12, screen.m_discard.FilledCount);
			Assert.Single(screen.m_leftCards);
			Assert.Equal(1, screen.m_leftCards[0].number);
			Assert.Equal(screen.m_leftCards[0].index, screen.m_leftTrick.GetPlace(0).card.index);
			Assert.Equal(0, GameStatus.trick1Score);

			// the run goes on: a King above the Ace is a straight with 13 cards in the run
			int before = GameStatus.player1Score;
			Take(screen, 13, true);
			Assert.Equal(before + 5 + 13, GameStatus.player1Score);
		}

		[Fact]
		public void CallingAPartFullTrickEndsItsRun()
		{
			// The 9 and then the 8 of suit 1 in the right trick score 21. Calling the trick then
			// discards both cards, empties it and zeroes trick2Score.
			TestScreen screen = TableOf(new Card(1, 9), new Card(1, 8), new Card(2, 8));
			Take(screen, 0, false);
			Take(screen, 1, false);
			Assert.Equal(21, GameStatus.trick2Score);

			screen.ClickAt(new Point(coors.trickbox2.X + 10, coors.trickbox2.Y + 10));
			Assert.True(screen.RunUntil(() => !screen.m_animationManager.running));
			Assert.Equal(2, screen.m_discard.FilledCount);
			Assert.Empty(screen.m_rightCards);
			Assert.Equal(0, GameStatus.trick2Score);

			Take(screen, 2, false);
			// The 8 of suit 2 starts a fresh run in the empty trick and adds nothing, so the
			// player still has 21.
			Assert.Equal(21, GameStatus.player1Score);
		}

		[Fact]
		public void AnEmptyPileEndsTheGameWithItsScore()
		{
			TestScreen screen = TableOf(new Card(1, 9), new Card(1, 8));
			Take(screen, 0, true);
			Assert.Equal(GameStates.PLAYING, GameStatus.state);
			// ClickAt is used instead of Take because the test waits for GAME_OVER, not for the
			// animation to stop. Taking the last card empties the pile, and the 21 from the 9 and
			// 8 must appear in the message.
			screen.ClickAt(screen.CardPoint(1, true));
			Assert.True(screen.RunUntil(() => GameStatus.state == GameStates.GAME_OVER));
			Assert.Contains("21", GameStatus.gameOverMessage);
			Assert.True(GameStatus.showingGameOverMessage);
		}

		[Fact]
		public void QuitGameAsksThenSwipesTheCardsOff()
		{
			TestScreen screen = Start();
			screen.DealAndWait();
			screen.ToggleDrawer(screen.m_playDrawer);
			// The exit button in the play drawer only asks for confirmation. Clicking No closes
			// the box and leaves the game PLAYING.
			screen.ClickAt(new Point(coors.drBtnExit.X + 5, coors.drBtnExit.Y + 5));
			Assert.True(GameStatus.showingYesNoMsgBox);

			screen.ClickAt(new Point(coors.msgBoxNo.X + 45, coors.msgBoxNo.Y + 5));
			Assert.False(GameStatus.showingYesNoMsgBox);
			Assert.Equal(GameStates.PLAYING, GameStatus.state);

			screen.QuitGame();
			// Clicking Yes first enters SWIPING and then returns to JUST_OPENED with no cards left
			// on the pile.
			screen.ClickAt(new Point(coors.msgBoxYes.X + 5, coors.msgBoxYes.Y + 5));
			Assert.Equal(GameStates.SWIPING, GameStatus.state);
			Assert.True(screen.RunUntil(() => GameStatus.state == GameStates.JUST_OPENED));
			Assert.Equal(0, screen.m_pile.FilledCount);
		}

		[Fact]
		public void APastedPhraseIsKeptOnlyWhenItVerifies()
		{
			TestScreen screen = Start();
			// Surrounding spaces are trimmed before the phrase is kept. A phrase that does not
			// verify leaves seedName unchanged and tells the player exactly once.
			screen.PastePhrase(" happy red fox ");
			Assert.Equal("happy red fox", screen.m_seedManager.seedName);

			screen.PastePhrase("nasty words here");
			Assert.Equal("happy red fox", screen.m_seedManager.seedName);
			Assert.Single(screen.told);
		}

		[Fact]
		public void EachShippedLayoutPlacesTheDeckInsideThePile()
		{
			TestScreen screen = Start();
			// Each row of pileLists holds a name in column 0 and layout data in column 1. Every
			// layout must prescribe at least 52 points. Except for Random, each of the first 52
			// points must fit a 65 by 90 card inside a pile rectangle at origin (0,0), so the
			// points are relative to the pile.
			Assert.Equal(8, GameStatus.pileLists.GetLength(0));
			for (int i = 0; i < 8; i++)
			{
				LayoutReader layout = new LayoutReader(GameStatus.pileLists[i, 1], new Random(1));
				Assert.True(layout.PrescribedPoints >= 52);
				Point[] points = layout.GetAllPoints();
				for (int p = 0; p < 52 && GameStatus.pileLists[i, 0] != "Random"; p++)
				{
					Assert.True(new Rectangle(0, 0, coors.pile.Width, coors.pile.Height).Contains(new Rectangle(points[p], new Size(65, 90))), GameStatus.pileLists[i, 0] + " " + points[p]);
				}
			}
			screen.m_layoutChooser.IsButtonPushed(new Point(coors.drBtnFPLayoutTracks.X + 5, coors.drBtnFPLayoutTracks.Y + 5));
			Assert.Equal("Tracks", GameStatus.pileName);
			screen.DealAndWait();
			// After Tracks is chosen through the layout chooser, the first card lands at pile.X +
			// 40, which shows that the layout points are offset by the pile's position.
			Assert.Equal(coors.pile.X + 40, screen.m_pile.GetPlace(0).xposit);
		}
	}
}
