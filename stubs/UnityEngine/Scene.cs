// Stand-in for UnityEngine's scene components without a renderer: Renderer/Material (state only),
// Camera (a perspective projection), AudioSource/AudioClip (a clip plays for its length and is logged),
// textures, text assets and Resources (files in the Resources folder beside the game).
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? string.Empty; }
        public void SetColor(string propertyName, Color value) { if (propertyName == "_Color") color = value; }
    }

    public class Renderer : Component
    {
        Material[] mats = { new Material(Shader.Find("Diffuse")) };
        public bool enabled = true;
        public Material material { get => mats[0]; set => mats = new[] { value }; }
        public Material[] materials { get => mats; set => mats = value; }
    }

    public class MeshRenderer : Renderer { }

    public class Texture : Object { }
    public class Texture2D : Texture { }

    public class TextAsset : Object
    {
        public string text = string.Empty;
    }

    public static class Resources
    {
        /// <summary>Loads a text asset from the Resources folder beside the game (path without extension).</summary>
        public static Object Load(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            string file = Directory.Exists(Path.GetDirectoryName(Path.Combine(dir, path)))
                ? Directory.GetFiles(Path.GetDirectoryName(Path.Combine(dir, path)), Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
        }
    }

    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, nearClipPlane = 0.3f;
        public Rect rect = new Rect(0, 0, 1, 1);
        static Camera mainCache;
        internal static void ResetMain() => mainCache = null;

        public static Camera main
        {
            get
            {
                if (mainCache && mainCache.enabled && mainCache.gameObject.activeInHierarchy) return mainCache;
                return mainCache = UnityStandIn.Runtime.Objects.Where(g => g.activeInHierarchy && g.tag == "MainCamera")
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);
            }
        }

        float PixelWidth => Screen.width * rect.width;
        float PixelHeight => Screen.height * rect.height;
        public float aspect => PixelHeight > 0 ? PixelWidth / PixelHeight : 1f;
        float TanHalf => (float)Math.Tan(fieldOfView * Math.PI / 360.0);

        // viewport: (0,0) bottom left, (1,1) top right of the camera's rect; z: the depth in front of the camera
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            if (Math.Abs(l.z) < 1e-6f) l.z = 1e-6f;
            return new Vector3(0.5f + 0.5f * l.x / (l.z * TanHalf * aspect), 0.5f + 0.5f * l.y / (l.z * TanHalf), l.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(rect.x * Screen.width + v.x * PixelWidth, rect.y * Screen.height + v.y * PixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            float vx = (s.x - rect.x * Screen.width) / PixelWidth, vy = (s.y - rect.y * Screen.height) / PixelHeight;
            var l = new Vector3((vx - 0.5f) * 2f * s.z * TanHalf * aspect, (vy - 0.5f) * 2f * s.z * TanHalf, s.z);
            return transform.rotation * l + transform.position;
        }

        public Ray ScreenPointToRay(Vector3 s)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
            return new Ray(near, ScreenToWorldPoint(new Vector3(s.x, s.y, 1f)) - near);
        }
    }

    public enum AudioType { MPEG = 13, OGGVORBIS = 14 }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public bool isReadyToPlay => true;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
    }

    /// <summary>Plays nothing: a clip "plays" for its length, and each play is logged with its volume.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        float startedAt = float.NegativeInfinity;
        public bool isPlaying => clip != null && (loop ? startedAt > float.NegativeInfinity : Time.time - startedAt < clip.length);
        public void Play()
        {
            startedAt = Time.time;
            if (clip != null)
                UnityStandIn.Runtime.Log(string.Format(System.Globalization.CultureInfo.InvariantCulture, "[audio] {0}: {1} at volume {2:0.##}", name, clip.name, volume));
        }
        public void Stop() => startedAt = float.NegativeInfinity;
    }
}
