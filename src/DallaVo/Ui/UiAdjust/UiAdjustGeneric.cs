using System;
using System.Collections.Generic;
using System.Linq;
using DFTools;
using UnityEngine;

namespace DallaVo.Ui.UiAdjust
{
    /// <summary>
    /// Adjusts one value of a UI component per display type and screen orientation. The value the
    /// component had at the first adjustment is kept as the default and restored when no entry
    /// matches.
    /// </summary>
    public abstract class UiAdjustGeneric<T> : UiAdjustComponent
    {
        private T defaultValue;
        private bool defaultCached;

        protected abstract IEnumerable<AdjustInfo> AdjustInfos { get; }

        protected abstract T CurrentUiValue { get; }

        protected abstract void CacheUiComponent();

        /// <summary>
        /// Writes a value back as it was read, used to restore the default.
        /// </summary>
        protected abstract void SetUiValue(T setValue);

        /// <summary>
        /// Applies the value of the entry that matches the display type and orientation.
        /// </summary>
        protected abstract void ApplyAdjustDelta(T deltaAdjust);

        public override void AdjustUi(UiAdjustDisplayType adjustType, ScreenOrientation screenOrientation)
        {
            CacheUiComponent();
            if (!defaultCached)
            {
                defaultValue = CurrentUiValue;
                defaultCached = true;
            }

            AdjustInfo match = AdjustInfos.FirstOrDefault(info => info.displayType == adjustType && info.screenOrientation == screenOrientation);
            if (match != null)
            {
                ApplyAdjustDelta(match.value);
            }
            else
            {
                SetUiValue(defaultValue);
            }
        }

        [Serializable]
        protected class AdjustInfo
        {
            public UiAdjustDisplayType displayType;
            public ScreenOrientation screenOrientation;
            public T value;
        }
    }
}
