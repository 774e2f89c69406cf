// Stand-in for Unity, not Unity's code: sound, bodies, renderers and colliders, kept as plain state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    /// <summary>Plays nothing; keeps the names of the clips it played, in order, so a run can show them.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        public List<string> played = new List<string>();

        internal override Component CopyFor(GameObject owner)
        {
            AudioSource copy = (AudioSource)base.CopyFor(owner);
            copy.played = new List<string>();
            return copy;
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale) => played.Add(clip.name);

        public void Play()
        {
            isPlaying = true;
            played.Add(clip.name);
        }

        public void Pause() => isPlaying = false;
    }

    public static class AudioListener
    {
        static float level = 1f;

        /// <summary>Kept between 0 and 1.</summary>
        public static float volume
        {
            get => level;
            set => level = Math.Clamp(value, 0f, 1f);
        }
    }

    public enum ForceMode { Impulse }

    /// <summary>No physics: forces are kept, summed, and move nothing.</summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 force;
        public void AddForce(Vector3 force, ForceMode mode) => this.force = this.force + force;
    }

    public class Material
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    /// <summary>Renders nothing; each renderer has a material of its own.</summary>
    public class MeshRenderer : Behaviour
    {
        public Material material = new Material();
        public bool forceRenderingOff;

        internal override Component CopyFor(GameObject owner)
        {
            MeshRenderer copy = (MeshRenderer)base.CopyFor(owner);
            copy.material = new Material { color = material.color };
            return copy;
        }
    }

    public class BoxCollider : Behaviour
    {
    }
}
