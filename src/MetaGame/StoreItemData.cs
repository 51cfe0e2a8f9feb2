using UnityEngine;

namespace MetaGame
{
    /// <summary>
    /// One product of the store. The asset's name is its localisation key.
    /// </summary>
    public class StoreItemData : ScriptableObject
    {
        public enum ProductType
        {
            Strip,
            Ball,
            ConsumableItem
        }

        public string itemId;
        public ProductType productType;
        public Sprite preview;
        public Texture texture;
        public Color textColor;
    }
}
