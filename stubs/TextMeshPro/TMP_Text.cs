// Stand-in for TextMeshPro's TMPro text components (package not available here).
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>A text with its colour (color comes from Graphic).</summary>
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string m_text = "";

        public virtual string text { get { return m_text; } set { m_text = value; } }
    }

    /// <summary>Text on a UI canvas.</summary>
    public class TextMeshProUGUI : TMP_Text
    {
    }

    /// <summary>Text placed in the 3D world.</summary>
    public class TextMeshPro : TMP_Text
    {
    }
}
