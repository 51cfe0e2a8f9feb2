using DFTools;
using DFTools.Data;
using UnityEngine;

namespace DallaVo.Ui.UiAdjust
{
    /// <summary>
    /// Base for components that refit one UI element to a given display type and screen
    /// orientation.
    /// </summary>
    public abstract class UiAdjustComponent : MonoBehaviour
    {
        /// <summary>
        /// Adjust the current value of UI based on adjustType and device's screen state (landscape/portrait)
        /// </summary>
        public abstract void AdjustUi(UiAdjustDisplayType adjustType, ScreenOrientation screenOrientation);
    }
}
