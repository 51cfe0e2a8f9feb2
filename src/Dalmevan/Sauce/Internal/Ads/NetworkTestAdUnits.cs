using UnityEngine;

namespace Dalmevan.Sauce.Internal.Ads
{
    [CreateAssetMenu]
    internal class NetworkTestAdUnits : ScriptableObject
    {
        [SerializeField]
        private AdUnits _iosUnits;

        [SerializeField]
        private AdUnits _androidUnits;

        public string NetworkName = "Unnamed";

        /// <summary>
        /// Always returns the Android units, whatever the platform.
        /// </summary>
        public AdUnits GetPlatformAdUnits()
        {
            return _androidUnits;
        }
    }
}
