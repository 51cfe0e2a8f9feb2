using UnityEngine;
using TMPro;

namespace MetaGame
{
    /// <summary>
    /// A distance marker on the level bar. It is anchored at the left edge of its parent, which
    /// spans the bar.
    /// </summary>
    public class DistancePanel : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI distanceText;

        /// <summary>
        /// Places the marker at t (0 to 1) of the parent's width.
        /// </summary>
        public void SetPosition(float t)
        {
            RectTransform rectTransform = transform as RectTransform;
            float width = (transform.parent as RectTransform).rect.width;
            rectTransform.anchoredPosition = new Vector2(t * width, rectTransform.anchoredPosition.y);
        }

        public void SetText(int distance)
        {
            distanceText.text = distance.ToString();
        }
    }
}
