// Stand-in for Unity's UI package (UnityEngine.UI), which is not here: the values that the HUD sets.
// Nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Color color { get; set; } = new Color(1, 1, 1);
    }

    public class Text : MonoBehaviour
    {
        public string text { get; set; } = "";
    }

    public class Slider : MonoBehaviour
    {
        /// <summary>
        /// This stub never clamps, unlike Unity's Slider, which keeps value within its min and max.
        /// </summary>
        public float value { get; set; }
    }
}
