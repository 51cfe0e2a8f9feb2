using UnityEngine;

namespace DallaVo
{
    /// <summary>
    /// Short device vibrations for UI feedback; the player's on/off choice is kept in PlayerPrefs
    /// and is on until turned off.
    /// </summary>
    public static class HapticFeedback
    {
        public enum ImpactStyle
        {
            Light,
            Medium,
            Heavy
        }

        private const string EnabledKey = "settings_haptic";

        /// <summary>
        /// The handheld API has a single vibration, so every style vibrates the same way.
        /// </summary>
        public static void ImpactVibrate(ImpactStyle style)
        {
            if (GetIsEnabled())
            {
                Handheld.Vibrate();
            }
        }

        public static bool GetIsEnabled()
        {
            return PlayerPrefs.GetInt(EnabledKey, 1) == 1;
        }

        public static void SetEnabled(bool enabled)
        {
            PlayerPrefs.SetInt(EnabledKey, enabled ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
}
