// Stands in for the Unity engine: camera, materials, renderers, text, sound and the legacy
// Animation component; what they show or play is recorded instead of drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A perspective camera with a 60 degree view of an 800 x 600 screen.</summary>
    public class Camera : Component
    {
        const float width = 800, height = 600;
        public static Camera main => (Camera)FindObjectOfType(typeof(Camera));

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            var halfHeight = screen.z * (float)System.Math.Tan(30 * Mathf.Deg2Rad);
            var local = new Vector3((screen.x / width * 2 - 1) * halfHeight * width / height, (screen.y / height * 2 - 1) * halfHeight, screen.z);
            return transform.position + transform.rotation * local;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material(string aName) { name = aName; }
        public Material(Material source) { name = source.name; color = source.color; }
    }

    public class Renderer : Component
    {
        Material shared;
        bool ownMaterial;

        /// <summary>Reading it gives this renderer its own copy of the material it was given.</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial)
                    shared = new Material(shared);
                ownMaterial = true;
                return shared;
            }
            set
            {
                shared = value;
                ownMaterial = false;
            }
        }

        internal override Object Clone()
        {
            var copy = (Renderer)base.Clone();
            copy.ownMaterial = false;
            return copy;
        }
    }

    public class TextMesh : Component
    {
        public static List<string> shown = new List<string>();
        string shownText;

        public string text
        {
            get => shownText;
            set => shown.Add(shownText = value);
        }
    }

    public class AudioClip : Object
    {
        public float length;

        public AudioClip(string aName, float aLength) { name = aName; length = aLength; }
    }

    public class AudioSource : Component
    {
        public static List<string> played = new List<string>();
        public float volume = 1;
        public AudioClip clip;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
            played.Add(clip.name);
        }

        public void Pause() => isPlaying = false;
        public void PlayOneShot(AudioClip oneShot) => played.Add(oneShot.name);
    }

    public class Animation : Component
    {
        public string playing;

        public void CrossFade(string animation, float fadeLength) => playing = animation;
    }
}
