/*
 * Runs the game's single window. The constructor loads the pictures, the layouts, the buttons, the
 * players and the settings in a fixed order. A timer then calls NextFrame at GameSetup.FPS, and
 * each frame advances GameStatus.state, draws the front page or the table with its overlays, and
 * hands finished Internet answers to their callbacks. Clicks are routed by ClickAt through the
 * message box, the overlays, the tutorial, the table and the front page, in that order. A card's
 * flight is an AOActiveData kept in m_moves under its animation id: the card leaves its start
 * place at once and reaches its destination only when CardArrived fires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace _52Pickup
{
	/// <summary>
	/// The main window. It loads the pictures, creates the view, the table, the buttons and the
	/// animation manager, runs one frame per timer tick, and carries out the player's clicks by
	/// the rules of play.
	/// </summary>
	public class MainScreen : Form
	{
		/// <summary>
		/// Length of the trial, handed to TrialManager together with trialCompany.
		/// </summary>
		internal const int trialDays = 30;
		internal const string trialCompany = "ValviRen";
		/// <summary>
		/// A trick holds at most 13 cards, in places laid out top to bottom trickStep pixels apart,
		/// so place 12 sits 252 pixels below place 0.
		/// </summary>
		private const int trickPlaces = 13;
		private const int trickStep = 21;

		internal GameImages m_gameImages;
		internal Draw52Pickup m_draw;
		internal AnimationManager m_animationManager;
		private Timer m_frameTimer;
		internal SeedManager m_seedManager = new SeedManager();
		internal TrialManager m_trial;
		internal UserFile m_users = new UserFile();
		internal AdManager m_adManager;
		internal TutorialManager m_tutorial = new TutorialManager();

		// the table
		internal ScreenPositions m_pile = new ScreenPositions(PILE_IDS.pile);
		/// <summary>
		/// ClearTable gives each trick pile its 13 places again every time it empties it.
		/// </summary>
		internal ScreenPositions m_leftTrick = new ScreenPositions(PILE_IDS.leftTrick);
		internal ScreenPositions m_rightTrick = new ScreenPositions(PILE_IDS.rightTrick);
		internal ScreenPositions m_discard = new ScreenPositions(PILE_IDS.discard);
		/// <summary>
		/// The cards of each trick in the order they were added. They are kept apart from the
		/// on-screen places, so Fits and Points can judge a card while earlier cards are still in
		/// the air.
		/// </summary>
		internal List<Card> m_leftCards = new List<Card>();
		internal List<Card> m_rightCards = new List<Card>();
		/// <summary>
		/// Scene point that every dealt card starts its flight from.
		/// </summary>
		private Point m_sourcePoint = new Point(360, 610);
		/// <summary>
		/// The shuffled deck as dealt: card i belongs to pile place i.
		/// </summary>
		private Card[] m_dealCards;
		/// <summary>
		/// Flights in progress, keyed by the animation's completionInfo. CardArrived looks each
		/// move up here, so clearing the map makes any later arrival do nothing.
		/// </summary>
		private Dictionary<int, AOActiveData> m_moves = new Dictionary<int, AOActiveData>();
		/// <summary>
		/// Ids below CardDropAnimationData.maxCards are the deal's slot numbers. Other moves count
		/// up from maxCards, so CardArrived can tell a deal drop from any other flight by its id
		/// alone.
		/// </summary>
		private int m_nextMoveId = CardDropAnimationData.maxCards;

		// the buttons
		internal ButtonDrawer m_frontPage;
		internal RadiobuttonDrawer m_layoutChooser;
		internal ButtonDrawer m_firstTimeButtons;
		internal ButtonDrawer m_drawerTabs;
		internal ButtonDrawerManager m_drawerManager;
		internal ButtonDrawer m_playDrawer;
		internal ButtonDrawer m_highScoreDrawer;
		internal ButtonDrawer m_internetDrawer;
		internal ButtonDrawer m_helpDrawer;
		internal ButtonDrawer m_optionsDrawer;
		internal ButtonDrawer m_msgBoxButtons;
		internal ChoiceButtonDrawer m_soundChoice;
		private DrawerButton m_soundYes;
		private DrawerButton m_soundNo;
		/// <summary>
		/// The action the message box's yes button runs; ShowYesNoMsgBox sets it.
		/// </summary>
		private DrawButtonEvent m_msgBoxYesEvent;

		/// <summary>
		/// What the pointer is over on the table. It is reset on each mouse move and drawn as
		/// shading only while playing.
		/// </summary>
		private HooverShaderData m_hooverShaderData;
		/// <summary>
		/// 0 for none, 6 over the main menu's yes area, 7 over its no area; DrawMainMenu gets it
		/// every frame.
		/// </summary>
		private int m_mainMenuHighlight;
		/// <summary>
		/// Nickname of the current player, or "" when there is none.
		/// </summary>
		internal string m_currentUser = "";

		public MainScreen()
		{
			Text = Application.ProductName;
			ClientSize = new Size(GameSetup.minimalWindowSizeX, GameSetup.minimalWindowSizeY);
			MinimumSize = SizeFromClientSize(ClientSize);
			StartPosition = FormStartPosition.CenterScreen;
			// The form neither erases nor paints its own background; every pixel comes from the
			// frame drawn in OnPaint and NextFrame.
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.Opaque, true);
			// Keys reach the form before any control, so Ctrl+V always arrives at OnKeyDown.
			KeyPreview = true;

			// GameStatus is shared static state, so it is set before anything reads it.
			// internetResultsQueue is synchronized so that it can take items from more than one
			// thread.
			GameStatus.state = GameStates.JUST_OPENED;
			GameStatus.surfaceSize = ClientSize;
			GameStatus.internetResultsQueue = Queue.Synchronized(new Queue());
			GameStatus.netFileTimeStamp = new Hashtable();
			GameStatus.iniFile = Path.Combine(GameSetup.dataDirectory, "52Pickup.ini");
			GameStatus.playSound = true;
			SoundSelector.disabled = false;

			// The order matters. Draw52Pickup takes m_gameImages, so the images load first.
			// LoadSettings needs the layout texts, the layout chooser, the sound buttons, the
			// users and m_draw. AutoLogin needs the current player that LoadSettings sets.
			LoadImages();
			m_adManager = new AdManager();
			m_draw = new Draw52Pickup(this, ref m_gameImages);
			m_animationManager = new AnimationManager(GameSetup.FPS);
			LoadPileLists();
			CreateButtons();
			SoundSelector.Load();
			m_seedManager.MakeNewPhrase();

			LoadUsers();
			LoadSettings();
			CheckTrial();

			// The timer starts only after everything NextFrame uses exists. 1000 / FPS is the
			// interval in milliseconds, for example 40 at 25 frames a second.
			m_frameTimer = new Timer();
			m_frameTimer.Interval = 1000 / GameSetup.FPS;
			m_frameTimer.Tick += delegate(object p_sender, EventArgs p_e) { NextFrame(); };
			m_frameTimer.Start();
			CheckVersion();
			AutoLogin();
		}

		#region Start

		/// <summary>
		/// Fills every GameImages field that GameSetup names a file for, and the 52 cards.
		/// </summary>
		private void LoadImages()
		{
			ResourceLoader rl = new ResourceLoader();
			GameImages gi = new GameImages();
			gi.highScoreBackground = rl.LoadBitmap("high-score-background.png");
			gi.trickScoreDigits = rl.LoadBitmap(GameSetup.scoreDigitsBMP);
			gi.bottomHillBMP = rl.LoadBitmap(GameSetup.bottomHillBMP);
			gi.bottomHillOverlapBMP = rl.LoadBitmap(GameSetup.bottomHillOverlapBMP);
			gi.topPanelBMP = rl.LoadBitmap(GameSetup.topPanelBMP);
			gi.darkSkyBMP = rl.LoadBitmap(GameSetup.darkSkyBMP);
			gi.mousePointerBMP = rl.LoadBitmap(GameSetup.mousePointerBMP);
			gi.tutorialBackgroundBMP = rl.LoadBitmap(GameSetup.tutorialBackgroundBMP);
			gi.moreEnjoyableBMP = rl.LoadBitmap(GameSetup.moreEnjoyableBMP);
			gi.pickupTitleBMP = rl.LoadBitmap(GameSetup.pickupTitleBMP);
			gi.rainbowBMP = rl.LoadBitmap(GameSetup.rainbowBMP);
			gi.facebookLogo28x28BMP = rl.LoadBitmap(GameSetup.facebookLogo28x28);
			gi.networkBubbleBMP = rl.LoadBitmap(GameSetup.networkBubble);
			gi.layoutBMP = rl.LoadBitmap(GameSetup.layoutBMP);
			gi.drbtnPlayBMP = rl.LoadBitmap(GameSetup.drbtnPlayBMP);
			gi.playInternetBMP = rl.LoadBitmap(GameSetup.playInternetBMP);
			gi.noXBMP = rl.LoadBitmap(GameSetup.noXBMP);
			gi.yesCheckBMP = rl.LoadBitmap(GameSetup.yesCheckBMP);
			gi.noCheckSmallBMP = rl.LoadBitmap(GameSetup.noCheckSmallBMP);
			gi.yesCheckSmallBMP = rl.LoadBitmap(GameSetup.yesCheckSmallBMP);
			gi.optionsScreenBMP = rl.LoadBitmap(GameSetup.optionsScreen);
			gi.drbtnPlayDrawerBMP = rl.LoadBitmap(GameSetup.drbtnPlayDrawerBMP);
			gi.drbtnHighsDrawerBMP = rl.LoadBitmap(GameSetup.drbtnHighsDrawerBMP);
			gi.drbtnInternetDrawerBMP = rl.LoadBitmap(GameSetup.drbtnInternetDrawerBMP);
			gi.drbtnHelpDrawerBMP = rl.LoadBitmap(GameSetup.drbtnHelpDrawerBMP);
			gi.drbtnOptionsDrawerBMP = rl.LoadBitmap(GameSetup.drbtnOptionsDrawerBMP);
			gi.drbtnRedealBMP = rl.LoadBitmap(GameSetup.drbtnRedealBMP);
			gi.drbtnNewDealBMP = rl.LoadBitmap(GameSetup.drbtnNewDealBMP);
			gi.drbtnLayoutBMP = rl.LoadBitmap(GameSetup.drbtnLayoutBMP);
			gi.drbtnQuitGameBMP = rl.LoadBitmap(GameSetup.drbtnQuitGameBMP);
			gi.drbtnLocalHighsBMP = rl.LoadBitmap(GameSetup.drbtnLocalHighsBMP);
			gi.drbtnInternetHighsBMP = rl.LoadBitmap(GameSetup.drbtnInternetHighsBMP);
			gi.drbtnHelpTutorialBMP = rl.LoadBitmap(GameSetup.drbtnHelpTutorialBMP);
			gi.drbtnHelpAboutBMP = rl.LoadBitmap(GameSetup.drbtnHelpAboutBMP);
			gi.drbtnHelpGamePlayBMP = rl.LoadBitmap(GameSetup.drbtnHelpGamePlayBMP);
			gi.drbtnHelpInternetBMP = rl.LoadBitmap(GameSetup.drbtnHelpInternetBMP);
			gi.drbtnHelpPlayPhraseBMP = rl.LoadBitmap(GameSetup.drbtnHelpPlayPhraseBMP);
			gi.drbtnFPFeedbackBMP = rl.LoadBitmap(GameSetup.drbtnFPFeedbackBMP);
			gi.drbtnFPOptionsBMP = rl.LoadBitmap(GameSetup.drbtnFPOptionsBMP);
			gi.drbtnCreatePlayerBMP = rl.LoadBitmap(GameSetup.drbtnCreatePlayerBMP);
			gi.drbtnChangePlayerBMP = rl.LoadBitmap(GameSetup.drbtnChangePlayerBMP);
			gi.drbtnLogInBMP = rl.LoadBitmap(GameSetup.drbtnLogInBMP);
			gi.drbtnLogOutBMP = rl.LoadBitmap(GameSetup.drbtnLogOutBMP);
			gi.drbtnInternetStatusBMP = rl.LoadBitmap(GameSetup.drbtnStatusInternetBMP);
			gi.drbtnFPPlayPhraseBMP = rl.LoadBitmap(GameSetup.drbtnFPPlayPhraseBMP);
			gi.drbtnFPLayoutFrameBMP = rl.LoadBitmap(GameSetup.drbtnFPLayoutFrameBMP);
			gi.drbtnFPLayoutOverlapBMP = rl.LoadBitmap(GameSetup.drbtnFPLayoutOverlapBMP);
			gi.drbtnFPLayoutOriginalBMP = rl.LoadBitmap(GameSetup.drbtnFPLayoutOriginalBMP);
			gi.drbtnFPLayoutChessboardBMP = rl.LoadBitmap(GameSetup.drbtnFPLayoutChessboardBMP);
			gi.drbtnFPLayoutRandomBMP = rl.LoadBitmap(GameSetup.drbtnFPLayoutRandomBMP);
			gi.drbtnFPLayoutTightBMP = rl.LoadBitmap(GameSetup.drbtnFPLayoutTightBMP);
			gi.drbtnFPLayoutCloversBMP = rl.LoadBitmap(GameSetup.drbtnFPLayoutCloversBMP);
			gi.drbtnFPLayoutTracksBMP = rl.LoadBitmap(GameSetup.drbtnFPLayoutTracksBMP);
			gi.msgboxbtnYesBMP = rl.LoadBitmap(GameSetup.msgboxbtnYesBMP);
			gi.msgboxbtnNoBMP = rl.LoadBitmap(GameSetup.msgboxbtnNoBMP);

			// Card index runs 1..52, (suit - 1) * 13 + number; its picture is cardImages[index - 1].
			gi.cardImages = new Bitmap[52];
			for (int i = 0; i < 52; i++)
			{
				// The file name is the card index written with two digits. Index 18 loads
				// "card-18.png" into cardImages[17]; i = 0 loads "card-01.png" and i = 51 loads
				// "card-52.png".
				gi.cardImages[i] = rl.LoadBitmap(string.Format("card-{0:00}.png", i + 1));
			}
			m_gameImages = gi;
		}

		/// <summary>
		/// Reads the named layouts of GameSetup.pileFile into GameStatus.pileLists: a line "[Name]"
		/// starts each layout, the lines after it are its LayoutReader commands.
		/// </summary>
		private void LoadPileLists()
		{
			string text = new ResourceLoader().LoadText(GameSetup.pileFile);
			List<string> names = new List<string>();
			List<string> layouts = new List<string>();
			// Lines before the first header are dropped, blank lines are skipped, and Trim removes
			// the "\r" of Windows line ends. For example, "[Tight]\r\nA\r\n\r\nB" gives the name
			// "Tight" with the text "A\nB\n".
			foreach (string rawLine in text.Split('\n'))
			{
				string line = rawLine.Trim();
				if (line.StartsWith("[") && line.EndsWith("]"))
				{
					names.Add(line.Substring(1, line.Length - 2));
					// A header starts an empty layout, so a header with no lines after it still
					// gets an entry whose text is "".
					layouts.Add("");
				}
				else if (line != "" && names.Count > 0)
				{
					layouts[layouts.Count - 1] += line + "\n";
				}
			}
			// Row i holds the name in column 0 and the commands in column 1, in the file's order.
			GameStatus.pileLists = new string[names.Count, 2];
			for (int i = 0; i < names.Count; i++)
			{
				GameStatus.pileLists[i, 0] = names[i];
				GameStatus.pileLists[i, 1] = layouts[i];
			}
		}

		/// <summary>
		/// Returns the commands of the first layout named p_name, or null when no layout has that
		/// name. LoadSettings and CheckChallenges use the null to reject unknown names.
		/// </summary>
		internal string LayoutText(string p_name)
		{
			for (int i = 0; i < GameStatus.pileLists.GetLength(0); i++)
			{
				if (GameStatus.pileLists[i, 0] == p_name)
				{
					return GameStatus.pileLists[i, 1];
				}
			}
			return null;
		}

		private DrawerButton MakeButton(Rectangle p_location, Bitmap p_bmp, DrawButtonEvent p_event)
		{
			return new DrawerButton(p_location, ref p_bmp, p_event);
		}

		/// <summary>
		/// The layouts of the chooser's icons, in the icons' order.
		/// </summary>
		private static readonly string[] LayoutNames = { "Frame", "Overlap", "Original", "Chessboard", "Random", "Tight", "Clovers", "Tracks" };

		/// <summary>
		/// The anonymous method captures p_layout, so each chooser button keeps its own index into
		/// LayoutNames; index 3 chooses "Chessboard".
		/// </summary>
		private DrawerButton MakeLayoutButton(Rectangle p_location, Bitmap p_bmp, int p_layout)
		{
			return MakeButton(p_location, p_bmp, delegate { ChooseLayout(LayoutNames[p_layout]); });
		}

		/// <summary>
		/// Builds every button set once. Each button's delegate is the method its click runs; the
		/// drawing and click code later decides which sets are drawn and hit.
		/// </summary>
		private void CreateButtons()
		{
			GameImages gi = m_gameImages;
			m_frontPage = new ButtonDrawer(new DrawerButton[] {
				MakeButton(coors.drBtnPlay, gi.drbtnPlayBMP, Play),
				MakeButton(coors.drBtnFPPlayPhrase, gi.drbtnFPPlayPhraseBMP, NewPhrase),
				MakeButton(coors.drBtnFPOptions, gi.drbtnFPOptionsBMP, ShowOptions),
				MakeButton(coors.drBtnFPLocalScores, gi.drbtnLocalHighsBMP, ShowLocalScores),
				MakeButton(coors.drBtnFPInternetScores, gi.drbtnInternetHighsBMP, ShowInternetScores),
				MakeButton(coors.drBtnFPChangePlayer, gi.drbtnChangePlayerBMP, ChangePlayer),
				MakeButton(coors.drBtnFPCreatePlayer, gi.drbtnCreatePlayerBMP, CreatePlayer),
				MakeButton(coors.drBtnFPInternetStatus, gi.drbtnInternetStatusBMP, ShowInternetStatus),
				MakeButton(coors.drBtnFPHelpTutorial, gi.drbtnHelpTutorialBMP, StartTutorial),
				MakeButton(coors.drBtnFPHelpGamePlay, gi.drbtnHelpGamePlayBMP, ShowHelp),
				MakeButton(coors.drBtnFPHelpPlayPhrase, gi.drbtnHelpPlayPhraseBMP, ShowPlayPhraseHelp),
				MakeButton(coors.drBtnFPHelpInternet, gi.drbtnHelpInternetBMP, ShowInternetHelp),
				MakeButton(coors.drBtnFPHelpAbout, gi.drbtnHelpAboutBMP, ShowAbout),
				MakeButton(coors.drBtnFPFeedback, gi.drbtnFPFeedbackBMP, SendFeedback) });

			m_layoutChooser = new RadiobuttonDrawer(new DrawerButton[] {
				MakeLayoutButton(coors.drBtnFPLayoutFrame, gi.drbtnFPLayoutFrameBMP, 0),
				MakeLayoutButton(coors.drBtnFPLayoutOverlap, gi.drbtnFPLayoutOverlapBMP, 1),
				MakeLayoutButton(coors.drBtnFPLayoutOriginal, gi.drbtnFPLayoutOriginalBMP, 2),
				MakeLayoutButton(coors.drBtnFPLayoutChessboard, gi.drbtnFPLayoutChessboardBMP, 3),
				MakeLayoutButton(coors.drBtnFPLayoutRandom, gi.drbtnFPLayoutRandomBMP, 4),
				MakeLayoutButton(coors.drBtnFPLayoutTight, gi.drbtnFPLayoutTightBMP, 5),
				MakeLayoutButton(coors.drBtnFPLayoutClovers, gi.drbtnFPLayoutCloversBMP, 6),
				MakeLayoutButton(coors.drBtnFPLayoutTracks, gi.drbtnFPLayoutTracksBMP, 7) });

			// The first-time window repeats three front-page actions; ClickAt shows it only until
			// the first click.
			m_firstTimeButtons = new ButtonDrawer(new DrawerButton[] {
				MakeButton(coors.drBtnFPTutorialFirstTimeWindow, gi.drbtnHelpTutorialBMP, StartTutorial),
				MakeButton(coors.drBtnFPCreatePlayerFirstTimeWindow, gi.drbtnCreatePlayerBMP, CreatePlayer),
				MakeButton(coors.drBtnFPPlayFirstTimeWindow, gi.drbtnPlayBMP, Play) });

			m_playDrawer = new ButtonDrawer(new DrawerButton[] {
				MakeButton(coors.drBtnRedeal, gi.drbtnRedealBMP, Redeal),
				MakeButton(coors.drBtnNewDeal, gi.drbtnNewDealBMP, NewDeal),
				MakeButton(coors.drBtnLayout, gi.drbtnLayoutBMP, BackToLayouts),
				MakeButton(coors.drBtnExit, gi.drbtnQuitGameBMP, QuitGame) });
			m_highScoreDrawer = new ButtonDrawer(new DrawerButton[] {
				MakeButton(coors.drBtnLocalScores, gi.drbtnLocalHighsBMP, ShowLocalScores),
				MakeButton(coors.drBtnInternetScores, gi.drbtnInternetHighsBMP, ShowInternetScores) });
			m_internetDrawer = new ButtonDrawer(new DrawerButton[] {
				MakeButton(coors.drBtnSetupUser, gi.drbtnCreatePlayerBMP, CreatePlayer),
				MakeButton(coors.drBtnLogIn, gi.drbtnLogInBMP, LogIn),
				MakeButton(coors.drBtnLogOut, gi.drbtnLogOutBMP, LogOut),
				MakeButton(coors.drBtnInternetStatus, gi.drbtnInternetStatusBMP, ShowInternetStatus) });
			m_helpDrawer = new ButtonDrawer(new DrawerButton[] {
				MakeButton(coors.drBtnTutorial, gi.drbtnHelpTutorialBMP, StartTutorial),
				MakeButton(coors.drBtnHelp, gi.drbtnHelpGamePlayBMP, ShowHelp),
				MakeButton(coors.drBtnAbout, gi.drbtnHelpAboutBMP, ShowAbout),
				MakeButton(coors.drBtnExit, gi.drbtnHelpPlayPhraseBMP, ShowPlayPhraseHelp) });
			m_optionsDrawer = new ButtonDrawer(new DrawerButton[] {
				MakeButton(coors.drBtnLocalScores, gi.drbtnFPOptionsBMP, ShowOptions) });
			// The manager holds the drawers that the tabs open; at most one is open, the one in
			// Opened.
			m_drawerManager = new ButtonDrawerManager(new ButtonDrawer[] {
				m_playDrawer, m_highScoreDrawer, m_internetDrawer, m_helpDrawer, m_optionsDrawer });

			// Each tab toggles its own drawer through ToggleDrawer.
			m_drawerTabs = new ButtonDrawer(new DrawerButton[] {
				MakeButton(coors.btnPlayDrawer, gi.drbtnPlayDrawerBMP, delegate { ToggleDrawer(m_playDrawer); }),
				MakeButton(coors.btnHighScoreDrawer, gi.drbtnHighsDrawerBMP, delegate { ToggleDrawer(m_highScoreDrawer); }),
				MakeButton(coors.btnInternetDrawer, gi.drbtnInternetDrawerBMP, delegate { ToggleDrawer(m_internetDrawer); }),
				MakeButton(coors.btnHelpDrawer, gi.drbtnHelpDrawerBMP, delegate { ToggleDrawer(m_helpDrawer); }),
				MakeButton(coors.btnOptionDrawer, gi.drbtnOptionsDrawerBMP, delegate { ToggleDrawer(m_optionsDrawer); }) });

			m_soundYes = MakeButton(coors.drBtnOptionsSoundYes, gi.yesCheckSmallBMP, delegate { SetSound(true); });
			m_soundNo = MakeButton(coors.drBtnOptionsSoundNo, gi.noCheckSmallBMP, delegate { SetSound(false); });
			// The two sound buttons form one choice, so only one of them is selected at a time.
			m_soundChoice = new ChoiceButtonDrawer(new DrawerButton[] { m_soundYes, m_soundNo });

			// The box is closed before the yes action runs. An action that opens another box
			// therefore keeps it open, because the close has already happened.
			m_msgBoxButtons = new ButtonDrawer(new DrawerButton[] {
				MakeButton(coors.msgBoxYes, gi.msgboxbtnYesBMP, delegate { CloseMsgBox(); m_msgBoxYesEvent(); }),
				MakeButton(coors.msgBoxNo, gi.msgboxbtnNoBMP, CloseMsgBox) });
		}

		/// <summary>
		/// Clicking the tab of the open drawer closes it; clicking any other tab opens that drawer
		/// in place of the open one.
		/// </summary>
		internal void ToggleDrawer(ButtonDrawer p_drawer)
		{
			m_drawerManager.Opened = m_drawerManager.Opened == p_drawer ? null : p_drawer;
		}

		#endregion

		#region Coordinates

		/// <summary>
		/// Half the amount by which the client area exceeds the minimal window size, never
		/// negative. With a 1000x700 client and an 800x600 minimum it is 100x50, so the scene sits
		/// 100 pixels in from the left and 50 from the top. A smaller window gives 0x0.
		/// </summary>
		private static Size DeadSpace()
		{
			int wDead = GameStatus.surfaceSize.Width - GameSetup.minimalWindowSizeX;
			int hDead = GameStatus.surfaceSize.Height - GameSetup.minimalWindowSizeY;
			if (wDead < 0) { wDead = 0; }
			if (hDead < 0) { hDead = 0; }
			return new Size(wDead / 2, hDead / 2);
		}

		/// <summary>
		/// From the 800x600 scene, centred in the window, to the window's client area.
		/// </summary>
		public static Point TranslateAdjustedPositionToScreenPoint(Point p_point)
		{
			// Adds the dead space, so in the example above scene point (0,0) lands at (100,50) of
			// the client area.
			return p_point + DeadSpace();
		}

		/// <summary>
		/// The inverse of TranslateAdjustedPositionToScreenPoint. Every mouse point goes through it
		/// before it is tested against scene rectangles.
		/// </summary>
		public static Point TranslateScreenPointToAdjustedPosition(Point p_point)
		{
			return p_point - DeadSpace();
		}

		#endregion

		#region Frames

		/// <summary>
		/// Draws one frame by GameStatus.state and moves the animations one step.
		/// </summary>
		internal void NextFrame()
		{
			// Nothing is drawn while minimized or once closing has begun; OnFormClosing sets
			// GAME_CLOSING before it stops the timer.
			if (GameStatus.state == GameStates.GAME_CLOSING || GameStatus.minimized)
			{
				return;
			}
			// The size is read every frame, so DeadSpace follows a resize at once.
			GameStatus.surfaceSize = ClientSize;
			Size dead = DeadSpace();
			m_draw.CenterScene();
			// The background is drawn from minus the dead space, so it also covers the margins
			// around the centred scene.
			m_draw.DrawBackground(new Point(-dead.Width, -dead.Height));
			m_draw.CenterScene();

			// The state decides the frame's extra work. DEALING drops more cards. GAME_ENDING and
			// SWIPING wait until no animation runs, then end the game or return to the front page.
			// TUTORIAL moves its pointer.
			switch (GameStatus.state)
			{
				case GameStates.DEALING:
					DealNextCards();
					break;
				case GameStates.GAME_ENDING:
					if (!m_animationManager.running)
					{
						EndGame();
					}
					break;
				case GameStates.SWIPING:
					if (!m_animationManager.running)
					{
						// ClearTable also gives the tricks their places back, ready for the next
						// deal.
						ClearTable();
						GameStatus.state = GameStates.JUST_OPENED;
					}
					break;
				case GameStates.TUTORIAL:
					RunTutorial();
					break;
			}

			// Drawing goes in layers: the table or the front page first, then the flying cards
			// over it, then the overlays, then the Internet indicator.
			if (IsTableShown())
			{
				DrawTable();
			}
			else
			{
				DrawFrontPage();
			}
			m_draw.DrawAnimations(m_animationManager);
			DrawOverlays();
			// Net answers are handled here, on the UI thread, once per frame, before the frame is
			// rendered.
			ProcessNetAnswers();
			// 0 means no call is being sent and no answer is being shown; see ProcessNetAnswers
			// for the other values.
			if (GameStatus.internetProgress != 0)
			{
				m_draw.DrawInternetStatus(GameStatus.internetProgress);
			}
			m_draw.Render();
		}

		/// <summary>
		/// The states in which the table, not the front page, is drawn and takes clicks.
		/// </summary>
		private static bool IsTableShown()
		{
			switch (GameStatus.state)
			{
				case GameStates.DEALING:
				case GameStates.PLAYING:
				case GameStates.GAME_ENDING:
				case GameStates.GAME_OVER:
				case GameStates.SWIPING:
				case GameStates.TUTORIAL:
					return true;
			}
			return false;
		}

		private void DrawFrontPage()
		{
			m_draw.DrawTitles();
			m_draw.DrawTableTop();
			m_draw.DrawMainMenu(m_mainMenuHighlight);
			m_draw.DrawPlayPhrase(m_seedManager.seedName);
			m_draw.DrawButtonDrawer(m_frontPage);
			m_draw.DrawButtonDrawer(m_layoutChooser);
			// The first-time window is drawn over the front page, together with its own buttons.
			if (GameStatus.showingFirstTime)
			{
				m_draw.DrawFirstTimeScreen();
				m_draw.DrawButtonDrawer(m_firstTimeButtons);
			}
		}

		private void DrawTable()
		{
			m_draw.DrawTableTop();
			// The discard pile is drawn before the hill overlap picture, so the hill covers part
			// of it. The tricks and the pile come after and lie on top.
			m_draw.DrawPositions(m_discard, SearchOrder.ThrowOrder);
			m_draw.DrawHillCardOverlap();
			m_draw.DrawPositions(m_leftTrick, SearchOrder.ThrowOrder);
			m_draw.DrawPositions(m_rightTrick, SearchOrder.ThrowOrder);
			m_draw.DrawPile(m_pile);
			// Hover shading is drawn only in play, matching MouseOver, which only computes it
			// then.
			if (GameStatus.state == GameStates.PLAYING)
			{
				m_draw.DrawHooverShading(m_pile, m_hooverShaderData);
			}
			m_draw.DrawPlayPhraseInPlay(m_seedManager.seedName);
			// The tutorial hides the drawer tabs and the drawers; ClickAt turns every tutorial
			// click into a page turn.
			if (GameStatus.state != GameStates.TUTORIAL)
			{
				m_draw.DrawButtonDrawer(m_drawerTabs);
				m_draw.DrawButtonDrawer(m_drawerManager);
			}
		}

		private void DrawOverlays()
		{
			if (GameStatus.state == GameStates.TUTORIAL)
			{
				m_draw.DrawTutorial(m_tutorial.pointerPosition);
			}
			if (GameStatus.showingHelp)
			{
				m_draw.DrawHelp();
				m_draw.DrawOnlineHelpLink();
			}
			if (GameStatus.showingPlayPhraseHelp)
			{
				m_draw.DrawPlayPhraseHelp();
			}
			if (GameStatus.showingInternetHelp)
			{
				m_draw.DrawInternetHelp();
			}
			if (GameStatus.showingAboutScreen)
			{
				// Without ad info the About screen gets empty sponsor texts, and CloseOverlay
				// ignores the sponsor and scores links.
				Hashtable info = m_adManager.Info;
				m_draw.DrawAbout(info != null ? (string)info["company"] : "", info != null ? (string)info["url"] : "");
			}
			if (GameStatus.showingOptions)
			{
				m_draw.DrawOptions();
				m_draw.DrawButtonDrawer(m_soundChoice);
			}
			if (GameStatus.showingLogin)
			{
				m_draw.DrawLogin();
			}
			// The yes/no box reuses the game-over message panel, because ShowYesNoMsgBox puts its
			// question in gameOverMessage. Only the box adds the buttons.
			if (GameStatus.showingGameOverMessage || GameStatus.showingYesNoMsgBox)
			{
				m_draw.DrawGameOverMessage();
			}
			if (GameStatus.showingYesNoMsgBox)
			{
				m_draw.DrawButtonDrawer(m_msgBoxButtons);
			}
		}

		protected override void OnPaint(PaintEventArgs p_e)
		{
			// Paint events that come before the view exists are skipped. After that, a paint draws
			// a whole frame on the event's Graphics, and EndPaint runs even when the frame throws.
			if (m_draw == null)
			{
				return;
			}
			m_draw.BeginPaint(p_e.Graphics);
			try
			{
				NextFrame();
			}
			finally
			{
				m_draw.EndPaint();
			}
		}

		protected override void OnResize(EventArgs p_e)
		{
			base.OnResize(p_e);
			// The minimized flag is kept current here, so NextFrame stops drawing while the window
			// is minimized.
			GameStatus.minimized = WindowState == FormWindowState.Minimized;
			// A resize rebuilds the view for the new size and remakes the bitmaps that belong to
			// it: the name font, the score digits, the high score and the score to beat. It is
			// skipped when minimized or when the size is zero.
			if (m_draw != null && !GameStatus.minimized && ClientSize.Width > 0 && ClientSize.Height > 0)
			{
				// The view's buffer is the size of the form it was made for.
				m_draw = new Draw52Pickup(this, ref m_gameImages);
				m_draw.AdjustNameFontSize();
				MakeScoreBitmaps();
				m_draw.MakeHighScoreBitmap();
				m_draw.MakeScoreToBeatBitmap();
			}
		}

		protected override void Dispose(bool p_disposing)
		{
			if (p_disposing)
			{
				m_frameTimer.Dispose();
			}
			base.Dispose(p_disposing);
		}

		protected override void OnFormClosing(FormClosingEventArgs p_e)
		{
			base.OnFormClosing(p_e);
			// The state is set first, so any tick that still comes does nothing; the settings are
			// saved on the way out.
			GameStatus.state = GameStates.GAME_CLOSING;
			m_frameTimer.Stop();
			m_animationManager.Stop();
			SaveSettings();
			SoundResource.ClearSounds();
		}

		#endregion

		#region Mouse and keys

		protected override void OnMouseMove(MouseEventArgs p_e)
		{
			base.OnMouseMove(p_e);
			MouseOver(TranslateScreenPointToAdjustedPosition(p_e.Location));
		}

		protected override void OnMouseDown(MouseEventArgs p_e)
		{
			base.OnMouseDown(p_e);
			// Only the left button clicks; other buttons are ignored.
			if (p_e.Button == MouseButtons.Left)
			{
				ClickAt(TranslateScreenPointToAdjustedPosition(p_e.Location));
			}
		}

		protected override void OnKeyDown(KeyEventArgs p_e)
		{
			base.OnKeyDown(p_e);
			// Ctrl+V with text on the clipboard tries that text as the play phrase.
			if (p_e.Control && p_e.KeyCode == Keys.V && Clipboard.ContainsText())
			{
				PastePhrase(Clipboard.GetText());
			}
		}

		/// <summary>
		/// The pointer at a scene point: buttons fade, the main menu's yes/no and the card half
		/// under it are shaded.
		/// </summary>
		internal void MouseOver(Point p_point)
		{
			// Highlights are cleared first, so moving off everything removes them. When the
			// message box shows, only it reacts. Otherwise the table's tabs and drawers react, or
			// else the front page's buttons and then the main menu areas.
			m_mainMenuHighlight = 0;
			m_hooverShaderData.whiSide = HooverShading.NONE;
			m_hooverShaderData.whiPlace = -1;
			if (GameStatus.showingYesNoMsgBox)
			{
				m_msgBoxButtons.IsOverButton(p_point);
				return;
			}
			if (IsTableShown())
			{
				m_drawerTabs.IsOverButton(p_point);
				m_drawerManager.checkOver(p_point);
				if (GameStatus.state == GameStates.PLAYING)
				{
					m_hooverShaderData = HooverAt(p_point);
				}
				return;
			}
			m_layoutChooser.IsOverButton(p_point);
			m_firstTimeButtons.IsOverButton(p_point);
			// A front-page button under the pointer takes precedence over the main menu areas.
			if (m_frontPage.IsOverButton(p_point) != null)
			{
				return;
			}
			if (MainMenuYes.Contains(p_point))
			{
				m_mainMenuHighlight = 6;
			}
			else if (MainMenuNo.Contains(p_point))
			{
				m_mainMenuHighlight = 7;
			}
		}

		/// <summary>
		/// The yes and no areas lie side by side: yes covers x 467 to 558 and no starts at 559.
		/// </summary>
		private static readonly Rectangle MainMenuYes = new Rectangle(467, 510, 92, 63);
		private static readonly Rectangle MainMenuNo = new Rectangle(559, 510, 99, 63);

		/// <summary>
		/// Only an uncovered pile card is shaded. A point less than 33 pixels right of the card's
		/// left edge marks the left half; any other point marks the right half. Off the pile, a
		/// point in the left or right trick box shades that side with whiPlace -1. For example, a
		/// card at x 200 and a point at x 240 give RIGHT.
		/// </summary>
		private HooverShaderData HooverAt(Point p_point)
		{
			HooverShaderData hsd = new HooverShaderData();
			hsd.whiSide = HooverShading.NONE;
			hsd.whiPlace = -1;
			int place = m_pile.PlaceAt(p_point);
			if (place >= 0 && !m_pile.IsCardOverlapped(place))
			{
				hsd.whiPlace = place;
				hsd.whiSide = p_point.X - m_pile.GetPlace(place).xposit < 33 ? HooverShading.LEFT : HooverShading.RIGHT;
			}
			else if (coors.trickbox1.Contains(p_point))
			{
				hsd.whiSide = HooverShading.LEFT;
			}
			else if (coors.trickbox2.Contains(p_point))
			{
				hsd.whiSide = HooverShading.RIGHT;
			}
			return hsd;
		}

		/// <summary>
		/// A click at a scene point.
		/// </summary>
		internal void ClickAt(Point p_point)
		{
			if (GameStatus.showingYesNoMsgBox)
			{
				m_msgBoxButtons.IsButtonPushed(p_point);
				return;
			}
			// An open overlay takes the click whatever the click hits, so nothing under the
			// overlay is pushed.
			if (CloseOverlay(p_point))
			{
				return;
			}
			// In the tutorial any click turns the page.
			if (GameStatus.state == GameStates.TUTORIAL)
			{
				NextTutorialPage();
				return;
			}
			if (IsTableShown())
			{
				// Tabs and drawers are tried first, so a drawer open over the pile keeps the click
				// from reaching the cards.
				if (m_drawerTabs.IsButtonPushed(p_point) != null || m_drawerManager.checkPush(p_point))
				{
					return;
				}
				if (GameStatus.state == GameStates.PLAYING)
				{
					ClickTable(p_point);
				}
				return;
			}
			// The first click on the first-time window closes it and is also tried on its buttons;
			// a click that misses them just closes the window.
			if (GameStatus.showingFirstTime)
			{
				GameStatus.showingFirstTime = false;
				m_firstTimeButtons.IsButtonPushed(p_point);
				return;
			}
			if (m_layoutChooser.IsButtonPushed(p_point) != null || m_frontPage.IsButtonPushed(p_point) != null)
			{
				return;
			}
			// The main menu's yes and no areas turn Internet play on or off.
			if (MainMenuYes.Contains(p_point))
			{
				SetPlayNet(true);
			}
			else if (MainMenuNo.Contains(p_point))
			{
				SetPlayNet(false);
			}
		}

		/// <summary>
		/// A click while a help, About, options or login screen shows closes it, unless it hits
		/// one of the screen's own links or choices.
		/// </summary>
		private bool CloseOverlay(Point p_point)
		{
			// Only one overlay is handled per click, in this order. A link is opened before its
			// screen closes.
			if (GameStatus.showingHelp)
			{
				if (coors.helpOnlineLink.Contains(p_point))
				{
					OpenBrowser(InternetSettings.HelpPage);
				}
				GameStatus.showingHelp = false;
			}
			else if (GameStatus.showingAboutScreen)
			{
				Hashtable info = m_adManager.Info;
				if (coors.aboutLinkMine.Contains(p_point))
				{
					OpenBrowser(InternetSettings.DownloadPage);
				}
				else if (info != null && coors.aboutLinkSponsor.Contains(p_point))
				{
					OpenBrowser((string)info["url"]);
				}
				else if (info != null && coors.aboutLinkScores.Contains(p_point))
				{
					OpenBrowser(InternetSettings.ScoreBoards);
				}
				GameStatus.showingAboutScreen = false;
			}
			else if (GameStatus.showingPlayPhraseHelp || GameStatus.showingInternetHelp)
			{
				GameStatus.showingPlayPhraseHelp = false;
				GameStatus.showingInternetHelp = false;
			}
			else if (GameStatus.showingOptions)
			{
				// Clicks on the sound buttons change the sound and keep the options open; any
				// other click closes them.
				if (coors.drBtnOptionsSoundYes.Contains(p_point) || coors.drBtnOptionsSoundNo.Contains(p_point))
				{
					m_soundChoice.IsButtonPushed(p_point);
					return true;
				}
				GameStatus.showingOptions = false;
			}
			else if (GameStatus.showingLogin)
			{
				// A click on the login panel opens its options dialog and keeps the panel; a click
				// elsewhere closes it.
				if (!ClickLogin(p_point))
				{
					GameStatus.showingLogin = false;
				}
			}
			else
			{
				// false means no overlay was open, and the click goes on to the rest of ClickAt.
				return false;
			}
			return true;
		}

		internal void PastePhrase(string p_text)
		{
			// Only a phrase that VerifyPhrase accepts replaces the current one; surrounding spaces
			// and line ends are dropped first.
			string phrase = p_text.Trim();
			if (SeedManager.VerifyPhrase(phrase))
			{
				m_seedManager.seedName = phrase;
			}
			else
			{
				Tell("\"" + phrase + "\" is not a play phrase. The play phrase stays " + m_seedManager.seedName + ".");
			}
		}

		#endregion

		#region Messages and dialogs

		/// <summary>
		/// Tells the player something.
		/// </summary>
		protected virtual void Tell(string p_message)
		{
			MessageBox.Show(this, p_message, Application.ProductName);
		}

		internal static void OpenBrowser(string p_url)
		{
			try
			{
				// Starts whatever the system opens for the address; a failure is only written to
				// the console.
				System.Diagnostics.Process.Start(p_url);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message + " opening " + p_url);
			}
		}

		/// <summary>
		/// Shows the yes/no message box over the table; yes runs p_yes.
		/// </summary>
		private void ShowYesNoMsgBox(string p_question, DrawButtonEvent p_yes)
		{
			// Until CloseMsgBox, MouseOver and ClickAt give every pointer event to the box's
			// buttons and to nothing else.
			GameStatus.gameOverMessage = p_question;
			m_msgBoxYesEvent = p_yes;
			GameStatus.showingYesNoMsgBox = true;
		}

		private void CloseMsgBox()
		{
			GameStatus.showingYesNoMsgBox = false;
		}

		#endregion

		#region Deal and play

		/// <summary>
		/// Play, Redeal and NewDeal differ only in the repeatingDeal flag and in whether a new
		/// phrase is made first; the same phrase and layout reproduce the same deal.
		/// </summary>
		internal void Play()
		{
			GameStatus.repeatingDeal = false;
			StartDeal();
		}

		internal void Redeal()
		{
			GameStatus.repeatingDeal = true;
			StartDeal();
		}

		internal void NewDeal()
		{
			GameStatus.repeatingDeal = false;
			m_seedManager.MakeNewPhrase();
			StartDeal();
		}

		internal void NewPhrase()
		{
			m_seedManager.MakeNewPhrase();
		}

		internal void BackToLayouts()
		{
			// The drawer is closed and the flights are stopped before the table is cleared, so no
			// card lands on the cleared table.
			m_drawerManager.Opened = null;
			m_animationManager.Stop();
			ClearTable();
			GameStatus.state = GameStates.JUST_OPENED;
		}

		internal void ChooseLayout(string p_name)
		{
			// The previous name and choice are kept before they are replaced. The high score is
			// then reloaded from the new layout's board, and the choice is saved.
			GameStatus.prevPileName = GameStatus.pileName;
			GameStatus.prevLayoutChoice = GameStatus.strLayoutChoice;
			GameStatus.pileName = p_name;
			GameStatus.strLayoutChoice = p_name;
			LoadHighScore();
			SaveSettings();
		}

		internal void QuitGame()
		{
			m_drawerManager.Opened = null;
			// The yes action swipes the cards off the table; no just closes the box.
			ShowYesNoMsgBox("Quit this game?", SwipeCards);
		}

		/// <summary>
		/// The play phrase seeds one Random; the deck is shuffled and the layout read with it, so
		/// the same phrase and layout give the same deal. The cards then fly from the source pile
		/// to their places.
		/// </summary>
		internal void StartDeal()
		{
			// An expired trial without an accepted code stops here, before the table is touched.
			if (!TrialAllowsPlay())
			{
				return;
			}
			m_drawerManager.Opened = null;
			// Any earlier game is stopped and cleared first; otherwise its flights could land on
			// the new table.
			m_animationManager.Stop();
			ClearTable();
			GameStatus.showingFirstTime = false;

			// The shuffle draws from the Random before the layout does, so this order is part of
			// what a phrase reproduces. Swapping the two calls would give other deals for the same
			// phrases.
			Random random = new Random(m_seedManager.GetSeed());
			CardDeck deck = new CardDeck();
			deck.Shuffle(random);
			LayoutReader layout = new LayoutReader(LayoutText(GameStatus.pileName), random);
			// GetAllPoints must give at least 52 points. They are offsets from coors.pile, so
			// point (10,20) becomes a place 10 to the right of coors.pile and 20 below it.
			Point[] points = layout.GetAllPoints();
			m_dealCards = new Card[52];
			for (int i = 0; i < 52; i++)
			{
				m_pile.AddPlace(coors.pile.X + points[i].X, coors.pile.Y + points[i].Y);
				// Card i is popped for place i. The cards stay in m_dealCards until DealNextCards
				// flies them.
				m_dealCards[i] = deck.Pop();
			}

			GameStatus.player1Score = 0;
			GameStatus.trick1Score = 0;
			GameStatus.trick2Score = 0;
			GameStatus.leftTrickRunCount = 0;
			GameStatus.rightTrickRunCount = 0;
			GameStatus.numberOfPlayers = 1;
			// The deal counters start at 52 cards to drop and none arrived; CardArrived turns
			// DEALING into PLAYING when the count of arrivals reaches 52.
			GameStatus.CardsRemainingInAniDeal = 52;
			GameStatus.CardsArrivedInAniDeal = 0;
			GameStatus.CancelAniDeal = false;
			CardDropAnimationData.Clear();
			// The score bitmaps are remade so that the zeroed scores show from the first dealing
			// frame.
			MakeScoreBitmaps();
			GameStatus.state = GameStates.DEALING;
		}

		/// <summary>
		/// Drops the next card of the deal, while fewer than CardDropAnimationData.maxCards are in
		/// the air.
		/// </summary>
		private void DealNextCards()
		{
			// At most one card drops per frame. A card drops only when cards remain, fewer than
			// maxCards are flying, and waitInterval milliseconds have passed since the last drop.
			if (GameStatus.CardsRemainingInAniDeal == 0 ||
				CardDropAnimationData.numCardsInMotion >= CardDropAnimationData.maxCards ||
				DateTime.Now.Subtract(CardDropAnimationData.lastDropTime).TotalMilliseconds < CardDropAnimationData.waitInterval)
			{
				return;
			}
			// A free slot exists here, because fewer than maxCards cards are in motion; the slot
			// number becomes the animation id.
			int slot = 0;
			while (CardDropAnimationData.cardInMotion[slot])
			{
				slot++;
			}
			// Places are dealt in order: with 52 cards remaining the place is 0, with 1 remaining
			// it is 51.
			int place = 52 - GameStatus.CardsRemainingInAniDeal;
			GameStatus.CardsRemainingInAniDeal--;
			CardDropAnimationData.cardInMotion[slot] = true;
			CardDropAnimationData.numCardsInMotion++;
			CardDropAnimationData.lastDropTime = DateTime.Now;

			AOActiveData move = new AOActiveData();
			// A null startPile makes the move count against PILE_IDS.source, for a card that comes
			// from the deck rather than from a pile.
			move.startPile = null;
			move.destPile = m_pile;
			move.placeInDestPile = place;
			move.card = m_dealCards[place].index;
			StartMove(slot, move, m_sourcePoint, GameSetup.cardSpeed);
		}

		/// <summary>
		/// Flies a card to its place; the place is filled when it arrives.
		/// </summary>
		private void StartMove(int p_id, AOActiveData p_move, Point p_from, int p_speed)
		{
			// Without a destination, the card flies straight right to x 900, off the scene,
			// keeping its height; SwipeOff relies on this.
			PlaceDesc dest = p_move.destPile != null ? p_move.destPile.GetPlace(p_move.placeInDestPile) : null;
			Point to = dest != null ? new Point(dest.xposit, dest.yposit) : new Point(900, p_from.Y);
			// When start and end match, the end is moved by a pixel, so the line always has a
			// length.
			if (to == p_from)
			{
				to.Offset(0, 1);
			}
			StraightLineAnimation sla = new StraightLineAnimation(GameSetup.FPS);
			sla.SetBitmap(m_gameImages.cardImages[p_move.card - 1]);
			sla.SetSpeed(p_speed);
			sla.SetMovement(p_from, to);
			sla.completionInfo = p_id;
			sla.eventOnCompletion += CardArrived;
			// The move is stored before the animation starts, and both pile counters are raised.
			// pileEndRefCount is what tells CallTrick that cards are still flying into a trick.
			m_moves[p_id] = p_move;
			AOActiveData.pileEndRefCount[p_move.destPile != null ? p_move.destPile.pileId : PILE_IDS.none]++;
			AOActiveData.pileStartRefCount[p_move.startPile != null ? p_move.startPile.pileId : PILE_IDS.source]++;
			m_animationManager.AddObject(sla);
		}

		private void CardArrived(object p_sender, AnimationFinishedEventArgs p_e)
		{
			AOActiveData move;
			// Undoes StartMove's bookkeeping. An id that is not in m_moves belongs to a flight
			// cleared by ClearTable or SwipeCards, and its arrival is ignored.
			if (!m_moves.TryGetValue(p_e.info, out move))
			{
				return;
			}
			m_moves.Remove(p_e.info);
			AOActiveData.pileEndRefCount[move.destPile != null ? move.destPile.pileId : PILE_IDS.none]--;
			AOActiveData.pileStartRefCount[move.startPile != null ? move.startPile.pileId : PILE_IDS.source]--;
			if (move.destPile != null)
			{
				// Only here does the destination place receive its card, as a new Card with the
				// flown index.
				move.destPile.PutCard(move.placeInDestPile, new Card(move.card));
			}
			// Ids below maxCards are deal slots: the slot is freed and counted. The 52nd arrival
			// starts play, unless the state has left DEALING in the meantime.
			if (p_e.info < CardDropAnimationData.maxCards)
			{
				CardDropAnimationData.cardInMotion[p_e.info] = false;
				CardDropAnimationData.numCardsInMotion--;
				GameStatus.CardsArrivedInAniDeal++;
				if (GameStatus.CardsArrivedInAniDeal == 52 && GameStatus.state == GameStates.DEALING)
				{
					GameStatus.state = GameStates.PLAYING;
				}
			}
			move.Clear();
		}

		private void MoveCard(ScreenPositions p_from, int p_fromPlace, ScreenPositions p_to, int p_toPlace, int p_speed)
		{
			// The card is taken from its place at once, so the place shows empty while the card
			// flies. The move's id comes from the counter that starts at maxCards.
			PlaceDesc from = p_from.GetPlace(p_fromPlace);
			Point start = new Point(from.xposit, from.yposit);
			AOActiveData move = new AOActiveData();
			move.startPile = p_from;
			move.placeInStartPile = p_fromPlace;
			move.destPile = p_to;
			move.placeInDestPile = p_toPlace;
			move.card = p_from.TakeCard(p_fromPlace).index;
			StartMove(m_nextMoveId++, move, start, p_speed);
		}

		private void ClearTable()
		{
			// Empties all piles and lists and forgets pending moves. Each trick then gets its 13
			// places again, place i at the trick box's top plus i * 21 pixels. The pile counters
			// are zeroed too, because the flights they counted will never arrive.
			m_moves.Clear();
			m_pile.Clear();
			m_leftTrick.Clear();
			m_rightTrick.Clear();
			m_discard.Clear();
			m_leftCards.Clear();
			m_rightCards.Clear();
			for (int i = 0; i < trickPlaces; i++)
			{
				m_leftTrick.AddPlace(coors.trickbox1.X, coors.trickbox1.Y + i * trickStep);
				m_rightTrick.AddPlace(coors.trickbox2.X, coors.trickbox2.Y + i * trickStep);
			}
			Array.Clear(AOActiveData.pileStartRefCount, 0, AOActiveData.pileStartRefCount.Length);
			Array.Clear(AOActiveData.pileEndRefCount, 0, AOActiveData.pileEndRefCount.Length);
			GameStatus.showingGameOverMessage = false;
		}

		/// <summary>
		/// A click on the table: on a trick box it calls the trick; on the left or right half of
		/// an uncovered pile card it moves the card to that trick, when the rules allow.
		/// </summary>
		internal void ClickTable(Point p_point)
		{
			// A click in a trick box calls that trick even when the pointer is also over a pile
			// card.
			if (coors.trickbox1.Contains(p_point))
			{
				CallTrick(true);
				return;
			}
			if (coors.trickbox2.Contains(p_point))
			{
				CallTrick(false);
				return;
			}
			int place = m_pile.PlaceAt(p_point);
			// Only a card that no other card overlaps can be taken.
			if (place < 0 || m_pile.IsCardOverlapped(place))
			{
				return;
			}
			// The left half of the card, less than 33 pixels from its left edge, sends it to the
			// left trick; the right half sends it to the right trick.
			bool left = p_point.X - m_pile.GetPlace(place).xposit < 33;
			if (!AddToTrick(left, place))
			{
				SoundSelector.Play(SoundsEvents.PLAYING_PILECLICK_INVALID);
				return;
			}
			SoundSelector.Play(SoundsEvents.PLAYING_PILECLICK_VALID);
			// When the pile empties in play, the game waits in GAME_ENDING until the last flight
			// ends; NextFrame then calls EndGame.
			if (m_pile.FilledCount == 0 && GameStatus.state == GameStates.PLAYING)
			{
				GameStatus.state = GameStates.GAME_ENDING;
			}
		}

		/// <summary>
		/// The card fits when the trick is empty, or it has the number of the trick's last card
		/// or one lower; the Ace fits below 2s and above Kings. A trick holds 13 cards.
		/// </summary>
		internal static bool Fits(List<Card> p_trick, Card p_card)
		{
			// Checks run in order. An empty trick takes any card, and a full trick of 13 takes
			// none. Otherwise the number must equal the last card's or be one lower. After a 5, a
			// 5 or a 4 fits; after a 2, an Ace (1) fits; after an Ace, only another Ace or a King
			// (13) fits.
			if (p_trick.Count == 0)
			{
				return true;
			}
			if (p_trick.Count >= trickPlaces)
			{
				return false;
			}
			int last = p_trick[p_trick.Count - 1].number;
			return p_card.number == last || p_card.number == last - 1 || (last == 1 && p_card.number == 13);
		}

		/// <summary>
		/// Points for a card added to a trick: a set 10, a straight flush 20, a straight 5, plus
		/// the number of cards already in the run. A run's first card scores 0.
		/// </summary>
		internal static int Points(List<Card> p_trick, Card p_card, int p_runCount)
		{
			// A new trick and the first card of a run both score nothing. Otherwise a card with
			// the last card's number scores 10, else one of the same suit scores 20, else the card
			// scores 5, and the run count is added. With a run count of 3, these give 13, 23 and
			// 8.
			if (p_trick.Count == 0 || p_runCount == 0)
			{
				return 0;
			}
			Card last = p_trick[p_trick.Count - 1];
			int points;
			if (p_card.number == last.number)
			{
				points = 10;
			}
			else if (p_card.suit == last.suit)
			{
				points = 20;
			}
			else
			{
				points = 5;
			}
			return points + p_runCount;
		}

		private bool AddToTrick(bool p_left, int p_place)
		{
			List<Card> trick = p_left ? m_leftCards : m_rightCards;
			Card card = m_pile.GetPlace(p_place).card;
			if (!Fits(trick, card))
			{
				return false;
			}
			int runCount = p_left ? GameStatus.leftTrickRunCount : GameStatus.rightTrickRunCount;
			// Points are computed before the card is added, so the card compared with is the one
			// below it.
			int points = Points(trick, card, runCount);
			trick.Add(card);
			GameStatus.player1Score += points;
			if (p_left)
			{
				GameStatus.trick1Score += points;
				// The run count grows by one per card, so each further card in the run scores one
				// more.
				GameStatus.leftTrickRunCount++;
			}
			else
			{
				GameStatus.trick2Score += points;
				GameStatus.rightTrickRunCount++;
			}
			MakeScoreBitmaps();
			// The card flies to the trick place with the new card's index, so the fifth card goes
			// to place 4.
			MoveCard(m_pile, p_place, p_left ? m_leftTrick : m_rightTrick, trick.Count - 1, GameSetup.cardSpeed);
			return true;
		}

		/// <summary>
		/// Calling a trick moves its cards to the discard pile and ends its score. A full trick
		/// keeps its bottom card as the first card of the emptied trick, and its run goes on;
		/// otherwise the run ends too.
		/// </summary>
		internal void CallTrick(bool p_left)
		{
			List<Card> trick = p_left ? m_leftCards : m_rightCards;
			ScreenPositions places = p_left ? m_leftTrick : m_rightTrick;
			// Nothing happens on an empty trick, or while a card is still flying into it, so the
			// places and the list agree whenever cards are moved.
			if (trick.Count == 0 || AOActiveData.pileEndRefCount[places.pileId] > 0)
			{
				return;
			}
			// With a full trick, the cards in places 0 to 11 go to the discard pile. The card in
			// place 12, the last one added, flies up to place 0 and stays as the only card of the
			// emptied trick.
			bool full = trick.Count == trickPlaces;
			int keep = full ? trick.Count - 1 : trick.Count;
			for (int i = 0; i < keep; i++)
			{
				// Each discarded card gets a new place 14 pixels to the right of the one before,
				// wrapping within the discard box's width less a card's width. With a box 200 wide
				// and cards 71 wide the range is 129, so at count 10 the offset is 140 % 129 = 11.
				int discardPlace = m_discard.AddPlace(coors.discardPile.X + (m_discard.Count * 14) % (coors.discardPile.Width - GameSetup.cardWidth), coors.discardPile.Y + 20);
				MoveCard(places, i, m_discard, discardPlace, GameSetup.cardSpeed);
			}
			if (full)
			{
				Card bottom = trick[trick.Count - 1];
				trick.Clear();
				trick.Add(bottom);
				MoveCard(places, trickPlaces - 1, places, 0, GameSetup.cardSpeed);
			}
			else
			{
				trick.Clear();
				// Only calling a trick that is not full ends its run.
				if (p_left)
				{
					GameStatus.leftTrickRunCount = 0;
				}
				else
				{
					GameStatus.rightTrickRunCount = 0;
				}
			}
			// The trick's shown score always resets; player1Score keeps the points.
			if (p_left)
			{
				GameStatus.trick1Score = 0;
			}
			else
			{
				GameStatus.trick2Score = 0;
			}
			MakeScoreBitmaps();
		}

		/// <summary>
		/// Rebuilds the digit bitmaps of both trick scores and of the player's score. It is called
		/// after every change to those scores and after a resize.
		/// </summary>
		private void MakeScoreBitmaps()
		{
			m_draw.MakeTrickScore1Bitmap(m_gameImages.trickScoreDigits);
			m_draw.MakeTrickScore2Bitmap(m_gameImages.trickScoreDigits);
			m_draw.MakePlayerScoreBitmap();
		}

		/// <summary>
		/// The cards swipe off the table, then the front page shows.
		/// </summary>
		internal void SwipeCards()
		{
			// Pending flights are dropped first, so cards already in the air never land. Each
			// remaining card then flies off the right edge, and NextFrame leaves SWIPING once
			// these flights end.
			GameStatus.showingGameOverMessage = false;
			m_animationManager.Stop();
			m_moves.Clear();
			SwipeOff(m_pile);
			SwipeOff(m_leftTrick);
			SwipeOff(m_rightTrick);
			SwipeOff(m_discard);
			GameStatus.state = GameStates.SWIPING;
		}

		private void SwipeOff(ScreenPositions p_places)
		{
			// The filled place numbers are gathered first, so the enumeration is finished before
			// TakeCard empties any place.
			ArrayList filled = new ArrayList();
			IEnumerator it = p_places.GetPileEnumerator();
			while (it.MoveNext())
			{
				filled.Add(((PlaceDesc)it.Current).index);
			}
			foreach (int place in filled)
			{
				PlaceDesc from = p_places.GetPlace(place);
				AOActiveData move = new AOActiveData();
				move.startPile = p_places;
				move.placeInStartPile = place;
				move.card = p_places.TakeCard(place).index;
				// The move has no destination, so StartMove sends the card to x 900.
				StartMove(m_nextMoveId++, move, new Point(from.xposit, from.yposit), GameSetup.swipeSpeed);
			}
		}

		/// <summary>
		/// The last card has reached its trick: the game is over, and its score is saved.
		/// </summary>
		private void EndGame()
		{
			// Runs once, from NextFrame, after the flights of GAME_ENDING end, because the state
			// leaves GAME_ENDING at once. The score is saved locally, sent when playing on the
			// Internet, then shared when logged in.
			GameStatus.state = GameStates.GAME_OVER;
			GameStatus.numGamesPlayed++;
			GameStatus.gameOverMessage = "Game Over\nYour score: " + GameStatus.player1Score;
			GameStatus.showingGameOverMessage = true;
			SaveScore();
			ShareGame();
		}

		#endregion

		#region Trial

		/// <summary>
		/// The trial decides at the start: while trying, the title shows the days left; expired,
		/// with a bad serial, or past GameSetup.expiryDate, no deal starts.
		/// </summary>
		private void CheckTrial()
		{
			try
			{
				// A TrialManager that cannot be made leaves m_trial null, which FollowTrial treats
				// as expired.
				m_trial = new TrialManager(trialDays, trialCompany);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message + " in CheckTrial");
				m_trial = null;
			}
			FollowTrial();
		}

		private void FollowTrial()
		{
			// An empty expiryDate means no fixed end. Otherwise the date is parsed with the
			// invariant culture, so its format does not depend on the computer's settings.
			bool pastExpiry = GameSetup.expiryDate != "" &&
				DateTime.Now > DateTime.Parse(GameSetup.expiryDate, System.Globalization.CultureInfo.InvariantCulture);
			if (pastExpiry || m_trial == null ||
				m_trial.status == TrialManager.States.EXPIRED || m_trial.status == TrialManager.States.BAD_SN)
			{
				GameStatus.state = GameStates.EXPIRED;
				Text = Application.ProductName + " - trial expired";
				return;
			}
			// Leaving EXPIRED, for example after an activation, returns to the front page; any
			// other state is kept.
			if (GameStatus.state == GameStates.EXPIRED)
			{
				GameStatus.state = GameStates.JUST_OPENED;
			}
			Text = Application.ProductName;
			// During the trial the title gets " - trial: " with the count and the unit name that
			// TrialManager gives, and " left".
			if (m_trial.status == TrialManager.States.TRYING)
			{
				Text += " - trial: " + m_trial.unitsRemaining + " " + m_trial.unitsName + " left";
			}
		}

		/// <summary>
		/// While expired, tells the player why and offers the activation dialog.
		/// </summary>
		private bool TrialAllowsPlay()
		{
			// Play is refused only in EXPIRED. Without a TrialManager, no code can even be tried.
			if (GameStatus.state != GameStates.EXPIRED)
			{
				return true;
			}
			if (m_trial == null)
			{
				Tell("The trial could not be checked on this computer, so the game cannot be played.");
				return false;
			}
			string code = AskActivationCode("The trial period of " + Application.ProductName + " is over. Enter an activation code to go on playing.", m_trial.fut);
			if (code != null)
			{
				// After a code is entered the trial is followed again, and the state then tells
				// whether the code was accepted. Cancelling the dialog leaves the state EXPIRED,
				// so play is refused.
				m_trial.ActivationSuccess(code);
				FollowTrial();
				if (GameStatus.state == GameStates.EXPIRED)
				{
					Tell("The activation code was not accepted.");
				}
			}
			return GameStatus.state != GameStates.EXPIRED;
		}

		/// <summary>
		/// Shows the serial and asks for an activation code; null when cancelled.
		/// </summary>
		protected virtual string AskActivationCode(string p_why, string p_serial)
		{
			// The serial is shown read-only in the first field, and the code is typed in the
			// second.
			string[] answers = AskFields("Activation", p_why, new string[] { "Serial:", "Activation code:" }, new string[] { p_serial, "" }, 1);
			return answers == null ? null : answers[1];
		}

		#endregion

		#region Dialogs

		private static Form NewDialog(string p_title, int p_width, int p_height)
		{
			Form dialog = new Form();
			dialog.Text = p_title;
			dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
			dialog.StartPosition = FormStartPosition.CenterParent;
			dialog.MaximizeBox = false;
			dialog.MinimizeBox = false;
			dialog.ClientSize = new Size(p_width, p_height);
			return dialog;
		}

		private static Button AddButton(Form p_dialog, string p_text, DialogResult p_result, int p_x, int p_y, int p_width, int p_height)
		{
			Button button = new Button();
			button.Text = p_text;
			button.DialogResult = p_result;
			button.SetBounds(p_x, p_y, p_width, p_height);
			p_dialog.Controls.Add(button);
			return button;
		}

		/// <summary>
		/// A small dialog of labelled text fields; the first p_readOnly of them only show their
		/// value. Returns the values, or null when cancelled.
		/// </summary>
		internal string[] AskFields(string p_title, string p_text, string[] p_labels, string[] p_values, int p_readOnly)
		{
			// The height is 0 at first; the real height is set once the fields are laid out.
			using (Form dialog = NewDialog(p_title, 400, 0))
			{
				// The text takes 45 pixels and each field 28. With a text and two fields, y goes
				// 10, 55, 83, 111; the buttons then sit at 116 and the client area is 151 high.
				int y = 10;
				if (p_text != null)
				{
					Label text = new Label();
					text.Text = p_text;
					text.SetBounds(10, y, 380, 40);
					dialog.Controls.Add(text);
					y += 45;
				}
				TextBox[] boxes = new TextBox[p_labels.Length];
				for (int i = 0; i < p_labels.Length; i++)
				{
					Label label = new Label();
					label.Text = p_labels[i];
					label.SetBounds(10, y + 3, 170, 20);
					boxes[i] = new TextBox();
					boxes[i].Text = p_values[i];
					boxes[i].ReadOnly = i < p_readOnly;
					boxes[i].SetBounds(185, y, 205, 20);
					dialog.Controls.Add(label);
					dialog.Controls.Add(boxes[i]);
					y += 28;
				}
				Button ok = AddButton(dialog, "OK", DialogResult.OK, 230, y + 5, 75, 25);
				Button cancel = AddButton(dialog, "Cancel", DialogResult.Cancel, 315, y + 5, 75, 25);
				dialog.AcceptButton = ok;
				dialog.CancelButton = cancel;
				dialog.ClientSize = new Size(400, y + 40);
				// Cancel, Escape or closing the window gives null; OK returns the trimmed values
				// in label order.
				if (dialog.ShowDialog(this) != DialogResult.OK)
				{
					return null;
				}
				string[] values = new string[boxes.Length];
				for (int i = 0; i < boxes.Length; i++)
				{
					values[i] = boxes[i].Text.Trim();
				}
				return values;
			}
		}

		#endregion

		#region Players and settings

		private void LoadUsers()
		{
			// With no players in the user file, the first-time window shows on the front page.
			m_users.LoadUsers(InternetSettings.LocalUserFile);
			GameStatus.hasUsersInFile = UserFile.HasUsers(InternetSettings.LocalUserFile);
			GameStatus.showingFirstTime = !GameStatus.hasUsersInFile;
		}

		/// <summary>
		/// Makes a player current: the console shows the name, and the player's location and
		/// remembered password are used for the scores.
		/// </summary>
		internal void SetCurrentUser(string p_nickname)
		{
			// A null or unknown nickname clears the current player and all of the player's values.
			Hashtable user = p_nickname != null ? m_users.GetUser(p_nickname) : null;
			if (user == null)
			{
				m_currentUser = "";
				GameStatus.internetNickname = null;
				GameStatus.playerLocation = "";
				GameStatus.internetPassword = "";
				GameStatus.fbUser = false;
				GameStatus.fbAutoLogin = false;
				GameStatus.fbChallengeCheckStartup = false;
			}
			else
			{
				m_currentUser = p_nickname;
				GameStatus.internetNickname = p_nickname;
				GameStatus.playerLocation = m_users.UserValue(p_nickname, "location");
				// The stored password is used only when rememberpw is "true"; each flag is true
				// only for the exact text "true".
				GameStatus.internetPassword = m_users.UserValue(p_nickname, "rememberpw") == "true" ? m_users.UserValue(p_nickname, "password") : "";
				GameStatus.fbUser = m_users.UserValue(p_nickname, "fbuser") == "true";
				GameStatus.fbAutoLogin = m_users.UserValue(p_nickname, "fbautologin") == "true";
				GameStatus.fbChallengeCheckStartup = m_users.UserValue(p_nickname, "fbchallengecheckstartup") == "true";
			}
			// The name font follows the new name, and the player is saved as the current one.
			m_draw.AdjustNameFontSize();
			SaveSettings();
		}

		/// <summary>
		/// The fields UserFile keeps for a new player, or null when cancelled.
		/// </summary>
		protected virtual Hashtable AskNewPlayer()
		{
			string[] labels = { "Nickname:", "Location:", "Email:", "Year of birth:", "Gender (M/F):", "Password:", "Remember password (yes/no):" };
			string[] values = AskFields("Create Player", null, labels, new string[] { "", "", "", "", "", "", "yes" }, 0);
			if (values == null)
			{
				return null;
			}
			Hashtable user = new Hashtable();
			user["nickname"] = values[0];
			user["location"] = values[1];
			user["email"] = values[2];
			user["yob"] = values[3];
			user["gender"] = values[4];
			user["password"] = values[5];
			// Any answer starting with y or Y counts as yes; the field starts out as "yes".
			user["rememberpw"] = values[6].ToLower().StartsWith("y") ? "true" : "false";
			return user;
		}

		internal void CreatePlayer()
		{
			Hashtable user = AskNewPlayer();
			if (user == null)
			{
				return;
			}
			string nickname = (string)user["nickname"];
			// An empty nickname, or one already in the file, is refused with a message.
			if (nickname == null || nickname.Trim() == "")
			{
				Tell("A player needs a nickname.");
				return;
			}
			if (m_users.GetUser(nickname) != null)
			{
				Tell("The nickname " + nickname + " is taken already.");
				return;
			}
			// With Internet play on, the player is added only after the server agrees, in SignUp's
			// callback; otherwise the player is added at once.
			if (GameStatus.playNet)
			{
				SignUp(user);
				return;
			}
			AddNewPlayer(user);
		}

		private void AddNewPlayer(Hashtable p_user)
		{
			string nickname = (string)p_user["nickname"];
			string password = (string)p_user["password"];
			p_user["fbuser"] = "false";
			p_user["fbautologin"] = "false";
			p_user["fbchallengecheckstartup"] = "false";
			// A password that is not to be remembered is not written to the file.
			if ((string)p_user["rememberpw"] != "true")
			{
				p_user["password"] = "";
			}
			m_users.AddUser(p_user);
			m_users.WriteUsers(InternetSettings.LocalUserFile);
			GameStatus.hasUsersInFile = true;
			SetCurrentUser(nickname);
			// SetCurrentUser clears a password that is not remembered, so the typed password is
			// set again afterwards for this session.
			GameStatus.internetPassword = password;
		}

		/// <summary>
		/// Asks which player to make current, or to remove; null when cancelled.
		/// </summary>
		protected virtual string AskPlayer(string[] p_nicknames, out bool p_remove)
		{
			p_remove = false;
			using (Form dialog = NewDialog("Change Player", 300, 240))
			{
				ListBox list = new ListBox();
				list.Items.AddRange(p_nicknames);
				list.SetBounds(10, 10, 280, 180);
				if (list.Items.Count > 0)
				{
					list.SelectedIndex = 0;
				}
				Button choose = AddButton(dialog, "Choose", DialogResult.OK, 10, 200, 85, 28);
				// Remove closes the dialog with Abort, and Choose closes it with OK.
				AddButton(dialog, "Remove", DialogResult.Abort, 105, 200, 85, 28);
				Button cancel = AddButton(dialog, "Cancel", DialogResult.Cancel, 205, 200, 85, 28);
				dialog.Controls.Add(list);
				dialog.AcceptButton = choose;
				dialog.CancelButton = cancel;
				DialogResult result = dialog.ShowDialog(this);
				// Cancel, or a list with nothing selected, gives null.
				if (result == DialogResult.Cancel || list.SelectedItem == null)
				{
					return null;
				}
				p_remove = result == DialogResult.Abort;
				return (string)list.SelectedItem;
			}
		}

		internal void ChangePlayer()
		{
			bool remove;
			string nickname = AskPlayer(m_users.GetNickNames(), out remove);
			if (nickname == null)
			{
				return;
			}
			// Removing the current player leaves no current player; removing another player keeps
			// the current one.
			if (remove)
			{
				m_users.RemoveUser(nickname);
				m_users.WriteUsers(InternetSettings.LocalUserFile);
				GameStatus.hasUsersInFile = m_users.UserHash.Count > 0;
				if (nickname == m_currentUser)
				{
					SetCurrentUser(null);
				}
				return;
			}
			SetCurrentUser(nickname);
		}

		/// <summary>
		/// Reads the current player, the sound and the layout from the file GameStatus.iniFile
		/// names: one "key=value" a line.
		/// </summary>
		private void LoadSettings()
		{
			Hashtable settings = new Hashtable();
			if (File.Exists(GameStatus.iniFile))
			{
				foreach (string line in File.ReadAllLines(GameStatus.iniFile))
				{
					// Lines without "=", or starting with it, are skipped; a key given twice keeps
					// its last value.
					int eq = line.IndexOf('=');
					if (eq > 0)
					{
						settings[line.Substring(0, eq)] = line.Substring(eq + 1);
					}
				}
			}
			string layout = settings["layout"] as string;
			string player = settings["player"] as string;
			// Sound is off only for the exact value "off"; a missing key means on.
			bool sound = (settings["sound"] as string) != "off";
			// A missing layout, or one not in the layout file, falls back to "Original".
			if (layout == null || LayoutText(layout) == null)
			{
				layout = "Original";
			}
			// The chooser's buttons come in LayoutNames order, so the button at the layout's index
			// is selected.
			int i = 0;
			foreach (DrawerButton button in m_layoutChooser)
			{
				if (LayoutNames[i++] == layout)
				{
					m_layoutChooser.Selected = button;
				}
			}
			m_soundChoice.Selected = sound ? m_soundYes : m_soundNo;
			// Without a saved player, the first nickname in the file is made current; with no
			// players at all, SetCurrentUser(null) clears the current player.
			if (player == null && m_users.UserHash.Count > 0)
			{
				player = m_users.GetNickNames()[0];
			}
			SetCurrentUser(player);
		}

		private void SaveSettings()
		{
			// Nothing is written until the sound choice has a selection. LoadSettings gives it one
			// before its own call to SetCurrentUser saves.
			if (m_soundChoice == null || m_soundChoice.Selected == null)
			{
				return;
			}
			try
			{
				File.WriteAllLines(GameStatus.iniFile, new string[] {
					"player=" + m_currentUser,
					"sound=" + (GameStatus.playSound ? "on" : "off"),
					"layout=" + GameStatus.pileName });
			}
			catch (Exception e)
			{
				// A write failure is only written to the console.
				Console.WriteLine(e.Message + " in SaveSettings");
			}
		}

		#endregion

		#region Scores

		internal static string LocalScoreFile
		{
			get { return Path.Combine(GameSetup.dataDirectory, GameSetup.scoreFileLocal); }
		}

		/// <summary>
		/// The finished game's score goes on the layout's board at its rank.
		/// </summary>
		private void SaveScore()
		{
			ScoreBoard board = new ScoreBoard(LocalScoreFile, GameStatus.pileName);
			board.LoadBoard();
			// CheckScore gives the rank the score would take on the board. Only a rank above 0
			// gets a row written.
			int rank = board.CheckScore(GameStatus.player1Score);
			if (rank > 0)
			{
				string[] row = new string[ScoreBoardColumns.size];
				// Without a current player the row is named "Player", and the date column holds
				// DateTime ticks.
				row[ScoreBoardColumns.NAME] = GameStatus.internetNickname != null ? GameStatus.internetNickname : "Player";
				row[ScoreBoardColumns.LOCATION] = GameStatus.playerLocation;
				row[ScoreBoardColumns.SCORE] = Convert.ToString(GameStatus.player1Score);
				row[ScoreBoardColumns.SEED] = m_seedManager.seedName;
				row[ScoreBoardColumns.DATENUMBER] = Convert.ToString(DateTime.Now.Ticks);
				board.SaveNewScore(row, rank);
				// The rank is kept so that the scores window selects this row, at index rank - 1.
				GameStatus.scoreID = rank;
			}
			// The high score is reloaded after the save, so a new best shows at once; the score is
			// then sent when playing on the Internet.
			LoadHighScore();
			SendScore();
		}

		/// <summary>
		/// The console's top score: the local board's, or the net's when that is higher.
		/// </summary>
		internal void LoadHighScore()
		{
			ScoreBoard board = new ScoreBoard(LocalScoreFile, GameStatus.pileName);
			board.LoadBoard();
			GameStatus.highScore = board.GetHighScore();
			GameStatus.lastHighScorePlayer = board.GetHighScorePlayer();
			// highScoreNetPlayer stays null unless the net board's best is strictly higher than
			// the local one. The net board is read only with Internet play on, from the file that
			// FetchNetScores fills.
			GameStatus.highScoreNetPlayer = null;
			if (GameStatus.playNet)
			{
				ScoreBoard netBoard = new ScoreBoard(Path.Combine(GameSetup.dataDirectory, GameSetup.scoreFileNet), GameStatus.pileName);
				netBoard.LoadBoard();
				if (netBoard.GetHighScore() > GameStatus.highScore)
				{
					GameStatus.highScore = netBoard.GetHighScore();
					GameStatus.highScoreNetPlayer = netBoard.GetHighScorePlayer();
				}
			}
			// The bitmap is remade only once the view exists.
			if (m_draw != null)
			{
				m_draw.MakeHighScoreBitmap();
			}
		}

		/// <summary>
		/// Deals a row's play phrase on the layout in use.
		/// </summary>
		internal void PlayScoreRow(Hashtable p_row)
		{
			string seed = p_row["seed"] as string;
			// A row without a valid phrase is ignored.
			if (seed == null || !SeedManager.VerifyPhrase(seed))
			{
				return;
			}
			m_seedManager.seedName = seed;
			GameStatus.repeatingDeal = true;
			StartDeal();
		}

		/// <summary>
		/// The scores window: the layout's board in an owner-drawn list; Play deals the chosen
		/// row's phrase.
		/// </summary>
		internal void ShowLocalScores()
		{
			ScoreBoard board = new ScoreBoard(LocalScoreFile, GameStatus.pileName);
			board.LoadBoard();
			using (Form window = NewDialog("Local Scores: " + GameStatus.pileName, 760, 420))
			{
				window.BackgroundImage = m_gameImages.highScoreBackground;
				ListBox list = new ListBox();
				list.DrawMode = DrawMode.OwnerDrawFixed;
				list.SetBounds(10, 10, 740, 360);
				window.Controls.Add(list);
				string[] columns = { "nickname", "location", "score", "seed", "datestring" };
				int[] widths = { ScoreBoardColumns.colWidth1, ScoreBoardColumns.colWidth2, ScoreBoardColumns.colWidth3, ScoreBoardColumns.colWidth4, ScoreBoardColumns.colWidth5 };
				Brush[] brushes = { Brushes.White, new SolidBrush(Color.FromArgb(127, Color.Blue)), Brushes.Yellow, new SolidBrush(Color.FromArgb(64, Color.Black)) };
				ScoreboardUI ui = new ScoreboardUI(ref board, ref list, new Font("arial", 12, FontStyle.Bold, GraphicsUnit.Pixel), brushes, columns, widths);
				list.DrawItem += ui.Event;
				// The rank of the last saved score is selected when it lies within the list.
				if (GameStatus.scoreID > 0 && GameStatus.scoreID <= list.Items.Count)
				{
					list.SelectedIndex = GameStatus.scoreID - 1;
				}
				AddButton(window, "Play", DialogResult.OK, 580, 380, 80, 28);
				Button close = AddButton(window, "Close", DialogResult.Cancel, 670, 380, 80, 28);
				window.CancelButton = close;
				// Play with a row chosen closes the window and deals that row's phrase; list index
				// i is taken as boardRows[i].
				if (window.ShowDialog(this) == DialogResult.OK && list.SelectedIndex >= 0)
				{
					PlayScoreRow(board.boardRows[list.SelectedIndex]);
				}
			}
		}

		#endregion

		#region Help, tutorial and options

		internal void ShowHelp()
		{
			// Opening a screen closes the open drawer. The screens themselves are drawn by
			// DrawOverlays and closed by CloseOverlay.
			m_drawerManager.Opened = null;
			GameStatus.showingHelp = true;
		}

		internal void ShowPlayPhraseHelp()
		{
			m_drawerManager.Opened = null;
			GameStatus.showingPlayPhraseHelp = true;
		}

		internal void ShowInternetHelp()
		{
			GameStatus.showingInternetHelp = true;
		}

		internal void ShowAbout()
		{
			m_drawerManager.Opened = null;
			GameStatus.showingAboutScreen = true;
		}

		internal void ShowOptions()
		{
			m_drawerManager.Opened = null;
			GameStatus.showingOptions = true;
		}

		internal void SetSound(bool p_on)
		{
			// The choice takes effect and is saved at once.
			GameStatus.playSound = p_on;
			SoundSelector.disabled = !p_on;
			SaveSettings();
		}

		internal void StartTutorial()
		{
			GameStatus.showingFirstTime = false;
			// A deal refused by an expired trial leaves the state unchanged, and the tutorial does
			// not start.
			StartDeal();
			if (GameStatus.state != GameStates.DEALING)
			{
				return;
			}
			// The tutorial skips the flights: all 52 cards are put in place directly, and no drops
			// remain.
			for (int i = 0; i < 52; i++)
			{
				m_pile.PutCard(i, m_dealCards[i]);
			}
			GameStatus.CardsRemainingInAniDeal = 0;
			m_tutorial.Reset();
			// Pages run from 1 to 3; NextTutorialPage ends the tutorial after the third.
			GameStatus.tutorialPage = 1;
			GameStatus.state = GameStates.TUTORIAL;
		}

		/// <summary>
		/// The tutorial's pointer moves along TutorialManager's points; at each one the table
		/// takes a click where it rests.
		/// </summary>
		private void RunTutorial()
		{
			// MOVE_POINTER starts one pointer flight whose end calls PointerArrivedEvent.
			// SELECTION clicks the table where the pointer rests, with the point converted from
			// window to scene coordinates as for a real click.
			switch (m_tutorial.Run())
			{
				case TutorialManager.TutorialState.MOVE_POINTER:
					StraightLineAnimation sla = new StraightLineAnimation(GameSetup.FPS);
					sla.SetBitmap(m_gameImages.mousePointerBMP);
					sla.SetSpeed(GameSetup.cardSpeed);
					sla.SetMovement(m_tutorial.startPosition, m_tutorial.destPosition);
					sla.eventOnCompletion += m_tutorial.PointerArrivedEvent;
					m_animationManager.AddObject(sla);
					break;
				case TutorialManager.TutorialState.SELECTION:
					ClickTable(TranslateScreenPointToAdjustedPosition(m_tutorial.pointerPosition));
					break;
			}
		}

		internal void NextTutorialPage()
		{
			GameStatus.tutorialPage++;
			// After page 3, the tutorial, its animations and the table are cleared, and the front
			// page returns.
			if (GameStatus.tutorialPage > 3)
			{
				m_tutorial.Stop();
				m_animationManager.Stop();
				ClearTable();
				GameStatus.tutorialPage = 0;
				GameStatus.state = GameStates.JUST_OPENED;
			}
		}

		#endregion

		#region Internet

		/// <summary>
		/// The callback gets the whole answer text, status field included.
		/// </summary>
		internal delegate void NetDone(string p_answer);

		/// <summary>
		/// Filled by pool threads and emptied in frames on the UI thread, so it is synchronized.
		/// </summary>
		private Queue m_netAnswers = Queue.Synchronized(new Queue());
		/// <summary>
		/// Calls sent and not yet handled. It is raised in CallNet and lowered in
		/// ProcessNetAnswers, both on the UI thread.
		/// </summary>
		private int m_netCallsRunning;
		/// <summary>
		/// Number of frames the receiving indicator still shows after an answer.
		/// </summary>
		private int m_netReceivingFrames;
		private int m_netFrame;
		/// <summary>
		/// Set while answers are being handled. Tell shows a modal box, and timer ticks still run
		/// NextFrame while that box is open; this flag keeps those frames from handling answers
		/// again.
		/// </summary>
		private bool m_showingNetResult;
		/// <summary>
		/// The text ShowInternetStatus shows.
		/// </summary>
		internal string m_lastNetResult = "No Internet call has been made yet.";

		/// <summary>
		/// Calls a server script off the UI thread; p_done gets the answer at a later frame, when
		/// it is a success.
		/// </summary>
		internal void CallNet(string p_file, Hashtable p_parameters, NetDone p_done)
		{
			// The worker only calls the server and queues the file, the answer and the callback;
			// all other handling waits for ProcessNetAnswers on the UI thread.
			m_netCallsRunning++;
			System.Threading.ThreadPool.QueueUserWorkItem(delegate
			{
				string answer = InternetConnection.CallFile(p_file, p_parameters);
				m_netAnswers.Enqueue(new object[] { p_file, answer, p_done });
			});
		}

		/// <summary>
		/// Hands the answers that came in to their callers, shows failures, and steps
		/// GameStatus.internetProgress: -1..-3 while sending, 1..3 while receiving.
		/// </summary>
		private void ProcessNetAnswers()
		{
			m_netFrame++;
			if (m_netCallsRunning > 0)
			{
				// The indicator steps every 4 frames through three pictures. While sending, frames
				// 0 to 3 give -1, frames 4 to 7 give -2 and frames 8 to 11 give -3; while
				// receiving, the same steps give 1, 2 and 3.
				GameStatus.internetProgress = -(m_netFrame / 4 % 3 + 1);
			}
			else if (m_netReceivingFrames > 0)
			{
				m_netReceivingFrames--;
				GameStatus.internetProgress = m_netFrame / 4 % 3 + 1;
			}
			else
			{
				GameStatus.internetProgress = 0;
			}
			if (m_showingNetResult)
			{
				return;
			}
			// Guards against re-entry from frames drawn while a Tell box is open.
			m_showingNetResult = true;
			try
			{
				while (m_netAnswers.Count > 0)
				{
					object[] call = (object[])m_netAnswers.Dequeue();
					m_netCallsRunning--;
					// After each answer, the receiving indicator shows for FPS / 2 frames, about
					// half a second.
					m_netReceivingFrames = GameSetup.FPS / 2;
					string answer = (string)call[1];
					// Answers are tab-separated with the status first, and Split with a limit of 3
					// keeps any further tabs inside the third field. "success\tx\tScores saved"
					// gives the text "Scores saved"; an answer without tabs is used whole.
					string[] fields = answer.Split(new char[] { '\t' }, 3);
					// A failure's text may carry a whole exception; its first line says what failed.
					string text = (fields.Length == 3 ? fields[2] : answer).Split('\n')[0].Trim();
					m_lastNetResult = call[0] + ": " + text;
					// Only a "success" status runs the callback, which gets the whole answer; any
					// other status is told to the player.
					if (fields[0] == "success")
					{
						((NetDone)call[2])(answer);
					}
					else
					{
						Tell("The Internet call failed: " + text);
					}
				}
				// Results that other code put in internetResultsQueue are added to the status
				// text.
				while (GameStatus.internetResultsQueue.Count > 0)
				{
					m_lastNetResult += " (" + GameStatus.internetResultsQueue.Dequeue() + ")";
				}
			}
			finally
			{
				m_showingNetResult = false;
			}
		}

		internal void SetPlayNet(bool p_on)
		{
			// The high score is reloaded at once, because LoadHighScore reads the net board only
			// while playNet is on.
			GameStatus.playNet = p_on;
			LoadHighScore();
			if (p_on)
			{
				FetchNetScores();
			}
		}

		private static string NetPassword()
		{
			// The server gets the MD5 hex hash of the password, or of "" when there is none.
			return Utilities.CreateMD5HexHash(GameStatus.internetPassword != null ? GameStatus.internetPassword : "");
		}

		/// <summary>
		/// Signs the new player up on the server; the player is added when the server agrees.
		/// </summary>
		private void SignUp(Hashtable p_user)
		{
			Hashtable parameters = new Hashtable();
			parameters["nickname"] = p_user["nickname"];
			parameters["password"] = Utilities.CreateMD5HexHash((string)p_user["password"]);
			parameters["location"] = p_user["location"];
			parameters["email"] = p_user["email"];
			parameters["yob"] = p_user["yob"];
			parameters["gender"] = p_user["gender"];
			// The callback runs only on success, so a nickname the server refuses is never added
			// locally.
			CallNet(GameSetup.net_signup_CGIFile, parameters, delegate(string p_answer) { AddNewPlayer(p_user); });
		}

		/// <summary>
		/// Sends a finished game's score, then fetches the layout's net scores.
		/// </summary>
		private void SendScore()
		{
			// Scores go out only with Internet play on and a current player.
			if (!GameStatus.playNet || GameStatus.internetNickname == null)
			{
				return;
			}
			Hashtable parameters = new Hashtable();
			parameters["nickname"] = GameStatus.internetNickname;
			parameters["password"] = NetPassword();
			parameters["location"] = GameStatus.playerLocation;
			parameters["score"] = GameStatus.player1Score;
			parameters["seed"] = m_seedManager.seedName;
			parameters["layout"] = GameStatus.pileName;
			parameters["adid"] = m_adManager.ID;
			// The check time is set to MinValue so that the fetch after the send is never held
			// back by the interval.
			GameStatus.lastScoreCheckTime = DateTime.MinValue;
			CallNet(GameSetup.net_sethightscore_CGIFile, parameters, delegate(string p_answer) { FetchNetScores(); });
		}

		/// <summary>
		/// Fetches the layout's top net scores into GameSetup.scoreFileNet, no more often than
		/// InternetSettings.HighScoreAccessInterval (seconds) allows.
		/// </summary>
		internal void FetchNetScores()
		{
			// With an interval of 60, a second call 30 seconds after the first returns at once
			// without fetching.
			if (DateTime.Now.Subtract(GameStatus.lastScoreCheckTime).TotalSeconds < InternetSettings.HighScoreAccessInterval)
			{
				return;
			}
			GameStatus.lastScoreCheckTime = DateTime.Now;
			// The layout is copied now, so the answer fills the board of the layout that was asked
			// for, even if the player has changed layout in the meantime.
			string layout = GameStatus.pileName;
			Hashtable parameters = new Hashtable();
			parameters["layout"] = layout;
			CallNet(GameSetup.net_gethightscores_CGIFile, parameters, delegate(string p_answer)
			{
				ScoreBoard board = new ScoreBoard(Path.Combine(GameSetup.dataDirectory, GameSetup.scoreFileNet), layout);
				board.ResetBoardScores(layout);
				// Each line after the status is saved at rank 1, going from the last line to the
				// first, so the best line, saved last, takes rank 1. Only lines with exactly
				// ScoreBoardColumns.size fields are kept.
				string[] lines = p_answer.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
				// The first line is the status; each line after it is one rank, best first.
				for (int i = lines.Length - 1; i >= 1; i--)
				{
					string[] row = lines[i].TrimEnd('\r').Split('\t');
					if (row.Length == ScoreBoardColumns.size)
					{
						board.SaveNewScore(row, 1);
					}
				}
				LoadHighScore();
			});
		}

		internal void ShowInternetScores()
		{
			m_drawerManager.Opened = null;
			OpenBrowser(InternetSettings.ScoreBoards);
		}

		internal void ShowInternetStatus()
		{
			m_drawerManager.Opened = null;
			Tell(m_lastNetResult);
		}

		/// <summary>
		/// A typed message, or null when cancelled.
		/// </summary>
		protected virtual string AskFeedback()
		{
			string[] answers = AskFields("Feedback", "Tell us what you think of the game:", new string[] { "Message:" }, new string[] { "" }, 0);
			return answers == null ? null : answers[0];
		}

		internal void SendFeedback()
		{
			string message = AskFeedback();
			if (message == null)
			{
				return;
			}
			// Cancelling sends nothing, and an empty message is refused before any call.
			if (message.Trim() == "")
			{
				Tell("The feedback message is empty.");
				return;
			}
			Hashtable parameters = new Hashtable();
			parameters["nickname"] = GameStatus.internetNickname;
			parameters["message"] = message;
			CallNet(GameSetup.net_feedbackInGame_CGIFile, parameters, delegate(string p_answer)
			{
				// The server's reply text, its third tab field, is shown to the player.
				Tell(p_answer.Split(new char[] { '\t' }, 3)[2]);
			});
		}

		/// <summary>
		/// Asks the server for the newest version; a newer one than this program is reported.
		/// </summary>
		internal void CheckVersion()
		{
			// The version is asked for only when the network is enabled.
			if (!GameStatus.netEnabled)
			{
				return;
			}
			Hashtable parameters = new Hashtable();
			parameters["version"] = Application.ProductVersion;
			CallNet(GameSetup.net_getGameVersion_CGIFile, parameters, delegate(string p_answer)
			{
				Version newest;
				string[] fields = p_answer.Split(new char[] { '\t' }, 3);
				// The third field must parse as a Version and be strictly newer than
				// Application.ProductVersion; a text that does not parse is ignored.
				if (Version.TryParse(fields[2].Trim(), out newest) && newest > new Version(Application.ProductVersion))
				{
					Tell("Version " + newest + " of " + Application.ProductName + " is out. Get it at " + InternetSettings.DownloadPage);
				}
			});
		}

		#endregion

		#region Social sign-in

		/// <summary>
		/// Scene area of the login panel; a click in it opens the login options dialog.
		/// </summary>
		private static readonly Rectangle LoginPanel = new Rectangle(239, 200, 322, 120);

		internal void LogIn()
		{
			m_drawerManager.Opened = null;
			FacebookAccess fa = FacebookAccess.GetInstance();
			try
			{
				// A failed login is told to the player and nothing else changes; on success the
				// login panel shows.
				fa.Login(m_currentUser);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message + " in LogIn");
				Tell("The log in failed: " + e.Message);
				return;
			}
			LoggedIn();
			GameStatus.showingLogin = true;
		}

		/// <summary>
		/// The bubble shows the user's name; the player is marked a social user and challenges
		/// for the player are fetched.
		/// </summary>
		private void LoggedIn()
		{
			GameStatus.loggedIn = true;
			GameStatus.fbUser = true;
			// The mark as a social user is also written to the user file for the current player.
			SetUserValue("fbuser", "true");
			m_draw.AdjustNameFontSize();
			CheckChallenges();
		}

		internal void LogOut()
		{
			m_drawerManager.Opened = null;
			try
			{
				FacebookAccess.GetInstance().Logout();
			}
			catch (Exception e)
			{
				// A failed logout is told to the player, and the logged-in state stays.
				Tell(e.Message);
				return;
			}
			GameStatus.loggedIn = false;
			m_draw.AdjustNameFontSize();
		}

		private void SetUserValue(string p_key, string p_value)
		{
			// Without a current player in the file, nothing is stored.
			Hashtable user = m_users.GetUser(m_currentUser);
			if (user != null)
			{
				user[p_key] = p_value;
				m_users.WriteUsers(InternetSettings.LocalUserFile);
			}
		}

		/// <summary>
		/// Auto-login and the challenge check at start, or null when cancelled.
		/// </summary>
		protected virtual bool[] AskLoginOptions(bool p_autoLogin, bool p_challengeCheck)
		{
			using (Form dialog = NewDialog("Login", 300, 110))
			{
				CheckBox autoLogin = new CheckBox();
				autoLogin.Text = "Log in automatically";
				autoLogin.Checked = p_autoLogin;
				autoLogin.SetBounds(10, 10, 280, 24);
				CheckBox challengeCheck = new CheckBox();
				challengeCheck.Text = "Look for challenges at start";
				challengeCheck.Checked = p_challengeCheck;
				challengeCheck.SetBounds(10, 40, 280, 24);
				Button ok = AddButton(dialog, "OK", DialogResult.OK, 210, 75, 80, 26);
				dialog.Controls.Add(autoLogin);
				dialog.Controls.Add(challengeCheck);
				dialog.AcceptButton = ok;
				// The dialog has no cancel button; closing the window gives null.
				if (dialog.ShowDialog(this) != DialogResult.OK)
				{
					return null;
				}
				return new bool[] { autoLogin.Checked, challengeCheck.Checked };
			}
		}

		/// <summary>
		/// A click on the Login panel sets its options; false when the click is outside it.
		/// </summary>
		private bool ClickLogin(Point p_point)
		{
			if (!LoginPanel.Contains(p_point))
			{
				return false;
			}
			// The dialog starts with the current settings; cancelling keeps them.
			bool[] options = AskLoginOptions(GameStatus.fbAutoLogin, GameStatus.fbChallengeCheckStartup);
			if (options != null)
			{
				SetLoginOptions(options[0], options[1]);
			}
			return true;
		}

		/// <summary>
		/// Keeps the player's auto-login and challenge check; with auto-login on, the session is
		/// stored on the server for the next start.
		/// </summary>
		internal void SetLoginOptions(bool p_autoLogin, bool p_challengeCheck)
		{
			GameStatus.fbAutoLogin = p_autoLogin;
			GameStatus.fbChallengeCheckStartup = p_challengeCheck;
			SetUserValue("fbautologin", p_autoLogin ? "true" : "false");
			SetUserValue("fbchallengecheckstartup", p_challengeCheck ? "true" : "false");
			FacebookAccess fa = FacebookAccess.GetInstance();
			// The session is stored on the server only with auto-login on and a live login.
			// Without offline access, the browser is first sent to the page that grants it.
			if (!p_autoLogin || !fa.LoggedIn)
			{
				return;
			}
			if (!fa.GotOnlineAccess())
			{
				OpenBrowser(fa.OfflineAccessURL());
			}
			Hashtable parameters = new Hashtable();
			parameters["action"] = "store";
			parameters["nickname"] = m_currentUser;
			parameters["session_key"] = fa.SessionKey;
			parameters["uid"] = fa.Id;
			parameters["secret"] = fa.SessionSecret;
			InternetConnection.CallFile(GameSetup.net_facebookdbautologins_CGIFile, parameters);
		}

		/// <summary>
		/// At the start: the stored session of a player with auto-login is restored, and with the
		/// challenge check on, challenges are fetched.
		/// </summary>
		internal void AutoLogin()
		{
			// Without a current player, or without auto-login, only the challenge check may run.
			if (m_currentUser == "" || !GameStatus.fbAutoLogin)
			{
				if (GameStatus.fbChallengeCheckStartup)
				{
					CheckChallenges();
				}
				return;
			}
			Hashtable parameters = new Hashtable();
			parameters["action"] = "get";
			parameters["nickname"] = m_currentUser;
			// The stored session is asked for on the UI thread. An answer of exactly six fields
			// starting with "success" carries the session in fields 3 to 5, which SetSession must
			// accept; anything else clears the session.
			string[] fields = InternetConnection.CallFile(GameSetup.net_facebookdbautologins_CGIFile, parameters).Split('\t');
			FacebookAccess fa = FacebookAccess.GetInstance();
			if (fields.Length == 6 && fields[0] == "success" && fa.SetSession(m_currentUser, fields[3], fields[4], fields[5]))
			{
				LoggedIn();
			}
			else
			{
				fa.Clear();
			}
		}

		/// <summary>
		/// Fetches a challenge for the player: the console shows the challenger and the score to
		/// beat, and the next deal plays its phrase and layout.
		/// </summary>
		internal void CheckChallenges()
		{
			FacebookAccess fa = FacebookAccess.GetInstance();
			Hashtable parameters = new Hashtable();
			parameters["action"] = "get";
			parameters["uid"] = fa.Id;
			parameters["nickname"] = m_currentUser;
			string[] fields = InternetConnection.CallFile(GameSetup.net_dbChallenge_CGIFile, parameters).Split('\t');
			// A challenge needs at least seven fields and a "success" status, with the challenger,
			// score, phrase and layout in fields 3 to 6.
			if (fields.Length < 7 || fields[0] != "success")
			{
				return;
			}
			FacebookChallengeData challenge = fa.ChallengeData;
			challenge.challengerName = fields[3];
			challenge.score = Convert.ToInt32(fields[4]);
			challenge.seed = fields[5];
			challenge.layout = fields[6];
			challenge.active = true;
			m_draw.MakeScoreToBeatBitmap();
			// The phrase is set for the next deal. The layout is set only when it is known,
			// through ChooseLayout, which also saves it.
			m_seedManager.seedName = challenge.seed;
			if (LayoutText(challenge.layout) != null)
			{
				ChooseLayout(challenge.layout);
			}
		}

		/// <summary>
		/// The friends chosen to be challenged, or null.
		/// </summary>
		protected virtual string[] AskFriends(Hashtable p_friends)
		{
			// With no friends, null is returned without showing a dialog.
			if (p_friends.Count == 0)
			{
				return null;
			}
			using (Form dialog = NewDialog("Challenge friends", 300, 240))
			{
				CheckedListBox list = new CheckedListBox();
				list.CheckOnClick = true;
				// uids runs parallel to the list items, so the checked indices map back to friend
				// ids.
				List<string> uids = new List<string>();
				foreach (DictionaryEntry friend in p_friends)
				{
					uids.Add((string)friend.Key);
					list.Items.Add(friend.Value);
				}
				list.SetBounds(10, 10, 280, 180);
				AddButton(dialog, "Challenge", DialogResult.OK, 110, 200, 85, 28);
				AddButton(dialog, "Cancel", DialogResult.Cancel, 205, 200, 85, 28);
				dialog.Controls.Add(list);
				if (dialog.ShowDialog(this) != DialogResult.OK || list.CheckedIndices.Count == 0)
				{
					return null;
				}
				string[] chosen = new string[list.CheckedIndices.Count];
				for (int i = 0; i < chosen.Length; i++)
				{
					chosen[i] = uids[list.CheckedIndices[i]];
				}
				return chosen;
			}
		}

		/// <summary>
		/// After a game while logged in: the score goes to the feed, an answered challenge is
		/// done, and the player may challenge friends to the same deal.
		/// </summary>
		private void ShareGame()
		{
			FacebookAccess fa = FacebookAccess.GetInstance();
			// An answered challenge is reported done even when not logged in; the feed and new
			// challenges need a login.
			if (fa.ChallengeData.active)
			{
				fa.ChallengeData.active = false;
				Hashtable done = new Hashtable();
				done["action"] = "done";
				done["uid"] = fa.Id;
				done["nickname"] = m_currentUser;
				InternetConnection.CallFile(GameSetup.net_dbChallenge_CGIFile, done);
			}
			if (!fa.LoggedIn)
			{
				return;
			}
			try
			{
				fa.SendFeed(1, GameTokens());
				string[] chosen = AskFriends(fa.GetFriends(fa.Id));
				if (chosen == null)
				{
					return;
				}
				Hashtable challenge = GameTokens();
				challenge["action"] = "send";
				challenge["uid"] = fa.Id;
				challenge["to"] = string.Join(",", chosen);
				challenge["name"] = fa.FacebookUserName;
				// The notification goes out only when the challenge was sent.
				if (fa.SendFacebookChallenge(chosen, challenge))
				{
					fa.SendNotification(chosen, GameTokens());
				}
				else
				{
					Tell("The challenge could not be sent.");
				}
			}
			catch (Exception e)
			{
				// Any error from the social calls is told to the player.
				Tell(e.Message);
			}
		}

		/// <summary>
		/// The same four values go to the feed, the challenge and the notification.
		/// </summary>
		private Hashtable GameTokens()
		{
			Hashtable tokens = new Hashtable();
			tokens["score"] = GameStatus.player1Score;
			tokens["seed"] = m_seedManager.seedName;
			tokens["layout"] = GameStatus.pileName;
			tokens["nickname"] = m_currentUser;
			return tokens;
		}

		#endregion
	}
}
