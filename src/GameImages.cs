using System;
using System.Collections;
using System.Drawing; // for Bitmap

namespace _52Pickup
{
    /// <summary>
    /// Holds the loaded bitmaps. Every field starts as null and stays null until something assigns
    /// it, so code that draws any of them must handle null.
    /// </summary>
    public class GameImages
    {
        public Bitmap highScoreBackground      = null;
        public Bitmap trickScoreDigits         = null;          // numbers that are used to draw in the trick piles
        /// <summary>
        /// Null until an array is created and filled; its length is set by whatever allocates it.
        /// </summary>
        public Bitmap[] cardImages             = null;
        public Bitmap bottomHillBMP            = null;
        public Bitmap bottomHillOverlapBMP     = null;
        public Bitmap topPanelBMP              = null;   // interior images - the ones that are normally hidden from player
        public Bitmap darkSkyBMP               = null;
        public Bitmap mousePointerBMP          = null;
        public Bitmap tutorialBackgroundBMP    = null;
        public Bitmap moreEnjoyableBMP         = null;
        public Bitmap pickupTitleBMP           = null;
        public Bitmap rainbowBMP               = null;
        public Bitmap facebookLogo28x28BMP     = null;
        public Bitmap networkBubbleBMP         = null;
        public Bitmap layoutBMP                = null;
        public Bitmap tutorialBMP              = null;
        public Bitmap drbtnPlayBMP             = null;
        public Bitmap playInternetBMP          = null;
        public Bitmap noXBMP                   = null; // red x
        public Bitmap yesCheckBMP              = null; // green check
        public Bitmap noCheckSmallBMP          = null;
        public Bitmap yesCheckSmallBMP         = null;
        public Bitmap optionsScreenBMP         = null;
        public Bitmap drbtnPlayDrawerBMP         = null;
        public Bitmap drbtnHighsDrawerBMP      = null;
        public Bitmap drbtnInternetDrawerBMP   = null;
        public Bitmap drbtnHelpDrawerBMP       = null;
        public Bitmap drbtnOptionsDrawerBMP    = null;
        public Bitmap drbtnRedealBMP           = null;
        public Bitmap drbtnNewDealBMP          = null;
        public Bitmap drbtnLayoutBMP           = null;
        public Bitmap drbtnQuitGameBMP         = null;
        public Bitmap drbtnLocalHighsBMP       = null;
        public Bitmap drbtnInternetHighsBMP    = null;
        public Bitmap drbtnHelpTutorialBMP     = null;
        public Bitmap drbtnHelpAboutBMP        = null;
        public Bitmap drbtnHelpGamePlayBMP     = null;
        public Bitmap drbtnHelpInternetBMP     = null;
        public Bitmap drbtnHelpPlayPhraseBMP   = null;
        public Bitmap drbtnFPFeedbackBMP       = null;
        public Bitmap drbtnFPOptionsBMP        = null;
        public Bitmap drbtnCreatePlayerBMP     = null;
        public Bitmap drbtnChangePlayerBMP     = null;
        public Bitmap drbtnLogInBMP            = null;
        public Bitmap drbtnLogOutBMP           = null;
        public Bitmap drbtnInternetStatusBMP   = null;
        public Bitmap drbtnFPPlayPhraseBMP     = null;
        public Bitmap drbtnFPLayoutFrameBMP    = null;
        public Bitmap drbtnFPLayoutOverlapBMP  = null;
        public Bitmap drbtnFPLayoutOriginalBMP = null;
        public Bitmap drbtnFPLayoutChessboardBMP = null;
        public Bitmap drbtnFPLayoutRandomBMP   = null;
        public Bitmap drbtnFPLayoutTightBMP    = null;
        public Bitmap drbtnFPLayoutCloversBMP  = null;
        public Bitmap drbtnFPLayoutTracksBMP   = null;
        public Bitmap msgboxbtnYesBMP          = null;
        public Bitmap msgboxbtnNoBMP           = null;
    } // end of GameImages class
    /// <summary>
    /// File names, sizes and speeds as compile-time constants. A const value is copied into every
    /// assembly that uses it, so changing one means rebuilding those assemblies.
    /// </summary>
    public class GameSetup {
        public const string scoreFileLocal           = "scores.xml";
        public const string scoreFileNet             = "scores-net.xml";
        public const string scoreDigitsBMP           = "trick-scores-1.png";
        public const string bottomHillBMP            = "hills-1.png";             
        public const string bottomHillOverlapBMP     = "hills-2.png";             
        public const string darkSkyBMP               = "dark-sky-1.png";
        public const string rainbowBMP               = "rainbow.png";   
        public const string topPanelBMP              = "top-panel.png";           
        public const string mousePointerBMP          = "mouse-pointer.png";
        public const string tutorialBackgroundBMP    = "tutorial-background.png";
        public const string moreEnjoyableBMP         = "more-enjoyable-text.png";
        public const string pickupTitleBMP           = "52-pickup-title-logo.png";
        /// <summary>
        /// changeUserBMP and drbtnChangePlayerBMP name the same file, as do setNewUserBMP and
        /// drbtnCreatePlayerBMP, and layoutBMP and drbtnLayoutBMP. Renaming the image on disk means
        /// updating both constants of a pair.
        /// </summary>
        public const string changeUserBMP            = "btn-change-player.png";   
        public const string setNewUserBMP            = "btn-create-player.png";   
        public const string layoutBMP                = "btn-layout.png";          
        public const string drbtnPlayBMP             = "btn-play.png";            
        public const string playInternetBMP          = "play_internet.png";
        public const string noXBMP                   = "no_x.png"; 
        public const string yesCheckBMP              = "yes_check.png";
        public const string yesCheckSmallBMP         = "yes_check_small.png";
        public const string noCheckSmallBMP          = "no_x_small.png";
        
