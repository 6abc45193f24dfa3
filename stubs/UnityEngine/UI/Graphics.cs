// Stands in for the Unity engine's UnityEngine.UI graphics (Graphic, MaskableGraphic, Text, Image,
// RawImage): plain state, nothing is drawn. SetNativeSize leaves the size as it is (no layout).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        static Material s_DefaultUI;

        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Material m_Material;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }

        // Without a material of its own a graphic shares the default one, as in the engine.
        public virtual Material material
        {
            get { return m_Material != null ? m_Material : (s_DefaultUI ?? (s_DefaultUI = new Material(Shader.Find("UI/Default")))); }
            set { m_Material = value; }
        }

        public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }

        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] int m_FontSize = 14;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;

        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
    }
}
