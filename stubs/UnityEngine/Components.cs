// Stand-in for the Unity engine: the 2D physics, animation, particle and audio components that the game's
// scripts use, each doing its part of the engine's work plainly.
using System;

namespace UnityEngine
{
    /// <summary>The engine's frame moves its object by velocity × deltaTime.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    /// <summary>A circle around its object's position.</summary>
    public class Collider2D : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;
    }

    public struct ContactPoint2D
    {
        public Vector2 normal;
    }

    public class Collision2D
    {
        /// <summary>The other object's transform.</summary>
        public readonly Transform transform;
        /// <summary>The normal points from the other object to this one.</summary>
        public readonly ContactPoint2D[] contacts;

        internal Collision2D(Transform other, Vector2 normal)
        {
            transform = other;
            contacts = new[] { new ContactPoint2D { normal = normal } };
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>The state it was last told to play.</summary>
        public string state;

        public void Play(string stateName)
        {
            state = stateName;
        }
    }

    /// <summary>Plays for duration seconds of scaled time, then stops.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        float stopsAt = float.MinValue;

        public bool isPlaying => Time.time < stopsAt;

        public void Play()
        {
            stopsAt = Time.time + duration;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Writes the clip's name, the way the player would hear it.</summary>
        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("sound: " + clip.name);
        }
    }
}
