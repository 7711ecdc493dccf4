// Stands in for UnityEngine.EventSystems, as far as the UI stand-ins need it: UIBehaviour (base
// of the UI components) and EventSystem.current with the selected object.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        static GameObject s_selected;

        public static EventSystem current { get; set; }

        internal static void Select(GameObject go) { s_selected = go; }
    }
}
