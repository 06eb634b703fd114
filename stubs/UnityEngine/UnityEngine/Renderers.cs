// Plain stand-in of the Unity engine: renderers (materials and bounds; nothing is drawn), MeshFilter.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] shared = new Material[0];
        private MaterialPropertyBlock block;

        public Material sharedMaterial
        {
            get { return shared.Length == 0 ? null : shared[0]; }
            set
            {
                if (shared.Length == 0) shared = new Material[1];
                shared[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set { shared = (Material[])value.Clone(); }
        }

        /// <summary>
        /// As in the engine, the first read replaces the shared material with this renderer's own copy.
        /// </summary>
        public Material material
        {
            get
            {
                if (shared.Length == 0) return null;
                Own(0);
                return shared[0];
            }
            set { sharedMaterial = value; }
        }

        /// <summary>
        /// Every slot is replaced by this renderer's own copy, as for material.
        /// </summary>
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < shared.Length; i++) Own(i);
                return sharedMaterials;
            }
            set { sharedMaterials = value; }
        }

        /// <summary>
        /// The world box around the mesh of this object's MeshFilter (a unit box without one).
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Mesh mesh = GetComponent<MeshFilter>()?.sharedMesh;
                return Collider.ToWorld(transform, mesh == null ? new Bounds(Vector3.zero, Vector3.one) : mesh.bounds);
            }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            block = properties.Copy();
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.colors = block == null ? new Dictionary<string, Color>() : block.Copy().colors;
        }

        private void Own(int i)
        {
            Material m = shared[i];
            if (m == null || m.owner == this) return;
            shared[i] = Instantiate(m);
            shared[i].name = m.name + " (Instance)";
            shared[i].owner = this;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public bool forceMatrixRecalculationPerRender { get; set; }
    }

    public class LineRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        /// <summary>
        /// The first read gives this filter its own copy of the shared mesh (a new mesh when it has none).
        /// </summary>
        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null) sharedMesh = new Mesh { owner = this };
                if (sharedMesh.owner != this)
                {
                    Mesh copy = Instantiate(sharedMesh);
                    copy.name = sharedMesh.name + " Instance";
                    copy.owner = this;
                    sharedMesh = copy;
                }
                return sharedMesh;
            }
            set { sharedMesh = value; }
        }
    }

    /// <summary>
    /// Per-renderer values that override the materials' own.
    /// </summary>
    public class MaterialPropertyBlock
    {
        internal Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public Color GetColor(string name)
        {
            return colors.GetValueOrDefault(name);
        }

        internal MaterialPropertyBlock Copy()
        {
            return new MaterialPropertyBlock { colors = new Dictionary<string, Color>(colors) };
        }
    }
}
