/*
 * Checks the first screen: that it is drawn from the loaded images, that a layout drawer takes a
 * pushed button as its selection, and that a valid click's sound reaches the sound output.
 */
using System.Drawing;
using Xunit;

namespace _52Pickup.Tests
{
	public class StartTests : GameTest
	{
		[Fact]
		public void TheStartDrawsTheFrontPageFromTheLoadedImages()
		{
			TestScreen screen = Start();
			Bitmap frame = new Bitmap(screen.ClientSize.Width, screen.ClientSize.Height);
			// DrawToBitmap renders the form's client area into the bitmap so single pixels can be
			// compared.
			screen.DrawToBitmap(frame, new Rectangle(Point.Empty, frame.Size));

			// hills-1.png along the bottom, btn-play.png where the Play button is
			Assert.Equal(Color.FromArgb(0x3c, 0x9a, 0x3c), frame.GetPixel(400, 595));
			// The sampled point lies 5 pixels inside the top-left corner of the Play button's
			// rectangle from coors.
			Assert.Equal(Color.FromArgb(0xff, 0x99, 0x00), frame.GetPixel(coors.drBtnFPPlayFirstTimeWindow.X + 5, coors.drBtnFPPlayFirstTimeWindow.Y + 5));
			Assert.True(GameStatus.showingFirstTime);
		}

		[Fact]
		public void AButtonPushedInAnOpenedRadioDrawerBecomesItsSelection()
		{
			TestScreen screen = Start();
			ButtonDrawerManager manager = new ButtonDrawerManager(new ButtonDrawer[] { screen.m_layoutChooser });
			// The chooser is set as the opened drawer first, so checkPush handles the push inside
			// it.
			manager.Opened = screen.m_layoutChooser;
			Assert.True(manager.checkPush(new Point(coors.drBtnFPLayoutTracks.X + 5, coors.drBtnFPLayoutTracks.Y + 5)));
			Assert.Equal("Tracks", GameStatus.pileName);
			// The button the manager records as pushed must be the very object the chooser holds
			// as selected.
			Assert.Same(manager.whiPushed, screen.m_layoutChooser.Selected);
		}

		[Fact]
		public void AValidClickPlaysItsSoundThroughTheSoundDevice()
		{
			TestScreen screen = Start();
			// NativeOutput captures what the sound layer reports while Play runs.
			string output = NativeOutput(() => SoundSelector.Play(SoundsEvents.PLAYING_PILECLICK_VALID));
			Assert.Contains("plays a RIFF wave", output);
		}
	}
}
