/*
 * Adapts a HorizontalLayoutGroup on the same GameObject to the generic adjust base, carrying only
 * padding and spacing in a HorizontalLayoutInfo, since this group has no cell size.
 * CacheUiComponent finds the group once, and every read and write after that goes through the
 * cached reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DFTools.Data;
using UnityEngine;
using UnityEngine.UI;

namespace DallaVo.Ui.UiAdjust
{
    public class UiAdjustLayoutHorizontalGroup : UiAdjustGeneric<HorizontalLayoutInfo>
    {
        [SerializeField] private int USAdjust = 0;
        [SerializeField] private AdjustInfoLayout[] adjustInfos;

        /// <summary>
        /// Null until CacheUiComponent runs, or when the GameObject lacks a HorizontalLayoutGroup;
        /// the members below read it without a check.
        /// </summary>
        private HorizontalLayoutGroup cachedLayoutGroup;

        /// <summary>
        /// Cast presents each serialized AdjustInfoLayout lazily as its base AdjustInfo, without
        /// copying the array.
        /// </summary>
        protected override IEnumerable<AdjustInfo> AdjustInfos => adjustInfos.Cast<AdjustInfo>();

        protected override void CacheUiComponent()
        {
            cachedLayoutGroup = GetComponent<HorizontalLayoutGroup>();
        }

        /// <summary>
        /// Returns a new value on each read, passing the four padding sides and then the spacing in
        /// constructor order.
        /// </summary>
        protected override HorizontalLayoutInfo CurrentUiValue => new HorizontalLayoutInfo(
            cachedLayoutGroup.padding.left, cachedLayoutGroup.padding.right,
            cachedLayoutGroup.padding.top, cachedLayoutGroup.padding.bottom, cachedLayoutGroup.spacing);

        protected override void SetUiValue(HorizontalLayoutInfo setValue)
        {
            cachedLayoutGroup.spacing = setValue.spacing;
            cachedLayoutGroup.padding.left = setValue.left;
            cachedLayoutGroup.padding.right = setValue.right;
            cachedLayoutGroup.padding.top = setValue.top;
            cachedLayoutGroup.padding.bottom = setValue.bottom;
        }

        protected override void ApplyAdjustDelta(HorizontalLayoutInfo deltaAdjust)
        {
            cachedLayoutGroup.spacing = deltaAdjust.spacing;
            cachedLayoutGroup.padding.left = deltaAdjust.left;
            cachedLayoutGroup.padding.right = deltaAdjust.right;
            cachedLayoutGroup.padding.top = deltaAdjust.top;
            cachedLayoutGroup.padding.bottom = deltaAdjust.bottom;
        }

        [Serializable]
        protected class AdjustInfoLayout : AdjustInfo
        {
        }
    }
}
