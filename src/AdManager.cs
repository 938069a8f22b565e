/*
 * Loads an ad's text record and banner image through ResourceLoader when it is constructed.
 * LoadInfo passes the text to ParseAdInfo, which splits it into id, company and url. ID falls back
 * to 0 when the text is missing or malformed.
 */
using System;
using System.Collections;
using System.Drawing;

namespace _52Pickup
{
	class AdManager
	{
		private string adInfo;
		private Hashtable parsedAdInfo;
		private int adID;
		private Bitmap banner;

		public AdManager()
		{
			LoadInfo();
			LoadBanner();
		}

		public void LoadInfo()
		{
			ResourceLoader rl = new ResourceLoader();
			adInfo = rl.LoadText("adinfo.txt");
			if (adInfo != null)
			{
				parsedAdInfo = ParseAdInfo(adInfo);
				adID = parsedAdInfo != null ? (int)parsedAdInfo["id"] : 0;
			}
			else
			{
				adID = 0;
			}
		}

		public void LoadBanner()
		{
			ResourceLoader rl = new ResourceLoader();
			banner = rl.LoadBitmap("bannerad.png");
		}

		public Bitmap Banner
		{
			get
			{
				return banner;
			}
		}

		public Hashtable Info
		{
			get
			{
				return parsedAdInfo;
			}
		}

		public int ID
		{
			get
			{
				return adID;
			}
		}

		public Hashtable ParseAdInfo(string p_adInfo)
		{
			// Tabs and line breaks separate the fields, and empty pieces are dropped, so a CRLF
			// line ending adds no extra field.
			string[] myStrings = p_adInfo.Split(new char[]{'\t', '\n', '\r'}, StringSplitOptions.RemoveEmptyEntries);
			Hashtable htAdInfo = new Hashtable();

			// Any field count other than exactly three yields null, not a partial table.
			if(myStrings.Length != 3)
				return null;

			try
			{
				htAdInfo["id"] = Convert.ToInt32( myStrings[ 0 ] );
				htAdInfo["company"] = myStrings[ 1 ];
				htAdInfo["url"] = myStrings[ 2 ];
			}
			catch(FormatException fe)
			{
				htAdInfo = null;
				Console.WriteLine(fe.Message + " in ParseAdInfo");
			}
			catch(Exception e)
			{
				htAdInfo = null;
				Console.WriteLine(e.Message + " in ParseAdInfo");
			}
			return htAdInfo;
		}
	}
}
