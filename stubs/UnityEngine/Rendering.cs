// Stand-in for Unity's rendering and audio components: they hold the values the scripts set and
// read; nothing is drawn or heard. Not Unity itself.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector3[] points = new Vector3[0];

        /// <summary>A copy on every read, as in Unity.</summary>
        public Vector3[] vertices { get => (Vector3[])points.Clone(); set => points = (Vector3[])value.Clone(); }

        internal Bounds bounds
        {
            get
            {
                if (points.Length == 0) return new Bounds();
                Vector3 lo = points.Aggregate(Vector3.Min), hi = points.Aggregate(Vector3.Max);
                return new Bounds((lo + hi) * 0.5f, hi - lo);
            }
        }
    }

    public class MeshFilter : Component
    {
        /// <summary>
        /// A plain field: reading it gives the shared mesh itself, whereas Unity's MeshFilter.mesh
        /// makes and returns this filter's own copy on first access.
        /// </summary>
        public Mesh mesh;
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Color color = Color.white;

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Material(string name) { this.name = name; }

        public float GetFloat(string property) => floats.TryGetValue(property, out float v) ? v : 0f;
        public void SetFloat(string property, float value) => floats[property] = value;
        public Color GetColor(string property) => colors.TryGetValue(property, out Color c) ? c : Color.black;
        public void SetColor(string property, Color value) => colors[property] = value;
    }

    /// <summary>
    /// Holds no properties and has no methods, unlike Unity's, which stores per-renderer overrides
    /// of material values.
    /// </summary>
    public sealed class MaterialPropertyBlock { }

    public class Renderer : Component
    {
        public Material[] sharedMaterials = new Material[0];
        bool ownMaterials;

        /// <summary>This renderer's own copies of its materials, made on first use, as in Unity.</summary>
        public Material[] materials
        {
            get
            {
                if (!ownMaterials) sharedMaterials = sharedMaterials.Select(m => new Material(m)).ToArray();
                ownMaterials = true;
                return sharedMaterials;
            }
            set
            {
                sharedMaterials = value;
                ownMaterials = true;
            }
        }

        public Material material
        {
            get => materials[0];
            set => materials[0] = value;
        }

        public Bounds bounds
        {
            get
            {
                Mesh mesh = GetComponent<MeshFilter>()?.mesh;
                return mesh == null ? new Bounds(transform.position, Vector3.zero) : Collider.WorldBox(transform, mesh.bounds);
            }
        }

        internal override void Cloned() => ownMaterials = false;
    }

    public class MeshRenderer : Renderer { }

    public class Light : Component
    {
        public float intensity = 1f;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>Plays nothing; isPlaying is true from Play until Pause or until the clip's length has played.</summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;
        bool playing;
        double endTime;

        public bool isPlaying => playing && clip != null && Engine.clock < endTime;

        public void Play()
        {
            playing = true;
            endTime = Engine.clock + (clip != null ? clip.length : 0);
        }

        public void Pause() => playing = false;
    }
}