        public const string optionsScreen            = "options-background.png";
        public const string networkBubble            = "networkbubble.png";
        public const string facebookLogo28x28        = "facebook_logo_28x28.png"; 
        public const string drbtnPlayDrawerBMP       = "btn-play-drawer.png";
        public const string drbtnHighsDrawerBMP      = "btn-high-score-drawer.png";
        public const string drbtnInternetDrawerBMP   = "btn-internet-drawer.png";
        public const string drbtnHelpDrawerBMP       = "btn-help-drawer.png";
        public const string drbtnOptionsDrawerBMP    = "btn-options-drawer.png";
        public const string drbtnRedealBMP           = "btn-redeal.png";
        public const string drbtnNewDealBMP          = "btn-new-deal.png";
        public const string drbtnLayoutBMP           = "btn-layout.png";
        public const string drbtnExitBMP             = "btn-exit.png";
        public const string drbtnQuitGameBMP         = "btn-quit-game.png";
        public const string drbtnLocalHighsBMP       = "btn-local-scores.png";
        public const string drbtnInternetHighsBMP    = "btn-internet-scores.png";
        public const string drbtnFPOptionsBMP        = "btn-options.png";
        public const string drbtnHelpTutorialBMP     = "btn-help-tutorial.png";
        public const string drbtnHelpAboutBMP        = "btn-help-about.png";
        public const string drbtnHelpGamePlayBMP     = "btn-help-game-play.png";
        public const string drbtnHelpInternetBMP     = "btn-help-internet.png";
        public const string drbtnHelpPlayPhraseBMP   = "btn-help-play-phrase.png";
        public const string drbtnFPFeedbackBMP       = "btn-feedback.png";
        public const string drbtnCreatePlayerBMP     = "btn-create-player.png";
        public const string drbtnChangePlayerBMP     = "btn-change-player.png";
        public const string drbtnLogInBMP            = "btn-log-in.png"; 
        public const string drbtnLogOutBMP           = "btn-log-out.png"; 
        public const string drbtnStatusInternetBMP   = "btn-internet-status.png"; 
        public const string drbtnFPPlayPhraseBMP     = "btn-play-phrase.png";
        public const string drbtnFPLayoutFrameBMP     = "layout-frame-icon.png";
        public const string drbtnFPLayoutOverlapBMP   = "layout-overlap-icon.png";   
        public const string drbtnFPLayoutOriginalBMP  = "layout-original-icon.png"; 
        public const string drbtnFPLayoutChessboardBMP = "layout-chessboard-icon.png";
        public const string drbtnFPLayoutRandomBMP     = "layout-random-icon.png";  
        public const string drbtnFPLayoutTightBMP      = "layout-tight-icon.png";   
        public const string drbtnFPLayoutCloversBMP    = "layout-clovers-icon.png"; 
        public const string drbtnFPLayoutTracksBMP     = "layout-tracks-icon.png";  
        public const string msgboxbtnYesBMP            = "btn-yes.png";
        public const string msgboxbtnNoBMP             = "btn-no.png"; 
        public const string pileFile                 = "pilelist.txt"; // this is the name of the file that contains pile layout information. It is not subject to 8.3 restrictions.
        /// <summary>
        /// A relative path, resolved against the process's current working directory, which is not
        /// always the folder holding the executable.
        /// </summary>
        public const string dataDirectory            = ".";
        /// <summary>
        /// The script names carry their version, so a new server-side version of a script means
        /// changing the name here too.
        /// </summary>
        public const string net_signup_CGIFile       = "signup.v.1.5.pl";
        public const string net_gethightscores_CGIFile  = "gethighscores.v.1.5.pl";
        public const string net_sethightscore_CGIFile = "sethighscore.v.1.5.pl";
        public const string net_feedbackInGame_CGIFile = "feedbackInGame.v.1.5.pl";
        public const string net_dbChallenge_CGIFile     = "facebookdbchallenge.v.1.5.pl";
        public const string net_facebookdbautologins_CGIFile = "facebookdbautologins.v.1.5.pl";
        public const string net_getGameVersion_CGIFile = "getGameVersion.v.1.5.pl";
        /// <summary>
        /// The smallest window is 800 by 600 pixels.
        /// </summary>
        public const int minimalWindowSizeX = 800;
        public const int minimalWindowSizeY = 600;
        /// <summary>
        /// Cards are 65 by 90 pixels, so ten cards side by side span 650 pixels, which fits inside
        /// the 800-pixel minimal width.
        /// </summary>
        public const int cardWidth = 65;
        public const int cardHeight = 90;
        /// <summary>
        /// swipeSpeed is six times cardSpeed (3000 / 500).
        /// </summary>
        public const int cardSpeed = 500;
        public const int swipeSpeed = 3000;
        /// <summary>
        /// At 28 frames per second one frame lasts about 1000 / 28 ≈ 36 ms.
        /// </summary>
        public const int FPS = 28; // normal = 28
        public const string expiryDate = "";
    }
    /// <summary>
    /// Process-wide state kept in static fields, shared by every part of the program. Fields
    /// without an initializer start at the type default: false, 0 or null.
    /// </summary>
    public class GameStatus {
        // =========== game plays
        public const int JUST_OPENED = 1;
        /// <summary>
        /// The play-state constants start at 1, so an int left at its default 0 matches none of
        /// them.
        /// </summary>
        public const int PLAYING = 2;
        public const int GAME_ENDING = 3;
        public const int GAME_OVER = 4;
        public const int GAME_CLOSING = 5;
        public const int TUTORIAL = 6;
        // =========== debug 
        public static bool debug1 = false;
        // =========== internet 
        public static bool netEnabled = true;
        public static bool playNet = false;  // if player is currently playing a flash-connected game
        public static bool loggedIn = false;
        public static bool fbUser = false;
        public static bool fbAutoLogin = false;
        public static bool fbChallengeCheckStartup = false;
        public static string lastHighScorePlayer = "";
        // =========== sound 
        public static bool playSound;
        public static string iniFile;
        // =========== misc
        public static int trick1Score;                  // score in the left trick pile
        public static int trick2Score;                  // score in the right trick pile
        public static int selectedTrick;
        public static int player1Score;
        public static int player2Score;
        public static int leftTrickRunCount;
        public static int rightTrickRunCount;
        public static int numberOfPlayers;
        /// <summary>
        /// This field is of type GameStates, not int, so the int constants above are not its
        /// values.
        /// </summary>
        public static GameStates state;                 // Tells the game of the current state.
        public static int numGamesPlayed;                                        
        public static bool repeatingDeal;               // Is the current deal just a replay of the last one?
        public static bool showingHelp;
        public static bool showingPlayPhraseHelp;
        public static bool showingInternetHelp;
        public static bool showingFirstTime;
        public static bool showingGameOverMessage;
        public static bool showingAboutScreen;
        public static bool showingLogin;
        public static bool showingFacebookOptions;
        public static bool showingOptions = false;
        public static string playerScoreININame;        // The name of the player to use for local high scores - this name is really not used, as high score information is kept in .XML files now.
        public static string internetScoreININame;      // The name of the player to use for internet high scores
        public static string settingsFilePath;
        /// <summary>
        /// The arrays, the Hashtable and the Queue below stay null until something creates them.
        /// </summary>
        public static string[] challengedRow;
        public static int venue;                        // whether playing game locally, or via internet - where scores gets saved.
        public static string internetNickname;
        public static string internetPassword;
        public static string playerLocation;
        public static string[,] pileLists;
        public static long lastDateTime;
        public static int internetProgress;             // progress variable to be used by web application
        public static string strLayoutChoice;           // choice of layout made by player on options screen
        public static string pileName;                  // name of pileList to use. The piles in the chosen pile list are used to layout the piles on the table. Package different layouts using different pile names.
        public static string prevLayoutChoice;          // needed to know if user changed layout types during this session.
        public static string prevPileName;              // needed to know if user changed pile list types during this session.
        public static string gameOverMessage;
        public static DateTime lastScoreCheckTime;      // to see if we can check the try for new high scores (if player has internet access)
        /// <summary>
        /// A non-generic Hashtable, so keys and values come back as object and need a cast.
        /// </summary>
        public static Hashtable netFileTimeStamp;       // hash-table for storing date and time of most recent score changes (on the internet) - if save time is the same then no need to load lists again.
        public static int highScore = 0;                               // holds the highest of them all
        public static int scoreID;                      // unique for each score record - used to tell which player's is being show among all local high scores.
        public static string highScoreNetPlayer; // player with the highest score
        public static int seedScoreToBeat;              // score that needs to be beaten to show the internet 'high scores' screen (exceeding fiftieth rank)
        /// <summary>
        /// A non-generic Queue, so items are stored as object and need a cast when dequeued.
        /// </summary>
        public static Queue internetResultsQueue;       // queue for communication between flash-foreign game and the game itself (telling each other of the score)
        public static int tutorialPage;
        public static Size surfaceSize; // this will be sent over to the .NET application manager
        // =========== animation state variables (mainly for the new deal)
        public static int CardsRemainingInAniDeal;
        public static int CardsArrivedInAniDeal;
        public static bool CancelAniDeal;
        public static bool hasUsersInFile;
        public static bool requestBackgroundRedraw;
        public static bool showingYesNoMsgBox = false;
        public static bool minimized;
    }
    // a set of constants reconciling Flash GUI to traditional Windows GUI (System.Drawing)
    // =============================
    // positions of a stack of cards
    // 0 - none
    // 1 - pile
    // 2 - left trick
    // 3 - right trick
    // 4 - discard
    // 5 - source
    // =============================
    public class PILE_IDS {
        /// <summary>
        /// Ids run from 0 (none) to 5 (source), so this count does not cover every id.
        /// </summary>
        public const int pileCount    = 5; // used to be six but one of them is never drawn - not sure which one - the no-man's land pile perhaps.
        public const int none         = 0;                            
        public const int pile         = 1;
        public const int leftTrick    = 2;
        public const int rightTrick   = 3;
        public const int discard      = 4;
        public const int source       = 5;
    }
    /// <summary>
    /// One animated card move. startPile and destPile are references, and Clear only drops them,
    /// leaving the objects themselves as they were.
    /// </summary>
    public class AOActiveData {
        /// <summary>
        /// Both arrays are static and shared by all instances. They have six slots so they can be
        /// indexed directly by any pile id from 0 to 5. Clear does not touch them.
        /// </summary>
        public static int[] pileStartRefCount = new int[6];
        public static int[] pileEndRefCount = new int[6];
        public ScreenPositions startPile;     // .pile
        public ScreenPositions destPile;      //.rightTrick;
        public int placeInStartPile;
        public int placeInDestPile;
        public int card;
        /// <summary>
        /// After Clear both pile references are null, so code that reads them after a Clear must
        /// check for null.
        /// </summary>
        public void Clear() {
            startPile = null;
            destPile = null;
            placeInDestPile = 0;
            placeInStartPile = 0;
            card = 0;
        }
    }
    /// <summary>
    /// Static only: there is one shared set of drop-animation data for the whole program.
    /// </summary>
    internal class CardDropAnimationData {
        public const int maxCards = 10;
        /// <summary>
        /// Has room for 26 flags; maxCards is 10.
        /// </summary>
        public static bool[] cardInMotion = new bool[26];
        public static int waitInterval;       // the number of seconds until the next card is dropped
        public static DateTime lastDropTime; // the last time a card was dropped
        public static int numCardsInMotion;
        public static void Clear() {
            waitInterval = 0;
            // With DateTime.MinValue, the time elapsed since the last drop is as large as it can
            // be, so a check against waitInterval sees the last drop as long past.
            lastDropTime = DateTime.MinValue;
            numCardsInMotion = 0;
            for (int c = 0; c < maxCards; c++) {
                cardInMotion[c] = false;
            }
        }
    }      
}
