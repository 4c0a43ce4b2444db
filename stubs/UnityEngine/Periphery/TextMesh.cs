// Stand-in for Unity's TextMesh: the text and colour it shows.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }
}
