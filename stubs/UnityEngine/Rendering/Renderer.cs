// Stands in for UnityEngine.Renderer and its kinds (mesh, skinned mesh, sprite, line, trail) and
// MeshFilter: nothing is drawn; they keep their settings. As in Unity, reading material gives this
// renderer its own copy of the shared material, so changing it changes no other renderer.
using System;

namespace UnityEngine
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }

    public class Renderer : Component
    {
        public bool enabled = true;
        public bool receiveShadows = true;
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public int sortingLayerID;
        public int lightmapIndex = -1;
        public bool useLightProbes = true;

        Material[] m_sharedMaterials = new Material[0];
        Material[] m_materials;
        int m_materialsOwner;

        public bool castShadows
        {
            get { return shadowCastingMode != ShadowCastingMode.Off; }
            set { shadowCastingMode = value ? ShadowCastingMode.On : ShadowCastingMode.Off; }
        }

        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

        public Material sharedMaterial
        {
            get { return m_sharedMaterials.Length > 0 ? m_sharedMaterials[0] : null; }
            set { sharedMaterials = new[] { value }; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_sharedMaterials.Clone(); }
            set { m_sharedMaterials = value == null ? new Material[0] : (Material[])value.Clone(); m_materials = null; }
        }

        /// <summary>This renderer's own material (a copy of the shared one, made on first use).</summary>
        public Material material
        {
            get { Material[] m = OwnMaterials(); return m.Length > 0 ? m[0] : null; }
            set { sharedMaterial = value; m_materials = (Material[])m_sharedMaterials.Clone(); m_materialsOwner = GetInstanceID(); }
        }

        public Material[] materials
        {
            get { return (Material[])OwnMaterials().Clone(); }
            set { sharedMaterials = value; m_materials = (Material[])m_sharedMaterials.Clone(); m_materialsOwner = GetInstanceID(); }
        }

        Material[] OwnMaterials()
        {
            // The owner id tells a clone (Instantiate copies the fields) that the copies are not its own.
            if (m_materials == null || m_materialsOwner != GetInstanceID())
            {
                if (m_sharedMaterials.Length == 0) m_sharedMaterials = new[] { new Material((Shader)null) };
                m_materials = new Material[m_sharedMaterials.Length];
                for (int i = 0; i < m_sharedMaterials.Length; i++)
                {
                    Material s = m_sharedMaterials[i];
                    if (s == null) continue;
                    m_materials[i] = new Material(s);
                    m_materials[i].name = s.name + " (Instance)";
                }
                m_materialsOwner = GetInstanceID();
            }
            return m_materials;
        }

        /// <summary>World bounds: a unit box on the Transform, or the mesh's bounds where there is one.</summary>
        public virtual Bounds bounds
        {
            get
            {
                Bounds local = LocalBounds();
                Transform t = transform;
                Vector3 half = local.extents;
                var b = new Bounds(t.TransformPoint(local.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    var corner = new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
                    b.Encapsulate(t.TransformPoint(local.center + corner));
                }
                return b;
            }
        }

        internal virtual Bounds LocalBounds()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter != null && filter.sharedMesh != null) return filter.sharedMesh.bounds;
            return new Bounds(Vector3.zero, Vector3.one);
        }
    }

    public class MeshRenderer : Renderer {}

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform rootBone;
        public Transform[] bones = new Transform[0];
        public bool updateWhenOffscreen;
        public Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);

        internal override Bounds LocalBounds() { return sharedMesh != null ? sharedMesh.bounds : localBounds; }

        public float GetBlendShapeWeight(int index) { return 0f; }
        public void SetBlendShapeWeight(int index, float value) {}
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool flipY;

        internal override Bounds LocalBounds() { return sprite != null ? sprite.bounds : new Bounds(Vector3.zero, Vector3.zero); }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_positions = new Vector3[0];
        public bool useWorldSpace = true;
        public float startWidth = 1f;
        public float endWidth = 1f;
        public Color startColor = Color.white;
        public Color endColor = Color.white;

        public int positionCount
        {
            get { return m_positions.Length; }
            set { Array.Resize(ref m_positions, Math.Max(0, value)); }
        }

        public int numPositions { get { return positionCount; } set { positionCount = value; } }

        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_positions[index]; }

        public void SetPositions(Vector3[] positions)
        {
            m_positions = positions == null ? new Vector3[0] : (Vector3[])positions.Clone();
        }

        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
        public float startWidth = 1f;
        public float endWidth = 1f;
        public bool autodestruct;

        public void Clear() {}
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        /// <summary>The filter's mesh (a copy of the shared mesh, made on first use, as in Unity).</summary>
        public Mesh mesh
        {
            get
            {
                if (m_mesh == null || m_meshOwner != GetInstanceID())
                {
                    m_mesh = sharedMesh != null ? Object.Instantiate(sharedMesh) : new Mesh();
                    m_meshOwner = GetInstanceID();
                    sharedMesh = m_mesh;
                }
                return m_mesh;
            }
            set { sharedMesh = value; m_mesh = value; m_meshOwner = GetInstanceID(); }
        }

        Mesh m_mesh;
        int m_meshOwner;
    }
}
