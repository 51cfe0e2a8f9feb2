/*
 * Shows a numbered badge whose count is persisted in PlayerPrefs under "badge_" plus an
 * identifier. SetUp must run first, to set that key and restore the saved count. The object is
 * hidden whenever the count is zero or less.
 */
using TMPro;
using UnityEngine;

namespace MetaGame
{
    public class BadgeNotification : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI notificationText;


        private Profile profile;

        private string playerPrefsName;

        private int alertNumber;

        private bool badgeQueued;

        public void SetUp(string identifier)
        {
            playerPrefsName = "badge_" + identifier;
            alertNumber = PlayerPrefs.GetInt(playerPrefsName, 0);

            if (alertNumber > 0)
            {
                gameObject.SetActive(true);
                notificationText.text = alertNumber.ToString();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Adds value to the count when increment is true, otherwise replaces it. A count of 2
        /// incremented by -3 becomes -1, which dismisses the badge and stores 0.
        /// </summary>
        public void SetBadgeAlert(bool increment, int value)
        {
            gameObject.SetActive(true);

            if (increment)
            {
                alertNumber += value;
            }
            else
            {
                alertNumber = value;
            }

            PlayerPrefs.SetInt(playerPrefsName, alertNumber);

            if (alertNumber <= 0)
            {
                DismissBadge();
            }
            else
            {
                notificationText.text = alertNumber.ToString();
            }
        }

        public void DismissBadge()
        {
            gameObject.SetActive(false);
            alertNumber = 0;
            PlayerPrefs.SetInt(playerPrefsName, alertNumber);
        }
    }
}
