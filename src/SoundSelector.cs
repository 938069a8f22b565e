/*
 * Maps game sound events to sound resources in a static table and plays them unless the static
 * disabled flag is set.
 */
namespace _52Pickup
{
	public enum SoundsEvents: int {PLAYING_PILECLICK_VALID,
											PLAYING_PILECLICK_INVALID};

	public class SoundSelector
	{
		public static bool disabled=false;

		/// <summary>
		/// Indexed by SoundsEvents value; the static constructor fills both entries before any Play
		/// call.
		/// </summary>
		static SoundResource.SoundsAvailable[] soundMap = new SoundResource.SoundsAvailable[10];

		static SoundSelector()
		{
			soundMap[(int)SoundsEvents.PLAYING_PILECLICK_VALID]=SoundResource.SoundsAvailable.BLUP;
			soundMap[(int)SoundsEvents.PLAYING_PILECLICK_INVALID]=SoundResource.SoundsAvailable.GROAN;
		}

		public static void Play(SoundsEvents se)
		{
			if (!disabled)
			{
				SoundResource.Play(soundMap[(int)se]);
			}
		}

		public static void Load()
		{
		}
	}
}
