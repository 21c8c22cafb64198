// Stands in for the Unity engine's UI and TextMesh Pro, which can't be had here: just what the
// game's scripts read and set. Nothing is drawn; the host's part shows the values as text.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;
    }
}
