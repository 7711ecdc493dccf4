// Stands in for UnityEngine.Canvas, CanvasGroup and CanvasRenderer: UI settings kept in memory.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public float scaleFactor = 1f;
        public float referencePixelsPerUnit = 100f;
        public Camera worldCamera;
        public float planeDistance = 100f;
        public bool pixelPerfect;
        public bool overrideSorting;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public int sortingLayerID;

        public bool isRootCanvas
        {
            get
            {
                Transform p = transform.parent;
                return p == null || p.GetComponentInParent<Canvas>() == null;
            }
        }

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    Canvas c = t.GetComponent<Canvas>();
                    if (c != null) root = c;
                }
                return root;
            }
        }

        public static void ForceUpdateCanvases() {}
    }

    /// <summary>Alpha and interaction for a UI subtree. A Button under a group that is not
    /// interactable does not click, as in Unity.</summary>
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }

    public class CanvasRenderer : Component
    {
        Color m_color = Color.white;
        float m_alpha = 1f;

        public bool cull;

        public void SetColor(Color color) { m_color = color; }
        public Color GetColor() { return m_color; }
        public void SetAlpha(float alpha) { m_alpha = alpha; }
        public float GetAlpha() { return m_alpha; }
        public void Clear() {}
    }
}
