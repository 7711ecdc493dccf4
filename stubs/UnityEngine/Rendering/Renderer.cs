// Stands in for UnityEngine.Renderer and its kinds (mesh, skinned mesh, sprite) and
// MeshFilter: nothing is drawn; they keep their settings. As in Unity, reading material gives this
// renderer its own copy of the shared material, so changing it changes no other renderer.

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;

        Material[] m_sharedMaterials = new Material[0];
        Material[] m_materials;
        int m_materialsOwner;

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
        public Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);

        internal override Bounds LocalBounds() { return sharedMesh != null ? sharedMesh.bounds : localBounds; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        internal override Bounds LocalBounds() { return sprite != null ? sprite.bounds : new Bounds(Vector3.zero, Vector3.zero); }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }
}
