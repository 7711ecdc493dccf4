// Stands in for UnityEngine.UI's layout groups: LayoutGroup and GridLayoutGroup (settings only;
// nothing is laid out).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100f, 100f);
    }
}
