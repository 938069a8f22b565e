using System;

namespace _52Pickup
{
	/// <summary>
	/// Summary description for SeedManager.
	/// </summary>
	public class SeedManager
	{
		/// <summary>
		/// Empty string when no valid phrase is set. GetSeed then returns 0.
		/// </summary>
		string curSeedName = "";

		public SeedManager()
		{

		}

		public string seedName
		{
			get
			{
				return curSeedName;
			}
			set
			{
				// An invalid phrase is stored as "" rather than rejected with an exception.
				if(!VerifyPhrase(value))
				{
					curSeedName = "";
				}
				else
				{
					curSeedName = value;
				}
			}
		}

		public string MakeNewPhrase()
		{
			ResourceLoader loader = new ResourceLoader();
			string s = loader.LoadText("seedwords.txt");
			// The first three tokens are cumulative word counts. Words start at index 3. With
			// counts 100, 250, 400 the words come from listWords[3..102], [103..252] and
			// [253..402].
			string []listWords = s.Split(new char[]{'\t','\n','\r'}, StringSplitOptions.RemoveEmptyEntries);
			int n1 = Convert.ToInt32(listWords[0]);
			int n2 = Convert.ToInt32(listWords[1]);
			int n3 = Convert.ToInt32(listWords[2]);
			// Clock-based seed, so new phrases are not repeatable.
			Random rnd = new Random(DateTime.Now.GetHashCode());

			//Make this do while loop until we find a word that is 20 characters or less. Some words are too long to fit into the box.
			string p = ""; //placeholder
			// The 20-character limit includes the two spaces. If no combination fits, the loop
			// never ends.
			do 
			{
				
				p = listWords[rnd.Next(n1)+3] + ' ';
				p = p + listWords[rnd.Next(n2 - n1) + n1+3] + ' ';
				p = p + listWords[rnd.Next(n3 - n2) + n2+3];
			}
			while (p.Length > 20);
			
			curSeedName = p;

			return curSeedName;
		}

		public static bool VerifyPhrase(string p_str)
		{
			ResourceLoader loader = new ResourceLoader();
			string s = loader.LoadText("seedwords.txt");
			// Each word must be one of the listed words, which start after the three header counts.
			string []listWords = s.Split(new char[]{'\t','\n','\r'}, StringSplitOptions.RemoveEmptyEntries);
			string []phraseWords = p_str.Split(new char[]{' ','\t','\n','\r'}, StringSplitOptions.RemoveEmptyEntries);
			//First check: need three words
			if(phraseWords.Length != 3)
			{
				return false;
			}
			//Second check: Check each individual word for membership in word list
			if(Array.IndexOf(listWords, phraseWords[0], 3) > 0 && Array.IndexOf(listWords, phraseWords[1], 3) > 0 && Array.IndexOf(listWords, phraseWords[2], 3) > 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Same phrase, same seed. The result is case-sensitive and counts spaces.
		/// </summary>
		public int GetSeed()
		{
			int seed=0;
			char[] letters = curSeedName.ToCharArray();
			int shifter = 0;
			foreach(char c in letters)
			{
				// Example: "ab" gives 97 ^ (98 << 1) = 97 ^ 196 = 165.
				seed = seed ^ (c << shifter);
				shifter ++;
				// Shifts run 0..32. An int shift uses only the low five bits, so a shift of 32
				// acts as 0.
				if(shifter > 32) shifter = 0;
			}
			return seed;
		}
	}
}
