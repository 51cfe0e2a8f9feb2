using UnityEngine;
using TMPro;

namespace MetaGame
{
    /// <summary>
    /// Shows the player's level with its strength and coin bonuses, now and after the next level.
    /// </summary>
    public class LevelInfoPopup : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI levelText;
        [SerializeField]
        private TextMeshProUGUI strengthText;
        [SerializeField]
        private TextMeshProUGUI currencyText;

        public void Refresh(ProfileManager profileManager, LocalisationController locController)
        {
            levelText.text = locController.GetString("loc_level") + " " + profileManager.CurrentLevel;
            strengthText.text = locController.GetString("loc_level_info_strength", profileManager.LevelStrengthBonus, profileManager.NextLevelStrengthBonus);
            currencyText.text = locController.GetString("loc_level_info_currency", profileManager.LevelCurrencyBonus, profileManager.NextLevelCurrencyBonus);
        }
    }
}
