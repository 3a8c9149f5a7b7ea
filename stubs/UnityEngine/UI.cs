// Stand-in for Unity's UI components (UnityEngine.UI): they hold what the scripts set.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; } = string.Empty;
    }

    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = new Color(1, 1, 1, 1);
    }

    public class RawImage : Behaviour
    {
        public Texture texture { get; set; }
        public Color color { get; set; } = new Color(1, 1, 1, 1);
    }

    /// <summary>
    /// No onClick event here, unlike Unity's Button.
    /// </summary>
    public class Button : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class CanvasScaler : Behaviour
    {
        public float matchWidthOrHeight { get; set; }
    }
}
