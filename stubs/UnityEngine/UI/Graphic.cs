// Stands in for UnityEngine.UI's graphics: Graphic, MaskableGraphic, Image, RawImage and Text.
// Nothing is drawn; they keep colour, material, sprite, text and fill settings.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        static Material s_defaultMaterial;

        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] protected Material m_Material;
        public bool raycastTarget = true;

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

        public virtual Material materialForRendering { get { return material; } }
        public virtual Texture mainTexture { get { return null; } }

        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                CanvasRenderer r = GetComponent<CanvasRenderer>();
                return r != null ? r : gameObject.AddComponent<CanvasRenderer>();
            }
        }

        public int depth { get { return -1; } }

        /// <summary>No fading here: the renderer's colour or alpha is set at once.</summary>
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            canvasRenderer.SetColor(targetColor);
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            canvasRenderer.SetAlpha(alpha);
        }

        public virtual void SetAllDirty() {}
        public virtual void SetLayoutDirty() {}
        public virtual void SetVerticesDirty() {}
        public virtual void SetMaterialDirty() {}
        public virtual void SetNativeSize() {}
        public virtual void Rebuild(CanvasUpdate update) {}
    }

    public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4 }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable = true;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }

        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite overrideSprite;
        public Type type;
        public FillMethod fillMethod = FillMethod.Radial360;
        public bool fillCenter = true;
        public bool fillClockwise = true;
        public int fillOrigin;
        public bool preserveAspect;
        public float alphaHitTestMinimumThreshold;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        public bool hasBorder { get { return false; } }

        public override Texture mainTexture
        {
            get
            {
                Sprite s = overrideSprite != null ? overrideSprite : m_Sprite;
                return s != null ? s.texture : null;
            }
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0f, 0f, 1f, 1f);

        public override Texture mainTexture { get { return texture; } }
    }

    public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }
    public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";

        public Font font;
        public int fontSize = 14;
        public FontStyle fontStyle;
        public TextAnchor alignment = TextAnchor.UpperLeft;
        public float lineSpacing = 1f;
        public bool supportRichText = true;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize = 10;
        public int resizeTextMaxSize = 40;
        public bool alignByGeometry;
        public HorizontalWrapMode horizontalOverflow;
        public VerticalWrapMode verticalOverflow;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        /// <summary>A rough measure: half the font size per character, one line high.</summary>
        public float preferredWidth { get { return m_Text.Length * fontSize * 0.5f; } }
        public float preferredHeight { get { return fontSize * lineSpacing; } }
    }
}
