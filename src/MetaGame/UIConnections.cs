/*
 * Groups scene UI references into one serializable object, so a component can hold them all in a
 * single field that Unity serializes along with it: the collect dialogue, level-up controller,
 * level and distance displays, hint text, upgrade controls and confetti.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace MetaGame
{
	[System.Serializable]
    public class UIConnections
    {
        public CollectDialogue collectDialogue;
        public PlayerLevelUpController levelUpController;
        public TextMeshProUGUI targetDistance;
        public TextMeshProUGUI levelText;
        public LevelInfoPopup levelInfoPopup;
        public LevelIcon levelIcon;
        public Slider levelBar;
        public DistancePanel currentDistance;
        public DistancePanel bestDistance;
        public TextMeshProUGUI hitText;
        public TextMeshProUGUI tipText;
        public Image upgradeMask;
        public RawImage arrow;
        public GameObject confetti;
        public UiPositionToggle iapCogToggle;
        public UiPositionToggle iapToggle;

        public CanvasGroup upgradeButtons;
        public Animator upgradeButtonsAnimator;
    }
}
