/*
 * Stand-in for the sound device: a libwinmm.so exporting winmm's PlaySound, for Mono on Linux,
 * where the game's SoundResource calls it. It plays nothing; it checks that it was handed a RIFF
 * wave in memory (SND_MEMORY), prints what it was asked to play, and returns whether the wave
 * was one it could play.
 */
#include <stdio.h>
#include <stdint.h>
#include <string.h>

#define SND_MEMORY 0x0004

int PlaySound(const void *sound, void *module, uint32_t flags)
{
	const unsigned char *wave = (const unsigned char *)sound;
	uint32_t size;

	(void)module;
	if (wave == NULL)
	{
		printf("winmm stand-in: PlaySound stops the sound\n");
		fflush(stdout);
		return 1;
	}
	if (!(flags & SND_MEMORY) || memcmp(wave, "RIFF", 4) != 0 || memcmp(wave + 8, "WAVE", 4) != 0)
	{
		printf("winmm stand-in: PlaySound refused, not a RIFF wave in memory (flags 0x%x)\n", flags);
		fflush(stdout);
		return 0;
	}
	size = (uint32_t)wave[4] | (uint32_t)wave[5] << 8 | (uint32_t)wave[6] << 16 | (uint32_t)wave[7] << 24;
	printf("winmm stand-in: PlaySound plays a RIFF wave of %u bytes (flags 0x%x)\n", size + 8, flags);
	fflush(stdout);
	return 1;
}
