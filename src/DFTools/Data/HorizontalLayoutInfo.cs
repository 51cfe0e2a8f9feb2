using System;

namespace DFTools.Data
{
    /// <summary>
    /// The values of a horizontal layout: padding and spacing.
    /// </summary>
    [Serializable]
    public class HorizontalLayoutInfo
    {
        public int left;
        public int right;
        public int top;
        public int bottom;
        public float spacing;

        public HorizontalLayoutInfo(int left, int right, int top, int bottom, float spacing)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
            this.spacing = spacing;
        }
    }
}
