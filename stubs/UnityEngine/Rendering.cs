// Stand-in for the Unity engine: plain records of what rendering, audio and animation were told, so
// a run can read them back. Nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        /// <summary>
        /// No Awake or OnEnable is called on the new instance here, unlike Unity's CreateInstance.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject o = (ScriptableObject)Activator.CreateInstance(type, true);
            o.name = "";
            return o;
        }
    }

    public class Shader : Object { }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D() : this(1, 1) { }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
        public Color GetPixel(int x, int y) { return pixels[y * width + x]; }
        public void Apply() { }
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly List<string> keywords = new List<string>();
        public Shader shader;

        public Material() { name = ""; }
        public Material(Shader shader) { this.shader = shader; name = ""; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
            floats = new Dictionary<string, float>(source.floats);
            keywords = new List<string>(source.keywords);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string property, Color value) { colors[property] = value; }
        public Color GetColor(string property) { return colors.TryGetValue(property, out Color c) ? c : Color.white; }
        public void SetTexture(string property, Texture value) { textures[property] = value; }
        public Texture GetTexture(string property) { return textures.TryGetValue(property, out Texture t) ? t : null; }
        public void SetFloat(string property, float value) { floats[property] = value; }
        public float GetFloat(string property) { return floats.TryGetValue(property, out float f) ? f : 0f; }
        public void EnableKeyword(string keyword) { if (!keywords.Contains(keyword)) keywords.Add(keyword); }
    }

    public class Renderer : Component
    {
        Material own;
        public bool enabled = true;
        public Material sharedMaterial;

        /// <summary>The renderer's own copy of its material, made on first read, as in Unity.</summary>
        public Material material
        {
            get
            {
                if (own == null)
                {
                    own = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
                    own.name = (sharedMaterial == null ? "Default-Material" : sharedMaterial.name) + " (Instance)";
                    sharedMaterial = own;
                }
                return own;
            }
            set { own = sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
        public float range = 10f;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>Records the clip and whether it plays; nothing is heard.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Pause or Stop, even with no clip or once a clip that does not
        /// loop would have ended, whereas in Unity it turns false in those cases.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
    }

    /// <summary>Records the states played and the parameters set: `played` lists the states in order,
    /// `triggers` the triggers set and not reset.</summary>
    public class Animator : Behaviour
    {
        public readonly List<string> played = new List<string>();
        public readonly List<string> triggers = new List<string>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public float speed = 1f;
        public bool playing { get; private set; } = true;

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        /// <summary>
        /// The layer and normalized time are ignored and any name is recorded, whereas Unity starts
        /// the named state on that layer at that time.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { played.Add(stateName); playing = true; }
        /// <summary>
        /// A trigger stays set until ResetTrigger, whereas in Unity a transition that uses the
        /// trigger also clears it.
        /// </summary>
        public void SetTrigger(string name) { if (!triggers.Contains(name)) triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }
        public void SetInteger(string name, int value) { ints[name] = value; }
        public int GetInteger(string name) { return ints.TryGetValue(name, out int v) ? v : 0; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
        public void StopPlayback() { playing = false; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Child systems are not played with this one, and isPlaying stays true until Stop, whereas
        /// Unity's Play also plays child systems by default and a system that does not loop stops
        /// on its own.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public static class GUI
    {
        /// <summary>Draws nothing: there is no renderer.</summary>
        public static void DrawTexture(Rect position, Texture image) { }
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public void Play() { isPlaying = true; isPaused = false; }
        public void Pause() { isPlaying = false; isPaused = true; }
        public void Stop() { isPlaying = isPaused = false; }
    }
}

// Unity's post-processing package (v1): the profile holds the settings the scripts change.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingModel
    {
        public bool enabled;
    }

    public class AntialiasingModel : PostProcessingModel { }
    public class BloomModel : PostProcessingModel { }
    public class ScreenSpaceReflectionModel : PostProcessingModel { }

    public class ColorGradingModel : PostProcessingModel
    {
        public struct LinearWheelsSettings { public Color lift, gamma, gain; }
        public struct ColorWheelsSettings { public LinearWheelsSettings linear; }
        public struct Settings { public ColorWheelsSettings colorWheels; }
        public Settings settings;
    }

    public class PostProcessingProfile : ScriptableObject
    {
        public AntialiasingModel antialiasing = new AntialiasingModel();
        public BloomModel bloom = new BloomModel();
        public ScreenSpaceReflectionModel screenSpaceReflection = new ScreenSpaceReflectionModel();
        public ColorGradingModel colorGrading = new ColorGradingModel();
    }

    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }
}
