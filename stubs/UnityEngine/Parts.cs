// Stand-in for the Unity engine: what it would draw, play or simulate keeps what it was told, so
// that the host can show it; nothing is rendered or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class HideInInspector : Attribute
    {
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public enum KeyCode
    {
        Space,
        Escape,
        N,
        S,
        Y
    }

    public class WaitForSeconds
    {
        public float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Shader shader;
    }

    public class Shader : Object
    {
        static Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        public static Shader Find(string name) => shaders.TryGetValue(name, out Shader s) ? s : shaders[name] = new Shader { name = name };
    }

    public class Renderer : Component
    {
        public Material[] materials = { new Material() };

        public Material material => materials[0];
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class Cubemap : Object
    {
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public Cubemap cookie;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void Play() => Host.Played.Add("sound " + clip?.name);
    }

    public class Animator : Behaviour
    {
        public string state;
        /// <summary>The stand-in's own terms: the events of each state's clip, a method name and a string or null; they are sent as the state starts.</summary>
        public List<(string state, string method, string value)> events = new List<(string, string, string)>();

        /// <summary>Each event of the state calls its method on the object's scripts, with the string or with nothing.</summary>
        public void Play(string stateName)
        {
            state = stateName;
            Host.Played.Add(name + " " + stateName);
            foreach (var e in events.FindAll(e => e.state == stateName))
            {
                SendMessage(e.method, e.value);
            }
        }
    }

    public class ParticleSystem : Component
    {
        public void Play() => Host.Played.Add(name + " particles");

        public void Stop()
        {
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        /// <summary>The stand-in's own terms: a box of this size around the object's position.</summary>
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class Collision
    {
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        /// <summary>What was drawn, for the host to show.</summary>
        public static List<(string shape, Color color, Vector3 from, Vector3 to)> Drawn = new List<(string, Color, Vector3, Vector3)>();

        public static void DrawLine(Vector3 from, Vector3 to) => Drawn.Add(("line", color, from, to));

        public static void DrawCube(Vector3 center, Vector3 size) => Drawn.Add(("cube", color, center, size));
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        float fill = 1;
        public Color color = Color.white;

        /// <summary>Kept within 0..1.</summary>
        public float fillAmount
        {
            get => fill;
            set => fill = Math.Clamp(value, 0, 1);
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        public void TransitionTo(float timeToReach) => Host.Played.Add("mix " + name);
    }
}
