using System;
using UnityEngine;

namespace DFTools.Data
{
    /// <summary>
    /// The values of a grid layout: padding, cell size and spacing.
    /// </summary>
    [Serializable]
    public class LayoutGridInfo
    {
        public int left;
        public int right;
        public int top;
        public int bottom;
        public Vector2 cellSize;
        public Vector2 spacing;

        public LayoutGridInfo(int left, int right, int top, int bottom, Vector2 cellSize, Vector2 spacing)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
            this.cellSize = cellSize;
            this.spacing = spacing;
        }
    }
}
