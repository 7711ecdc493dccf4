// Stands in for UnityEngine.Canvas and CanvasGroup: UI settings kept in memory.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public float scaleFactor = 1f;
    }

    /// <summary>Alpha and interaction for a UI subtree. A Button under a group that is not
    /// interactable does not click, as in Unity.</summary>
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool ignoreParentGroups;
    }
}
