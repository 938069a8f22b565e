/*
 * Holds the shared screen layout as static Rectangle fields, each given as x, y, width and height
 * in pixels, plus font sizes and a color palette. The fields are static and not readonly, so any
 * assignment changes the value for every reader at once. DrawCardGame reads colors.backgroundColor
 * only when its constructor builds the background brush, so a later change to that color does not
 * reach an existing DrawCardGame.
 */
using System.Drawing;

namespace _52Pickup
{
	public struct coors
	{
		/// <summary>
		/// Side-by-side columns: the first spans x 5 to 70 and the second 75 to 140, leaving a
		/// 5-pixel gap before the pile at x 155.
		/// </summary>
		public static Rectangle trickbox1 = new Rectangle(5, 50, 65, 345);
		public static Rectangle trickbox2 = new Rectangle(75, 50, 65, 345);
		public static Rectangle scoreTrickbox1 = new Rectangle(5, 400,80,40);
		public static Rectangle scoreTrickbox2 = new Rectangle(80, 400,80,40);
		/// <summary>
		/// Spans y 455 to 599 across the lower window, below the pile, which ends at y 425.
		/// </summary>
		public static Rectangle discardPile = new Rectangle(5, 455, 795, 144);
		public static Rectangle pile = new Rectangle(155, 50, 630, 375);
	
		//Setting up for the top frame.
		public static Rectangle console = new Rectangle(5, 5, 780, 40);

		/// <summary>
		/// Label and value pairs in the top strip; each value box starts right of its label, e.g.
		/// the pile name begins at x 90 while its label starts at 15.
		/// </summary>
		public static Rectangle pileNameLabel = new Rectangle(15, 10, 80, 26);
		public static Rectangle pileName = new Rectangle(90, 10, 190, 26);

		public static Rectangle scoreOnlyPlayerLabel = new Rectangle(210, 10, 70, 26);
		public static Rectangle scoreOnlyPlayer = new Rectangle(290, 11, 100, 30);

		public static Rectangle playerNameLabel = new Rectangle(380, 10, 80, 30);
		public static Rectangle playerName = new Rectangle(450, 10, 160, 30);
		/// <summary>
		/// Each score label shares its exact rectangle with its value, and player 2 begins at x 476
		/// = 330 + 146, so the two score areas sit edge to edge.
		/// </summary>
		public static Rectangle scorePlayer1Label = new Rectangle(330, 1, 146, 23);
		public static Rectangle scorePlayer1 = new Rectangle(330, 1, 146, 23);
		public static Rectangle scorePlayer2Label = new Rectangle(476, 1, 146, 23);
		public static Rectangle scorePlayer2 = new Rectangle(476, 1, 146, 23);

		public static Rectangle topScoreLabel = new Rectangle(614, 10, 50, 26);
		/// <summary>
		/// Starts at y -3, so it reaches slightly above the window's top edge; the text and logo
		/// rectangles below both lie inside it.
		/// </summary>
		public static Rectangle networkBubble = new Rectangle(170,-3,186,57);
		public static Rectangle networkBubbleText= new Rectangle(216,18,140,26);
		public static Rectangle networkBubbleLogo= new Rectangle(186,11,28,28);
		public static Rectangle topScore = new Rectangle(715, 11, 93, 30);
		public static Rectangle onTheNet = new Rectangle(654, 12, 65, 15);
		public static Rectangle scoreToBeat = new Rectangle(689,23,93,30);
		public static Rectangle scoreToBeatLabel = new Rectangle(604,25,93,30);
		public static Rectangle challengerName = new Rectangle(674, 11, 170, 15);
		public static Rectangle challengerNameLabel = new Rectangle(604, 11, 170, 15);
		public static Rectangle topScoreName = new Rectangle( 660, 25,  120, 15);

		public static Rectangle internetStatus = new Rectangle( 700, 45, 90, 12);
		public static Rectangle playPhrase = new Rectangle( 360, 300, 240, 40);

