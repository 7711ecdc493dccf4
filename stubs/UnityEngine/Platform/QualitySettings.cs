// Stands in for UnityEngine.QualitySettings: the current quality level (no rendering follows).
namespace UnityEngine
{
    public static class QualitySettings
    {
        static readonly string[] s_names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        static int s_level = 3;

        public static int GetQualityLevel() { return s_level; }

        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }

        /// <summary>
        /// applyExpensiveChanges is ignored in this stub, unlike Unity.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            s_level = Mathf.Clamp(index, 0, s_names.Length - 1);
        }
    }
}
