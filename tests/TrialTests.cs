/*
 * Tests the trial: a fresh one shows 30 days left and deals, and an expired one refuses a wrong
 * code and a cancelled dialog. AgeStoredSerial rewrites the serial in the registry between two
 * Start() calls, so that the second start sees an older trial.
 */
using System;
using Microsoft.Win32;
using Xunit;

namespace _52Pickup.Tests
{
	public class TrialTests : GameTest
	{
		/// <summary>
		/// Sets the time in the stored serial back by p_days; the serial's machine part stays.
		/// </summary>
		private static void AgeStoredSerial(int p_days)
		{
			// Splits at the first comma only; the part after it is written back unchanged.
			string[] token = ((string)Registry.GetValue(TrialKey, "token", "")).Split(new char[] { ',' }, 2);
			// The first 8 characters are kept as they are. The rest is hex, XORed with the same
			// constant on read and on write, around DateTime's binary form.
			long stored = Convert.ToInt64(token[0].Substring(8), 16) ^ 19701204;
			long older = DateTime.FromBinary(stored).AddDays(-p_days).ToBinary() ^ 19701204;
			// The new time is written as uppercase hex after the kept prefix, followed by the
			// untouched part after the comma.
			Registry.SetValue(TrialKey, "token", token[0].Substring(0, 8) + older.ToString("X") + "," + token[1]);
		}

		[Fact]
		public void AFreshTrialShowsTheDaysLeftAndDeals()
		{
			TestScreen screen = Start();
			Assert.Equal(GameStates.JUST_OPENED, GameStatus.state);
			Assert.Contains("30 Days left", screen.Text);
			string serial = screen.m_trial.fut;

			screen.Play();
			Assert.Equal(GameStates.DEALING, GameStatus.state);

			// starting again keeps the same trial
			Assert.Equal(serial, Start().m_trial.fut);
		}

		[Fact]
		public void AnExpiredTrialDealsNothingAndRefusesAWrongCode()
		{
			Start();
			// Ageing the trial by 31 days puts it one day past the 30 that a fresh trial shows.
			AgeStoredSerial(31);
			TestScreen screen = Start();
			Assert.Equal(GameStates.EXPIRED, GameStatus.state);

			screen.answers.Enqueue("0123456789ABCDEF");
			screen.Play();
			Assert.Equal(GameStates.EXPIRED, GameStatus.state);
			// serialShown holds the serial that the code dialog displayed.
			Assert.Equal(screen.m_trial.fut, screen.serialShown);
			Assert.Contains("not accepted", screen.told[0]);
			Assert.Equal(0, screen.m_pile.Count);

			// a cancelled dialog deals nothing either
			screen.answers.Enqueue(null);
			// A null answer stands for the cancelled dialog; Redeal must leave the state at
			// EXPIRED.
			screen.Redeal();
			Assert.Equal(GameStates.EXPIRED, GameStatus.state);
		}
	}
}
