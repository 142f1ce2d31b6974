// Stand-in for the rewarded-video ad service: it loads an ad, shows it, and reports it watched to
// the end. Only a test's own call (SkipNext) makes the next ad report a skip.
using System;
using UnityEngine;

namespace Ads
{
    public static class RewardedVideo
    {
        static bool skipNext, loaded;
        public static int Shown { get; private set; }

        public static void Load() => loaded = true;

        /// <summary>Shows the loaded ad; onClosed gets true when it was watched to the end.</summary>
        public static void Show(Action<bool> onClosed)
        {
            if (!loaded) { Debug.Log("Ad not loaded"); return; }
            loaded = false;
            Shown++;
            bool watched = !skipNext;
            skipNext = false;
            onClosed(watched);
        }

        public static void SkipNext() => skipNext = true;
    }
}