		//Drawers
		public static Rectangle btnPlayDrawer = new Rectangle(  5, 500, 74, 12);
		/// <summary>
		/// Drawer tabs step 15 pixels down from y 500 with height 12, leaving 3 pixels between
		/// tabs.
		/// </summary>
		public static Rectangle btnHighScoreDrawer = new Rectangle(5, 515, 74, 12);
		public static Rectangle btnInternetDrawer = new Rectangle(5, 530, 74, 12);
		public static Rectangle btnHelpDrawer = new Rectangle(5, 545, 74, 12);
		public static Rectangle btnOptionDrawer = new Rectangle(5, 560, 74, 12);

		/// <summary>
		/// Drawer buttons use four slots at x 85, 240, 395 and 550, each 150 wide with 5-pixel
		/// gaps; buttons of different drawers reuse the same slots, so a rectangle alone does not
		/// say which button it belongs to.
		/// </summary>
		public static Rectangle drBtnRedeal = new Rectangle( 85, 510, 150, 50);
		public static Rectangle drBtnNewDeal = new Rectangle( 240, 510, 150, 50);
		public static Rectangle drBtnLayout = new Rectangle( 395, 510, 150, 50);
		public static Rectangle drBtnExit = new Rectangle( 550, 510, 150, 50);
		public static Rectangle drBtnTutorial = new Rectangle( 85, 510, 150, 50);
		public static Rectangle drBtnHelp = new Rectangle( 240, 510, 150, 50);
		public static Rectangle drBtnAbout = new Rectangle( 395, 510, 150, 50);

		public static Rectangle drBtnLocalScores = new Rectangle( 85, 510, 150, 50);
		public static Rectangle drBtnInternetScores = new Rectangle( 240, 510, 150, 50);

		public static Rectangle drBtnSetupUser = new Rectangle( 85, 510, 150, 50);
		public static Rectangle drBtnLogIn = new Rectangle( 240, 510, 150, 50);
		public static Rectangle drBtnLogOut = new Rectangle( 395, 510, 150, 50);
		public static Rectangle drBtnInternetStatus = new Rectangle( 550, 510, 150, 50);

		public static Rectangle drBtnPlay = new Rectangle( 325, 175, 150, 75);
		//First Page Options (FPOptions)
		public static Rectangle drBtnFPOptions = new Rectangle( 20, 235, 150, 50);
		/// <summary>
		/// First-page option buttons stack at x 20 every 55 pixels, 50 high plus a 5-pixel gap,
		/// continuing down from y 235.
		/// </summary>
		public static Rectangle drBtnFPLocalScores = new Rectangle( 20, 290, 150, 50);
		public static Rectangle drBtnFPInternetScores = new Rectangle( 20, 345, 150, 50);
		public static Rectangle drBtnFPChangePlayer = new Rectangle( 20, 400, 150, 50);
		public static Rectangle drBtnFPCreatePlayer = new Rectangle( 20, 455, 150, 50);
		public static Rectangle drBtnFPInternetStatus = new Rectangle( 20, 510, 150, 50);

		/// <summary>
		/// Help buttons form the same 55-pixel column at x 624 from y 290, with feedback placed
		/// above at y 190.
		/// </summary>
		public static Rectangle drBtnFPHelpTutorial = new Rectangle( 624, 290, 150, 50);
		public static Rectangle drBtnFPHelpGamePlay = new Rectangle( 624, 345, 150, 50);
		public static Rectangle drBtnFPHelpPlayPhrase = new Rectangle( 624, 400, 150, 50);
		public static Rectangle drBtnFPHelpInternet = new Rectangle( 624, 455, 150, 50);
		public static Rectangle drBtnFPHelpAbout = new Rectangle( 624, 510, 150, 50);
		public static Rectangle drBtnFPFeedback = new Rectangle( 624, 190, 150, 50);

