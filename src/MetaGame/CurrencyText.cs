/*
 * Exposes the serialized currency ID and forwards text reads and writes to the TextMeshProUGUI on
 * the same object, which is fetched in Awake, so text must not be used before Awake.
 */
using UnityEngine;
using TMPro;

namespace MetaGame
{
    public class CurrencyText : MonoBehaviour
    {
        [SerializeField]
        private CurrencyId currencyId;

        TextMeshProUGUI label;

        public CurrencyId CurrencyId
        {
            get
            {
                return currencyId;
            }
        }

        private void Awake()
        {
            label = GetComponent<TextMeshProUGUI>();
        }
        
        public string text {
            get{ return label.text;}
            set{ label.text = value;}
        }
    }
}
