// Stands in for UnityEngine.Light, Projector and RenderSettings: settings only, nothing is lit.
namespace UnityEngine
{
    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }
    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f;
        public float bounceIntensity = 1f;
        public float range = 10f;
        public float spotAngle = 30f;
        public LightShadows shadows;
        public float shadowStrength = 1f;
        public int cullingMask = -1;
        public Texture cookie;
    }

    public class Projector : Behaviour
    {
        public float nearClipPlane = 0.1f;
        public float farClipPlane = 100f;
        public float fieldOfView = 60f;
        public float aspectRatio = 1f;
        public bool orthographic;
        public float orthographicSize = 2f;
        public int ignoreLayers;
        public Material material;
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static float ambientIntensity { get; set; } = 1f;
        public static Material skybox { get; set; } = new Material(Shader.Find("Skybox/Procedural"));
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = Color.gray;
        public static float fogDensity { get; set; } = 0.01f;
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
    }
}
