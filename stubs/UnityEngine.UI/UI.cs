// Stand-in for Unity's UI (UnityEngine.UI): Text, Slider and Image hold what the scripts show;
// nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Slider : Behaviour
    {
        public float maxValue = 1f;
        public float value;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}
