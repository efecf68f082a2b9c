// Stand-in for the Unity engine's object model (UnityEngine): objects, game objects, components,
// behaviours and transforms, with the engine's cloning rules for Instantiate. Not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string m_Name = "";
        internal bool m_Destroyed;

        public virtual string name { get => m_Name; set => m_Name = value; }

        internal virtual bool IsDestroyed => m_Destroyed;

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        /// <summary>
        /// Clones the whole hierarchy: each component is made anew, its serialised fields copied,
        /// and references into the original hierarchy pointed at the clone's own objects.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // Only a GameObject or a Component can be cloned here; any other Object, such as a
            // ScriptableObject, leaves source null and the clone fails, while Unity copies it.
            var source = original is Component c ? c.gameObject : original as GameObject;
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
            {
                CopySerialized(pair.Key, pair.Value, map);
            }
            if (parent != null)
            {
                root.transform.SetParent(parent, false);
            }
            else
            {
                Engine.s_Roots.Add(root);
            }
            // No Awake runs here, whereas Unity calls Awake on the clone's active behaviours
            // before Instantiate returns.
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform, false);
            go.tag = source.tag;
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.transform.m_LocalPosition = source.transform.m_LocalPosition;
            go.transform.localScale = source.transform.localScale;
            go.transform.eulerAngles = source.transform.eulerAngles;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var component in source.m_Components.Skip(1))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                go.Attach(clone);
                map[component] = clone;
            }
            foreach (var child in source.transform.m_Children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            }
            return go;
        }

        static void CopySerialized(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (var type = from.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute)))
                    {
                        field.SetValue(to, CopyValue(field.GetValue(from), map));
                    }
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out var inClone) ? inClone : o;
            }
            if (value is IList list)
            {
                var copy = value is Array array
                    ? Array.CreateInstance(array.GetType().GetElementType(), array.Length)
                    : (IList)Activator.CreateInstance(value.GetType());
                for (var i = 0; i < list.Count; i++)
                {
                    var item = CopyValue(list[i], map);
                    if (copy is Array) copy[i] = item; else copy.Add(item);
                }
                return copy;
            }
            // Other values are shared, not copied: a field holding a plain serialisable class or a
            // dictionary points at the same object in both, while Unity gives the clone its own
            // copy of the class and does not serialise the dictionary.
            return value;
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Engine.s_PendingDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target is Component c ? c.gameObject : (GameObject)target;
            // The flag goes on the root of the hierarchy, while Unity acts only on root objects
            // and warns when given a child.
            go.transform.root.gameObject.m_DontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.World().SelectMany(go => go.m_Components).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroyOnLoad;

        public string tag { get; set; } = "Untagged";
        public Transform transform => (Transform)m_Components[0];
        public bool activeInHierarchy => m_ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// A new object lives in the loaded scene; a RectTransform among the types makes it a UI object.
        /// </summary>
        public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)), true)
        {
            foreach (var type in components.Where(t => t != typeof(RectTransform)))
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool rect, bool inScene)
        {
            this.name = name;
            Attach(rect ? new RectTransform() : new Transform());
            if (inScene)
            {
                Engine.s_Roots.Add(this);
            }
        }

        internal void Attach(Component component)
        {
            component.m_GameObject = this;
            m_Components.Add(component);
        }

        /// <summary>
        /// Only the flag changes, while Unity also calls OnEnable or OnDisable on the behaviours.
        /// </summary>
        public void SetActive(bool value) => m_ActiveSelf = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            // Awake is not called and RequireComponent types are not added, unlike Unity's
            // AddComponent, which does both.
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => m_Components.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T));

        public Component GetComponentInChildren(Type type)
        {
            // Inactive children are searched too, while Unity's default skips inactive objects.
            return GetComponent(type) ?? transform.m_Children.Select(c => c.gameObject.GetComponentInChildren(type)).FirstOrDefault(c => c != null);
        }

        /// <summary>
        /// Calls the named method on every MonoBehaviour of this object that has it.
        /// </summary>
        public void SendMessage(string methodName, params object[] args)
        {
            // A message that no behaviour handles passes silently, while Unity logs an error by
            // default.
            foreach (var behaviour in m_Components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Send(behaviour, methodName, args);
            }
        }

        /// <summary>
        /// The name is matched whole, while Unity's Find also follows paths with slashes.
        /// </summary>
        public static GameObject Find(string name) => Engine.World().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        internal override bool IsDestroyed => m_Destroyed || m_GameObject.m_Destroyed;
        public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }
        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_Injected;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    /// <summary>
    /// Translation only: a child's world position follows its parent; rotation and scale stay local.
    /// </summary>
    public class Transform : Component
    {
        internal Vector3 m_LocalPosition;
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        public Vector3 localScale = Vector3.one;
        public Vector3 eulerAngles;

        public Vector3 localPosition
        {
            get => m_LocalPosition;
            set => m_LocalPosition = value;
        }

        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.position + m_LocalPosition;
            set => m_LocalPosition = m_Parent == null ? value : value - m_Parent.position;
        }

        public Transform root => m_Parent == null ? this : m_Parent.root;

        /// <summary>
        /// Setting the parent keeps the world position.
        /// </summary>
        public Transform parent
        {
            get => m_Parent;
            set => SetParent(value, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var world = position;
            if (m_Parent != null) m_Parent.m_Children.Remove(this); else Engine.s_Roots.Remove(gameObject);
            m_Parent = newParent;
            if (newParent != null) newParent.m_Children.Add(this); else Engine.s_Roots.Add(gameObject);
            if (worldPositionStays) position = world;
        }
    }

    public class RectTransform : Transform
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }

    /// <summary>
    /// Lower orders get their Awake first.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DefaultExecutionOrder : Attribute
    {
        public int order { get; }
        public DefaultExecutionOrder(int order) { this.order = order; }
    }
}
