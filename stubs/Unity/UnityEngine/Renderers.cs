// Stand-in for Unity's renderers (Unity engine): Renderer, MeshRenderer, SpriteRenderer, LineRenderer, TrailRenderer, MeshFilter.
// Nothing is drawn; the values the game sets are kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material m_Material;

        public bool enabled { get; set; } = true;
        /// <summary>
        /// This is only enabled and active in the hierarchy, while Unity's isVisible is true only
        /// when some camera sees the renderer.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Material sharedMaterial { get; set; }

        public Material material
        {
            get
            {
                if ((object)m_Material == null) m_Material = (object)sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null);
                return m_Material;
            }
            set => m_Material = value;
        }

        public Material[] materials
        {
            // Only one material is held: the getter gives a one-element array and the setter keeps
            // only the first element, unlike Unity's one material per slot.
            get => new[] { material };
            set => m_Material = value != null && value.Length > 0 ? value[0] : null;
        }

        /// <summary>World-space box of the object's transform: position and lossy scale (a unit quad/cube).</summary>
        public virtual Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
        /// <summary>
        /// Both names share one reference here, while Unity's mesh getter copies the shared mesh
        /// for this object.
        /// </summary>
        public Mesh sharedMesh { get => mesh; set => mesh = value; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }

        public override Bounds bounds
        {
            get
            {
                Vector3 size = (object)sprite != null ? sprite.bounds.size : Vector3.zero;
                return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale));
            }
        }
    }

    public sealed class LineRenderer : Renderer
    {
        /// <summary>A new line has two points, as in Unity.</summary>
        private readonly List<Vector3> m_Positions = new List<Vector3> { Vector3.zero, Vector3.zero };

        public bool useWorldSpace { get; set; } = true;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;

        public int positionCount
        {
            get => m_Positions.Count;
            set
            {
                while (m_Positions.Count < value) m_Positions.Add(Vector3.zero);
                if (m_Positions.Count > value) m_Positions.RemoveRange(value, m_Positions.Count - value);
            }
        }

        public int numPositions
        {
            get => positionCount;
            set => positionCount = value;
        }

        public void SetVertexCount(int count) => positionCount = count;

        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;

        public Vector3 GetPosition(int index) => m_Positions[index];

        public void SetPositions(Vector3[] positions)
        {
            m_Positions.Clear();
            m_Positions.AddRange(positions);
        }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        public void SetColors(Color start, Color end)
        {
            startColor = start;
            endColor = end;
        }
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;

        public void Clear()
        {
        }
    }
}
