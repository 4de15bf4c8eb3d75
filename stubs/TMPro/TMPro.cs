// Stand-in for TextMeshPro: text components and the input field.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Behaviour
    {
        /// <summary>
        /// Setting text fires no onValueChanged here, unlike TextMeshPro.
        /// </summary>
        public string text = "";
    }
}
