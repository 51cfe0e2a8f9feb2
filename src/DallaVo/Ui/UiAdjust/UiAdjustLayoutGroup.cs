/*
 * Adapts a GridLayoutGroup on the same GameObject to the generic adjust base. The group is looked
 * up once, and its padding, cell size and spacing are read out as one LayoutGridInfo value and
 * written back from one. The inspector-filled adjustInfos array supplies the per-case settings as
 * base AdjustInfo entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DFTools.Data;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace DallaVo.Ui.UiAdjust
{
    public class UiAdjustLayoutGroup : UiAdjustGeneric<LayoutGridInfo>
    {
        [SerializeField] private AdjustInfoLayoutGrid[] adjustInfos;

        /// <summary>
        /// Null until CacheUiComponent runs, and stays null when the GameObject has no
        /// GridLayoutGroup, so every member below depends on that call coming first.
        /// </summary>
        private GridLayoutGroup cachedLayoutGroup;

        protected override IEnumerable<AdjustInfo> AdjustInfos => adjustInfos.Cast<AdjustInfo>();

        protected override void CacheUiComponent()
        {
            cachedLayoutGroup = GetComponent<GridLayoutGroup>();
        }

        /// <summary>
        /// Builds a fresh LayoutGridInfo on each read, a snapshot of the four padding sides, the
        /// cell size and the spacing, in constructor order.
        /// </summary>
        protected override LayoutGridInfo CurrentUiValue => new LayoutGridInfo(
            cachedLayoutGroup.padding.left, cachedLayoutGroup.padding.right,
            cachedLayoutGroup.padding.top, cachedLayoutGroup.padding.bottom,
            cachedLayoutGroup.cellSize, cachedLayoutGroup.spacing);

        protected override void SetUiValue(LayoutGridInfo setValue)
        {
            cachedLayoutGroup.cellSize = setValue.cellSize;
            cachedLayoutGroup.spacing = setValue.spacing;
            // padding is a RectOffset, so its sides are written one by one on the existing
            // instance rather than replaced.
            cachedLayoutGroup.padding.left = setValue.left;
            cachedLayoutGroup.padding.right = setValue.right;
            cachedLayoutGroup.padding.top = setValue.top;
            cachedLayoutGroup.padding.bottom = setValue.bottom;
        }

        protected override void ApplyAdjustDelta(LayoutGridInfo deltaAdjust)
        {
            cachedLayoutGroup.cellSize = deltaAdjust.cellSize;
            cachedLayoutGroup.spacing = deltaAdjust.spacing;
            cachedLayoutGroup.padding.left = deltaAdjust.left;
            cachedLayoutGroup.padding.right = deltaAdjust.right;
            cachedLayoutGroup.padding.top = deltaAdjust.top;
            cachedLayoutGroup.padding.bottom = deltaAdjust.bottom;
        }

        [Serializable]
        protected class AdjustInfoLayoutGrid : AdjustInfo
        {
        }
    }
}
