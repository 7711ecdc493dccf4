// Stands in for UnityEngine.UI's graphics: Graphic, MaskableGraphic, Image and Text.
// Nothing is drawn; they keep colour, material, sprite and text.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        static Material s_defaultMaterial;

        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] protected Material m_Material;

        public static Material defaultGraphicMaterial
        {
            get { return s_defaultMaterial ?? (s_defaultMaterial = new Material(Shader.Find("UI/Default"))); }
        }

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }

        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }

        /// <summary>The material set on it, or the default UI material.</summary>
        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set { m_Material = value; }
        }
        /// <summary>
        /// Gives null in this stub; Unity's Graphic gives a white texture.
        /// </summary>
        public virtual Texture mainTexture { get { return null; } }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;

        public Sprite overrideSprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

        public override Texture mainTexture
        {
            get
            {
                Sprite s = overrideSprite != null ? overrideSprite : m_Sprite;
                // With no sprite this gives null, unlike Unity's Image, which falls back to the
                // material's texture or a white one.
                return s != null ? s.texture : null;
            }
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }
}
