// Stand-in for TextMeshPro's TextMeshProUGUI: a UI text whose text holds rich-text tags such as
// <color=green>.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = "";
    }
}
