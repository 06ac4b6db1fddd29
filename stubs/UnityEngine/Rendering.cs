// Stand-in for the parts of Unity 4's rendering the game touches. Nothing is drawn here: cameras
// map between world, viewport and screen coordinates; materials, textures, text and particles keep
// the values the scripts set; gizmos draw nothing.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The first enabled camera tagged "MainCamera" on an active object.</summary>
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        // Every camera here is orthographic: the view is the same size at any depth.
        private Vector2 HalfSize
        {
            get { return new Vector2(orthographicSize * aspect, orthographicSize); }
        }

        /// <summary>Viewport (0..1 across the view, z = distance in front of the camera) to world.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfSize;
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * half.x, (position.y - 0.5f) * 2f * half.y, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfSize;
            return new Vector3(local.x / (2f * half.x) + 0.5f, local.y / (2f * half.y) + 0.5f, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * pixelWidth, viewport.y * pixelHeight, viewport.z);
        }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public sealed class Shader : Object
    {
        public static void SetGlobalFloat(string propertyName, float value)
        {
        }
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public int renderQueue = 2000;
    }

    public class Renderer : Behaviour
    {
        [SerializeField] private Material m_material;

        /// <summary>This renderer's own material, made on first use as in Unity.</summary>
        public Material material
        {
            get
            {
                if (m_material == null)
                    m_material = new Material();
                return m_material;
            }
            set { m_material = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class GUIText : Behaviour
    {
        public string text = "";
    }

    public class ParticleSystem : Component
    {
        public float emissionRate = 10f;
        public bool enableEmission = true;
        public float startLifetime = 1f;
        public float startSpeed = 1f;
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
