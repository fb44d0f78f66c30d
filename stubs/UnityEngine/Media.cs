// Unity engine stand-in: sound, animation, rendering, particles and text components. They keep
// the state the scripts set; nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class Texture : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// The clip of the last PlayOneShot.
        /// </summary>
        public AudioClip lastOneShot { get; private set; }

        public void Play()
        {
            // isPlaying stays true until Stop, since nothing here plays through the clip; in Unity
            // it turns false once the clip ends.
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            lastOneShot = oneShot;
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public string lastTrigger { get; private set; }

        public void SetTrigger(string name)
        {
            lastTrigger = name;
        }

        public void SetBool(string name, bool value)
        {
            // Any name is stored and can be read back; Unity's Animator keeps only the parameters
            // defined in its controller and warns on others.
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return bools.TryGetValue(name, out value) && value;
        }
    }

    public class Material : Object
    {
        public int renderQueue = 2000;
        private Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        private Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

        internal Material Copy()
        {
            Material copy = (Material)MemberwiseClone();
            copy.offsets = new Dictionary<string, Vector2>(offsets);
            copy.scales = new Dictionary<string, Vector2>(scales);
            return copy;
        }

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            offsets[propertyName] = offset;
        }

        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 offset;
            return offsets.TryGetValue(propertyName, out offset) ? offset : new Vector2(0f, 0f);
        }

        public void SetTextureScale(string propertyName, Vector2 scale)
        {
            scales[propertyName] = scale;
        }

        public Vector2 GetTextureScale(string propertyName)
        {
            Vector2 scale;
            return scales.TryGetValue(propertyName, out scale) ? scale : new Vector2(1f, 1f);
        }
    }

    /// <summary>
    /// Like Unity, material gives this renderer its own copy of the shared material on first use.
    /// </summary>
    public class Renderer : Component
    {
        private Material sharedMaterial = new Material();

        [System.NonSerialized]
        private Material instance;

        public Material material
        {
            get { return instance ?? (instance = sharedMaterial.Copy()); }
        }
    }

    public class ParticleSystem : Component
    {
    }

    public class ParticleEmitter : Component
    {
        public float minSize = 0.1f;
        public float maxSize = 0.1f;
        public Vector3 worldVelocity;
        public Vector3 localVelocity;
        public Vector3 rndVelocity;
        public float angularVelocity;
        public float rndAngularVelocity;
    }

    public class GUIText : Behaviour
    {
        public string text;
    }
}
