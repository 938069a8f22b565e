using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Media;

namespace _52Pickup
{
    internal static class SoundResource
    {
        // Sound resources available (order is important)
        public enum SoundsAvailable
        {
            BLUP,
            DEALT,
            FANFARE,
            FLICK,
            GROAN,
            SCREECH,
            TUMP
        }

        // This is really and truly unmanaged
        [DllImport("winmm.dll", SetLastError = true)]
        static public extern bool PlaySound(
                                    IntPtr ptrToSound,
                                    UIntPtr hmod,
                                    uint fdwSound);

        /// <summary>
        /// The handles are pinned because PlaySound reads the wave bytes from the raw address while
        /// playing. They are nullable so ClearSounds can mark them freed.
        /// </summary>
        private static List<GCHandle?> sounds;

        // static ctor
        static SoundResource()
        {
            sounds = new List<GCHandle?>();
            ResourceLoader rl = new ResourceLoader();
            sounds.Add(GCHandle.Alloc(rl.LoadBytes("BLUP.WAV"), GCHandleType.Pinned));
            sounds.Add(GCHandle.Alloc(rl.LoadBytes("DEALT.WAV"), GCHandleType.Pinned));
            sounds.Add(GCHandle.Alloc(rl.LoadBytes("FANFARE.WAV"), GCHandleType.Pinned));
            sounds.Add(GCHandle.Alloc(rl.LoadBytes("FLICK.WAV"), GCHandleType.Pinned));
            sounds.Add(GCHandle.Alloc(rl.LoadBytes("GROAN.WAV"), GCHandleType.Pinned));
            sounds.Add(GCHandle.Alloc(rl.LoadBytes("SCREECH.WAV"), GCHandleType.Pinned));
            sounds.Add(GCHandle.Alloc(rl.LoadBytes("TUMP.WAV"), GCHandleType.Pinned));
        }

        public static void Play(SoundsAvailable sa)
        {
            int flags = 1;       // single instance, also see mmsystem.h
            // 1 | 4 is SND_ASYNC | SND_MEMORY: play from the memory pointer without blocking.
            flags += 4;
            PlaySound(sounds[(int)sa].Value.AddrOfPinnedObject(), (UIntPtr)0, (uint)flags);
        } // Play

        // Exit is delayed on sound playback... so let each hang around until
        // done, then call this method before quit
        public static void ClearSounds()
        {
            // After this runs, Play and a second call both throw on a null handle, so call it only
            // once, at exit.
            for (int i = 0; i < sounds.Count; i++)
            {
                (sounds[i]).Value.Free();
                sounds[i] = null;
            }
        }      

    } // SoundResource
}
