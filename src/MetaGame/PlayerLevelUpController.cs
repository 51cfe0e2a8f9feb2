/*
 * Shows a level-up panel: it fills the title, level and bonus texts, plays the show animation,
 * turns on confetti and plays a sound, then a coroutine counts the strength and currency bonuses
 * up from their previous values to the new ones. Start loads the title texts and hides the panel,
 * so it must run before ShowUIPanel. HideUIPanel stops input blocking, plays the hide clip and
 * turns off the confetti passed to the last show call.
 */
using System.Collections;
using TMPro;
using UnityEngine;
namespace MetaGame
{
    public class PlayerLevelUpController : MonoBehaviour 
    {
        [SerializeField] private Animation anim;
        private const string HidePanel = "animation_player_level_up_hide";
        private const string ShowPanel = "animation_player_level_up_show";

        [SerializeField] private TextMeshProUGUI titleText;
        [SerializeField] private TextMeshProUGUI levelText;
        [SerializeField] private TextMeshProUGUI strengthText;
        [SerializeField] private TextMeshProUGUI currencyText;

        [SerializeField] private string[] levelUpTexts;

        [SerializeField] private MiniGame.EnviromentController enviromentController;

        [SerializeField] private float delayNumbersIncrement;
        [SerializeField] private float incrementTime;

        [SerializeField] private CanvasGroup canvasGroup;

        private GameObject confetti;

        /// <summary>
        /// Visibility follows the canvas alpha, which the animations change, so the panel still
        /// counts as visible while the hide clip fades it out.
        /// </summary>
        public bool IsVisible { get { return canvasGroup.alpha > 0; } }

        private void Start()
        {
            EnableUIPanel(false);
            levelUpTexts = enviromentController.GetLevelUpTexts();
            canvasGroup.alpha = 0;
        }

        private void EnableUIPanel(bool toggle)
        {
            canvasGroup.interactable = toggle;
            canvasGroup.blocksRaycasts = toggle;
        }

        public void ShowUIPanel(LevelUpInfo levelUpInfo, GameObject confetti, LocalisationController locController)
        {
            // Level 2 maps to entry 0, so a level below 2, or above the array length plus 1, is
            // out of range.
            titleText.text = locController.GetString(levelUpTexts[levelUpInfo.level - 2]).ToUpper();
            levelText.text = levelUpInfo.level.ToString();
            // The counter starts from the previous bonus: with a current bonus of 30 and an
            // increment of 10, the panel first shows 20.
            UpdateStrengthText(levelUpInfo.currentStrengthBonus - levelUpInfo.strengthPercentIncrement, locController);
            UpdateCurrencyText(levelUpInfo.currentCurrencyBonus - levelUpInfo.currencyPercentIncrement, locController);
            StartCoroutine(LerpLevelIncrease(levelUpInfo,locController));
            EnableUIPanel(true);
            anim.Play(ShowPanel);
            this.confetti = confetti;
            confetti.gameObject.SetActive(true);
            GetComponent<AudioSource>().Play();
        }

        public void HideUIPanel()
        {
            EnableUIPanel(false);
            anim.Play(HidePanel);
            // This is the confetti object given to the most recent ShowUIPanel call.
            confetti.gameObject.SetActive(false);
        }

        private IEnumerator LerpLevelIncrease(LevelUpInfo levelUpInfo, LocalisationController locController)
        {
            float time = 0f;
            // Waits delayNumbersIncrement seconds, one frame at a time, before counting starts.
            while(time <= delayNumbersIncrement)
            {
                time += Time.deltaTime;
                yield return null;
            }
            time = 0f;
            while (time <= incrementTime)
            {
                time += Time.deltaTime;
                // InverseLerp clamps to 0..1, so a last frame that overshoots gives 1. For
                // example, with incrementTime 2 and time 1 the fraction is 0.5, and 20 to 30 shows
                // 25.
                float lerp = Mathf.InverseLerp(0f,incrementTime,time);

                // The int cast truncates the fraction.
                UpdateStrengthText((int)Mathf.Lerp(levelUpInfo.currentStrengthBonus - levelUpInfo.strengthPercentIncrement,
                                                   levelUpInfo.currentStrengthBonus, lerp), locController);
                UpdateCurrencyText((int)Mathf.Lerp(levelUpInfo.currentCurrencyBonus - levelUpInfo.currencyPercentIncrement,
                                                   levelUpInfo.currentCurrencyBonus, lerp), locController);
                yield return null;
            }
            // Sets the exact final values even when incrementTime is 0, where InverseLerp returns
            // 0.
            UpdateStrengthText(levelUpInfo.currentStrengthBonus, locController);
            UpdateCurrencyText(levelUpInfo.currentCurrencyBonus, locController);
            yield return null;
        }

        private void UpdateStrengthText(int value, LocalisationController locController)
        {
            // Fills the value into the localized strength string.
            strengthText.text = locController.GetString("loc_level_up_strength", value.ToString());
        }

        private void UpdateCurrencyText(int value, LocalisationController locController)
        {
            currencyText.text = locController.GetString("loc_level_up_currency", value.ToString());
        }
    }
}
