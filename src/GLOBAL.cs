using System.Timers;
using System.Xml.Serialization;

using _52Pickup;

using System.Windows.Forms;
using System.IO;//llibreria que te els mètodes getDirectorys getFiles etc...
using System.Globalization;//llibreria per al CultureInfo i NumberFormatInfo
using System.Threading;//lllibreria per a la classe Timer
using System.Text.RegularExpressions;//llibreria qual esta basada en el RegEx

namespace _52Pickup
{
	//****************************************************************
	//  Some Constants
	//****************************************************************
	public enum GameStates : int {JUST_OPENED,
									SWIPING,
									DEALING,
									PLAYING,
									GAME_ENDING,
									GAME_OVER,
									GAME_CLOSING,
									TUTORIAL,
									NOT_PLAYING,
									EXPIRED };

	/// <summary>
	/// These are int constants rather than enums, so they compare directly with plain int values.
	/// </summary>
	public struct VENUES
	{
		public const int LOCAL=1;
		public const int INTERNET=2;
	}

	public struct SearchOrder
	{
		public const int ThrowOrder=1;
		public const int PlaceOrder=2;
	}

	public delegate void DrawButtonEvent();

	//
	// This statuct is a descriptor for defining the columns of the list control
	//
	public struct ScoreBoardColumns
	{
		public const int size=5;
		public const int NAME=0;
		public const int LOCATION=1;
		public const int SCORE=2;
		public const int SEED=3;
		public const int DATENUMBER=4;

		/// <summary>
		/// The widths are listed in column order, colWidth1 through colWidth5.
		/// </summary>
		public const int colWidth1=100;
		public const int colWidth2=50;
		public const int colWidth3=35;
		public const int colWidth4=50;
		public const int colWidth5=500;
	}
}
