// Stands in for UnityEngine.Light, Projector and RenderSettings: settings only, nothing is lit.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
    }

    public class Projector : Behaviour
    {
        public float farClipPlane = 100f;
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static Material skybox { get; set; } = new Material(Shader.Find("Skybox/Procedural"));
    }
}
