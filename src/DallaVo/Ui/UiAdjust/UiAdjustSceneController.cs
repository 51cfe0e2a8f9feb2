using DFTools;
using UnityEngine;

namespace DallaVo.Ui.UiAdjust
{
    /// <summary>
    /// Works out the display type from the screen size and has every UiAdjustComponent in the
    /// scene adjust to it and to the screen orientation.
    /// </summary>
    public class UiAdjustSceneController : MonoBehaviour
    {
        /// <summary>
        /// Long side over short side above this is a tall, notched screen such as the iPhone X
        /// (2436 x 1125 is about 2.17); 18:9 screens (2.0) are not.
        /// </summary>
        private const float IPhoneXMinAspect = 2.0f;

        /// <summary>
        /// Long side over short side up to this is a tablet's 4:3-ish screen (1.33); 16:10 (1.6)
        /// and wider are phones.
        /// </summary>
        private const float TabletMaxAspect = 1.5f;

        public static bool DeviceIsIPhoneX
        {
            get { return GetDisplayType() == UiAdjustDisplayType.IPhoneX; }
        }

        private void Start()
        {
            UiAdjustDisplayType displayType = GetDisplayType();
            foreach (UiAdjustComponent component in FindObjectsOfType<UiAdjustComponent>())
            {
                component.AdjustUi(displayType, Screen.orientation);
            }
        }

        private static UiAdjustDisplayType GetDisplayType()
        {
            float longSide = Mathf.Max(Screen.width, Screen.height);
            float shortSide = Mathf.Min(Screen.width, Screen.height);
            float aspect = longSide / shortSide;
            if (aspect > IPhoneXMinAspect)
            {
                return UiAdjustDisplayType.IPhoneX;
            }
            if (aspect <= TabletMaxAspect)
            {
                return UiAdjustDisplayType.Tablet;
            }
            return UiAdjustDisplayType.Default;
        }
    }
}
