// Replacement for the outside TextMeshPro text component: holds the text, its colour, auto-size
// flag and sorting layer. Nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        public string text = string.Empty;
        public Color color = Color.white;
        public bool enableAutoSizing;
        public int sortingLayerID;
    }
}
