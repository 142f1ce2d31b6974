// Stand-in for the NiceVibrations haptics package: each haptic is recorded in Haptics and logged.
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes { Selection, Success, Warning, Failure, LightImpact, MediumImpact, HeavyImpact }

    public static class MMVibrationManager
    {
        public static readonly List<HapticTypes> Haptics = new List<HapticTypes>();
        public static void Haptic(HapticTypes type)
        {
            Haptics.Add(type);
            Debug.Log("Haptic " + type);
        }
    }
}
