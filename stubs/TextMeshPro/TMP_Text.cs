// Stands in for TextMeshPro (TMPro): text holders that draw nothing. Rich-text tags stay in the
// text as they are.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public string text = "";

        public float alpha
        {
            get { return color.a; }
            set { color = new Color(color.r, color.g, color.b, value); }
        }
    }

    /// <summary>
    /// Text in the world.
    /// </summary>
    public class TextMeshPro : TMP_Text
    {
    }

    /// <summary>
    /// Text on the UI.
    /// </summary>
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
