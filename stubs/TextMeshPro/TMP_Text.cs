// Stand-in for TextMeshPro's TMP_Text, TextMeshPro, TextMeshProUGUI and TMP_InputField: the text, size, spacing and colour they show.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] string m_text = "";
        [SerializeField] float m_fontSize = 36f;
        [SerializeField] float m_characterSpacing;

        public virtual string text { get => m_text; set => m_text = value; }
        public float fontSize { get => m_fontSize; set => m_fontSize = value; }
        public float characterSpacing { get => m_characterSpacing; set => m_characterSpacing = value; }
    }

    // The text of a 3D object.
    public class TextMeshPro : TMP_Text { }

    // The text of a uGUI canvas.
    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : MonoBehaviour
    {
        [SerializeField] string m_Text = "";

        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }
}
