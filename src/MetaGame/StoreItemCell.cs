/*
 * Fills one store cell from a StoreItemData, using the unlocked flag to enable or disable the
 * button, rim and toggle, and puts the toggle into the shared group. On click it switches its own
 * toggle on and then passes the product to the StoreController given to Setup, so Setup must run
 * before any click.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;


/*
 * 
 * 
 * Store Item Cell is the UI item in the Store Dialog which shows the icon for a character, glider or skate.
 * 
 * 
 * 
 */

namespace MetaGame
{
    public class StoreItemCell : MonoBehaviour
    {
        [SerializeField]
        private Button button;
        [SerializeField]
        private Selectable rim;
        [SerializeField]
        private Toggle toggle;
        [SerializeField]
        private Image locked;
        [SerializeField]
        private TextMeshProUGUI name;

        private StoreController storeController;
        private StoreItemData product;

        public void Setup(StoreController storeController, LocalisationController locController, int index, StoreItemData itemData, bool unlocked, bool selected, ToggleGroup toggleGroup)
        {
            this.storeController = storeController;
            this.product = itemData;

            button.interactable = unlocked;
            rim.interactable = unlocked;

            // Sharing one ToggleGroup keeps only one cell selected at a time.
            toggle.group = toggleGroup;
            toggle.isOn = selected;
            toggle.interactable = unlocked;
            toggle.image.sprite = itemData.preview;

            if (name != null)
            {
                name.text = string.Empty;

                // Consumables show their localized product name; other products show the localized
                // "loc_level" text plus the index, e.g. index 3 gives that text followed by " 3",
                // while index 0 stays blank.
                if (!string.IsNullOrEmpty(product.name))
                {
                    if (product.productType == StoreItemData.ProductType.ConsumableItem)
                    {
                        name.text = locController.GetString(product.name);
                    }
                    else
                    {
                        if (index == 0)
                        {                            
                            name.text = string.Empty;
                        }
                        else
                        {
                            name.text = locController.GetString("loc_level") + " " + index;
                        }                        
                    }
                }
            }
        }

        /// <summary>
        /// Returns the cell to a non-clickable, deselected state.
        /// </summary>
        void ScrollCellReturn()
        {
            button.interactable = false;
            toggle.isOn = false;
        }

        public void OnClick()
        {
            // The toggle is switched on before the controller is told, so this cell is already
            // marked selected when the controller handles it.
            toggle.isOn = true;

            storeController.ProductSelected(product);
        }
    }
}
