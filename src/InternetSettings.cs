/*
 * Holds the game's web locations, each composed at compile time from one base constant, plus the
 * local user file name and a high score access interval.
 */
using System;

namespace _52Pickup {
  public class InternetSettings {
    public const String CompanyURL = "http://games-studio.example/";
    public const String NetAddress = CompanyURL + "cgi-bin/52Pickup";
    public const String HelpPage = CompanyURL + "52Pickup/help";
    public const String PrivacyPage = HelpPage + "/privacy.html";
    public const String DownloadPage = CompanyURL + "52Pickup/";
    /// <summary>
    /// Concatenates onto DownloadPage, so changing the base constant moves every page.
    /// </summary>
    public const String ScoreBoards = DownloadPage + "highs";
    public static string LocalUserFile = "users.xml";
    public static int HighScoreAccessInterval = 0;
  } //  end of InternetSettings class
} //  end of namespace
