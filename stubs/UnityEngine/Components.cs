// Stand-in for the Unity engine's built-in components (UnityEngine): Animator with animation
// events, 2D box colliders and their contacts, and plain holders for renderers, sprites, meshes,
// particles, audio and canvas groups. Not the engine: nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// SetTrigger prints the trigger; a trigger the scene tied to an animation event calls that
    /// method on the same object once the clip has played.
    /// </summary>
    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();
        public Dictionary<string, (float clipLength, string method)> events = new Dictionary<string, (float, string)>();

        public static int StringToHash(string name)
        {
            // The id comes from string.GetHashCode, which .NET may vary from run to run, whereas
            // Unity's StringToHash gives a name the same id every time.
            var hash = name.GetHashCode();
            s_Names[hash] = name;
            return hash;
        }

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));

        public void SetTrigger(int id)
        {
            var trigger = s_Names[id];
            Console.WriteLine("animator " + name + ": " + trigger);
            if (events.TryGetValue(trigger, out var animationEvent))
            {
                Engine.Later(() =>
                {
                    if (!IsDestroyed) gameObject.SendMessage(animationEvent.method);
                }, animationEvent.clipLength);
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        /// <summary>
        /// The box has no offset and ignores rotation and the parents' scale, all of which Unity's
        /// BoxCollider2D bounds take into account.
        /// </summary>
        public override Bounds bounds => new Bounds(transform.position,
            new Vector3(size.x * transform.localScale.x, size.y * transform.localScale.y, 0));
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    /// <summary>
    /// Box pairs whose world boxes overlap get OnTriggerEnter2D/Exit2D when either is a trigger,
    /// else OnCollisionEnter2D/Exit2D.
    /// </summary>
    public static class Physics2D
    {
        internal static readonly HashSet<(Collider2D, Collider2D)> s_Contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Step()
        {
            var colliders = Engine.World().SelectMany(go => go.m_Components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            // Any two enabled colliders that overlap make contact even with no Rigidbody2D on
            // either, whereas Unity reports contacts only when at least one has a Rigidbody2D;
            // nothing is pushed apart.
            for (var i = 0; i < colliders.Count; i++)
            {
                for (var j = i + 1; j < colliders.Count; j++)
                {
                    Bounds a = colliders[i].bounds, b = colliders[j].bounds;
                    if (a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y)
                    {
                        now.Add((colliders[i], colliders[j]));
                    }
                }
            }
            foreach (var pair in now.Except(s_Contacts).ToList()) Notify(pair, "Enter2D");
            foreach (var pair in s_Contacts.Except(now).Where(p => !p.Item1.IsDestroyed && !p.Item2.IsDestroyed).ToList()) Notify(pair, "Exit2D");
            s_Contacts.Clear();
            s_Contacts.UnionWith(now);
        }

        static void Notify((Collider2D a, Collider2D b) pair, string suffix)
        {
            var trigger = pair.a.isTrigger || pair.b.isTrigger;
            var message = (trigger ? "OnTrigger" : "OnCollision") + suffix;
            pair.a.gameObject.SendMessage(message, trigger ? pair.b : (object)new Collision2D { collider = pair.b });
            pair.b.gameObject.SendMessage(message, trigger ? pair.a : (object)new Collision2D { collider = pair.a });
        }
    }

    public class Sprite : Object { }

    public class Texture : Object { }

    public class Shader : Object { }

    public class Material : Object
    {
        public Material(Shader shader) { }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public int[] triangles;
        public Color[] colors;
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class MeshRenderer : Behaviour
    {
        public Material material;
    }

    public class ParticleSystem : Component
    {
        public void Play() => Console.WriteLine("particles " + name + ": play");
    }

    public class AudioSource : Behaviour
    {
        public void Play() => Console.WriteLine("audio " + name + ": play");
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }
}
