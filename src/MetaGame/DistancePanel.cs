using UnityEngine;
using TMPro;

namespace MetaGame
{
    /// <summary>
    /// A distance marker on the level bar. Its parent spans the bar.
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
            Rect bar = (transform.parent as RectTransform).rect;
            rectTransform.anchoredPosition = new Vector2(bar.xMin + t * bar.width, rectTransform.anchoredPosition.y);
        }

        public void SetText(int distance)
        {
            distanceText.text = distance.ToString();
        }
    }
}
