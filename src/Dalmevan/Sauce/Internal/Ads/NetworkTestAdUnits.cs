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
        /// The iOS units on iOS, else the Android units.
        /// </summary>
        public AdUnits GetPlatformAdUnits()
        {
            return Application.platform == RuntimePlatform.IPhonePlayer ? _iosUnits : _androidUnits;
        }
    }
}