		/// <summary>
		/// Layout choices form two rows of four with individual sizes, the top row near y 360 and
		/// the bottom row near y 441.
		/// </summary>
		public static Rectangle drBtnFPLayoutFrame = new Rectangle(190, 360, 95, 61);
		public static Rectangle drBtnFPLayoutOverlap = new Rectangle( 309, 368, 96, 54 );
		public static Rectangle drBtnFPLayoutOriginal = new Rectangle( 419, 378, 88, 44 );
		public static Rectangle drBtnFPLayoutChessboard = new Rectangle( 522, 360, 82, 61);
		public static Rectangle drBtnFPLayoutRandom = new Rectangle( 190, 441, 97, 65);
		public static Rectangle drBtnFPLayoutTight = new Rectangle( 316, 447, 81, 61);
		public static Rectangle drBtnFPLayoutClovers = new Rectangle( 428, 442, 54, 66);
		public static Rectangle drBtnFPLayoutTracks = new Rectangle( 513, 443, 91, 62);

		/// <summary>
		/// Yes ends at x 479 exactly where no begins, so the two sound buttons sit edge to edge.
		/// </summary>
		public static Rectangle drBtnOptionsSoundYes = new Rectangle(409,245,70,45);
		public static Rectangle drBtnOptionsSoundNo = new Rectangle(479,245,70,45);
		
		public static Rectangle drBtnFPPlayPhrase = new Rectangle( 190, 290, 150, 50);
		public static Rectangle msgBox = new Rectangle(190,360,250,200);
		public static Rectangle msgBoxYes = new Rectangle(190,290,50,50);
		public static Rectangle msgBoxNo = new Rectangle(210,290,50,50);

		/// <summary>
		/// Stacked on the centre column at x 325, the same x as the main play button.
		/// </summary>
		public static Rectangle drBtnFPTutorialFirstTimeWindow = new Rectangle( 325, 155, 150, 50);
		public static Rectangle drBtnFPCreatePlayerFirstTimeWindow = new Rectangle( 325, 250, 150, 50);
		public static Rectangle drBtnFPPlayFirstTimeWindow = new Rectangle( 325, 342, 150, 75);

		//about page coordinates
		public static Rectangle aboutLinkMine = new Rectangle(251,195,327,20);
		public static Rectangle aboutLinkSponsor = new Rectangle(251,285,327,20);
		public static Rectangle aboutLinkScores = new Rectangle(251,365,327,20);

		//Help page coordinates
		public static Rectangle helpOnlineLink= new Rectangle(624,265,150,20);

		//General vars for all
		public static int lineThickness = 3;

		public static int fontSize = 19; //for file help_us.txt
		public static int dataFontSize = 19; //changed via options for high scores
		public static int socialNetworkFontSize = 12;
	}
	public struct colors
	{
		/// <summary>
		/// Alpha 255 makes this and the other FromArgb colors fully opaque; the remaining three
		/// values are red, green and blue.
		/// </summary>
		public static Color backgroundColor = Color.FromArgb(255, 135,206,235 ); //SkyBlueish
		public static Color activeBoxBorder = Color.PaleGreen;
		public static Color inactiveBoxBorder = Color.LightBlue;
		public static Color activeBoxScoreBorder = Color.Yellow;
		public static Color inactiveBoxScoreBorder = Color.LightBlue;
		public static Color activeBoxScore = Color.Yellow;
		public static Color inactiveBoxScore = Color.LightBlue;
		public static Color activeScoreLabel = Color.White;
		public static Color activeScoreNumber = Color.FromArgb(255, 255, 245, 0);
		public static Color inactiveScoreLabel = Color.White;

		public static Color inactiveScoreNumber = Color.FromArgb(255, 179, 219, 255);
		public static Color activePlayerLabel = Color.White;
		public static Color activePlayerName = Color.Yellow;
		public static Color highScoreToBeat = Color.White;
		public static Color lowScoreToBeat = Color.White;

		public static Color pileLabel = Color.White;
		public static Color pileName = Color.Yellow; 
	}


}
