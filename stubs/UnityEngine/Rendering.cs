// Stand-in for the Unity engine: meshes, materials, text and the camera. Nothing is drawn; they
// only hold what the scripts give them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        public Bounds bounds;

        // No rendering, so no normals are kept.
        public void RecalculateNormals()
        {
        }

        public void RecalculateBounds()
        {
            if (vertices.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            Vector3 min = vertices[0];
            Vector3 max = vertices[0];
            foreach (Vector3 v in vertices)
            {
                min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
                max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
            }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material()
        {
        }

        public Material(Material source)
        {
            color = source.color;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }
    }

    public class MeshFilter : Component
    {
        /// <summary>
        /// A plain field, so reading it gives back whatever was assigned; Unity's mesh property
        /// instead makes a per-object copy of the shared mesh the first time it is read.
        /// </summary>
        public Mesh mesh;
    }

    public class MeshRenderer : Component
    {
        public Material sharedMaterial;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    /// <summary>
    /// An orthographic camera looking along its forward axis.
    /// </summary>
    public class Camera : Component
    {
        public float orthographicSize = 5.0f;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float aspect = (float)Screen.width / Screen.height;
            var offset = new Vector3(
                (position.x / Screen.width * 2.0f - 1.0f) * orthographicSize * aspect,
                (position.y / Screen.height * 2.0f - 1.0f) * orthographicSize,
                position.z);
            return transform.position + transform.rotation * offset;
        }
    }
}
