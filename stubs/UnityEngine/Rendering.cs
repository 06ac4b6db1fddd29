// Stand-in for the parts of Unity 4's rendering the game touches. Nothing is drawn here: cameras
// map between world, viewport and screen coordinates; materials, textures, text and particles keep
// the values the scripts set; gizmos draw nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;

        /// <summary>The first enabled camera tagged "MainCamera" on an active object.</summary>
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        private Vector2 HalfSize(float depth)
        {
            float halfHeight = orthographic ? orthographicSize : depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(halfHeight * aspect, halfHeight);
        }

        /// <summary>Viewport (0..1 across the view, z = distance in front of the camera) to world.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfSize(position.z);
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * half.x, (position.y - 0.5f) * 2f * half.y, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfSize(local.z);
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
        private static readonly Dictionary<string, float> s_globals = new Dictionary<string, float>();

        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }

        public static void SetGlobalFloat(string propertyName, float value)
        {
            s_globals[propertyName] = value;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();

        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        public int renderQueue = 2000;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            color = source.color;
            mainTexture = source.mainTexture;
            renderQueue = source.renderQueue;
        }

        public void SetFloat(string propertyName, float value) { m_floats[propertyName] = value; }
        public float GetFloat(string propertyName) { float v; return m_floats.TryGetValue(propertyName, out v) ? v : 0f; }
    }

    public class Renderer : Behaviour
    {
        [SerializeField] private Material m_sharedMaterial;
        private Material m_material;

        public Material sharedMaterial
        {
            get { return m_sharedMaterial; }
            set { m_sharedMaterial = value; m_material = null; }
        }

        /// <summary>This renderer's own copy of its material, made on first use as in Unity.</summary>
        public Material material
        {
            get
            {
                if (m_material == null)
                {
                    m_material = m_sharedMaterial == null ? new Material((Shader)null) : new Material(m_sharedMaterial);
                    m_sharedMaterial = m_material;
                }
                return m_material;
            }
            set { m_sharedMaterial = m_material = value; }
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

    public class AudioClip : Object
    {
        public float length;
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
