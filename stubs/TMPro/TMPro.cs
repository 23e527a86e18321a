// Stand-in for TextMesh Pro: text components that keep their text; nothing is drawn.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// Here text, fontSize and SetText only store values and nothing is laid out or drawn, unlike
    /// TextMesh Pro, which rebuilds the text mesh.
    /// </summary>
    public abstract class TMP_Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
        public float fontSize { get; set; } = 36f;
        public float alpha { get => color.a; set { var c = color; c.a = value; color = c; } }
        public void SetText(string sourceText) => text = sourceText;
        public Material fontMaterial { get; set; } = new Material((Shader)null);
        public bool autoSizeTextContainer { get; set; }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);
        string m_Text = "";
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public class SubmitEvent : UnityEvent<string> { }
        public SubmitEvent onSubmit { get; set; } = new SubmitEvent();
        public OnChangeEvent onEndEdit { get; set; } = new OnChangeEvent();
        public OnValidateInput onValidateInput { get; set; }
        public string text
        {
            get => m_Text;
            set
            {
                m_Text = value ?? "";
                onValueChanged.Invoke(m_Text);
            }
        }
    }

    public class TMP_FontAsset : ScriptableObject
    {
    }
}
