// Stand-in for the Zenject dependency injection library (Zenject): the container, its bindings,
// installers and factories, written from the game's own calls. Not the library.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property)]
    public class InjectAttribute : Attribute
    {
        public object Id { get; set; }
    }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message) { }
    }

    public interface IInitializable
    {
        void Initialize();
    }

    public interface IFactory<TParam, TValue>
    {
        TValue Create(TParam param);
    }

    /// <summary>
    /// Hands Create on to the factory its binding names.
    /// </summary>
    public class PlaceholderFactory<TParam, TValue> : IFactory<TParam, TValue>
    {
        internal IFactory<TParam, TValue> m_Factory;

        public virtual TValue Create(TParam param) => m_Factory.Create(param);
    }

    public abstract class InstallerBase
    {
        public DiContainer Container { get; internal set; }
        public abstract void InstallBindings();
    }

    public class MonoInstaller : MonoBehaviour
    {
        public DiContainer Container { get; internal set; }
        public virtual void InstallBindings() { }
    }

    public class MonoInstaller<TDerived> : MonoInstaller where TDerived : MonoInstaller<TDerived> { }

    public class ScriptableObjectInstaller : ScriptableObject
    {
        public DiContainer Container { get; internal set; }
        public virtual void InstallBindings() { }
    }

    public class ScriptableObjectInstaller<TDerived> : ScriptableObjectInstaller where TDerived : ScriptableObjectInstaller<TDerived> { }

    public class SignalBusInstaller : InstallerBase
    {
        public override void InstallBindings() => Container.Bind<SignalBus>().FromInstance(new SignalBus(null));
    }

    /// <summary>
    /// One binding: its contract types and id, how it makes its value, whether it keeps one.
    /// </summary>
    public class ConcreteBinder
    {
        internal readonly DiContainer m_Container;
        internal Type[] m_Contracts;
        internal Type m_Concrete;
        internal object m_Id;
        internal Func<object> m_Create;
        internal bool m_Single;
        internal bool m_NonLazy;
        object m_Instance;

        internal ConcreteBinder(DiContainer container, Type[] contracts, Type concrete)
        {
            m_Container = container;
            m_Contracts = contracts;
            m_Concrete = concrete;
            m_Create = () => container.Instantiate(m_Concrete);
            container.m_Bindings.Add(this);
        }

        internal bool HasInstance => m_Instance != null;

        internal object Get()
        {
            if (m_Instance != null) return m_Instance;
            var value = m_Create();
            if (m_Single) m_Instance = value;
            return value;
        }

        public ConcreteBinder WithId(object id) { m_Id = id; return this; }
        public ConcreteBinder To<TConcrete>() { m_Concrete = typeof(TConcrete); return this; }
        public ConcreteBinder AsSingle() { m_Single = true; return this; }
        public ConcreteBinder NonLazy() { m_NonLazy = true; return this; }

        public ConcreteBinder FromInstance(object instance)
        {
            m_Create = () => instance;
            return this;
        }

        public ConcreteBinder FromResolve()
        {
            m_Create = () => m_Container.Resolve(m_Concrete, null);
            return this;
        }

        public ConcreteBinder FromComponentInNewPrefab(GameObject prefab)
        {
            m_Create = () => m_Container.InstantiatePrefab(prefab).GetComponentInChildren(m_Concrete);
            return this;
        }

        public ConcreteBinder FromNewComponentOnNewGameObject()
        {
            m_Create = () =>
            {
                var go = new GameObject(m_Concrete.Name);
                if (m_Container.m_DefaultParent != null) go.transform.SetParent(m_Container.m_DefaultParent, false);
                var component = go.AddComponent(m_Concrete);
                m_Container.Inject(component);
                return component;
            };
            return this;
        }
    }

    public class FactoryBinder<TParam, TContract, TFactory> where TFactory : PlaceholderFactory<TParam, TContract>, new()
    {
        readonly ConcreteBinder m_Binder;

        internal FactoryBinder(ConcreteBinder binder) { m_Binder = binder; }

        public ConcreteBinder FromFactory<TImpl>() where TImpl : IFactory<TParam, TContract>
        {
            m_Binder.m_Create = () =>
            {
                var factory = new TFactory();
                m_Binder.m_Container.Inject(factory);
                factory.m_Factory = (IFactory<TParam, TContract>)m_Binder.m_Container.Instantiate(typeof(TImpl));
                return factory;
            };
            return m_Binder.AsSingle();
        }
    }

    /// <summary>
    /// Resolves what it binds, else what its parent binds; an unbound request throws naming type and id.
    /// </summary>
    public class DiContainer
    {
        internal readonly List<ConcreteBinder> m_Bindings = new List<ConcreteBinder>();
        readonly DiContainer m_Parent;
        internal Transform m_DefaultParent;

        public DiContainer(DiContainer parent = null)
        {
            m_Parent = parent;
        }

        public ConcreteBinder Bind<TContract>() => Bind(typeof(TContract));

        public ConcreteBinder Bind(Type contract) => new ConcreteBinder(this, new[] { contract }, contract);

        public ConcreteBinder BindInterfacesAndSelfTo<T>() =>
            new ConcreteBinder(this, typeof(T).GetInterfaces().Append(typeof(T)).ToArray(), typeof(T));

        public FactoryBinder<TParam, TContract, TFactory> BindFactory<TParam, TContract, TFactory>()
            where TFactory : PlaceholderFactory<TParam, TContract>, new()
        {
            return new FactoryBinder<TParam, TContract, TFactory>(Bind<TFactory>());
        }

        public void Install<TInstaller>() where TInstaller : InstallerBase, new()
        {
            new TInstaller { Container = this }.InstallBindings();
        }

        public void DeclareSignal<TSignal>() => Resolve<SignalBus>().DeclareSignal(typeof(TSignal));

        public TContract Resolve<TContract>() => (TContract)Resolve(typeof(TContract), null);

        public object Resolve(Type contract, object id)
        {
            if (contract == typeof(DiContainer)) return this;
            var binding = Find(contract, id);
            if (binding != null) return binding.Get();
            if (m_Parent != null) return m_Parent.Resolve(contract, id);
            throw new ZenjectException("Unable to resolve '" + contract.Name + "'" + (id == null ? "" : " with ID '" + id + "'"));
        }

        /// <summary>
        /// When two bindings in one container match the same type and id, the first one made wins
        /// here; Zenject instead throws when a single resolve finds more than one match.
        /// </summary>
        internal ConcreteBinder Find(Type contract, object id) =>
            m_Bindings.FirstOrDefault(b => b.m_Contracts.Contains(contract) && Equals(b.m_Id, id)) ?? m_Parent?.Find(contract, id);

        internal IEnumerable<T> ResolveOwn<T>(bool made) =>
            m_Bindings.Where(b => b.m_Contracts.Contains(typeof(T)) && (!made || b.HasInstance)).Select(b => (T)b.Get()).ToList();

        internal void ResolveNonLazy()
        {
            foreach (var binding in m_Bindings.Where(b => b.m_NonLazy).ToList()) binding.Get();
        }

        /// <summary>
        /// Calls the [Inject] constructor, or the one with the most parameters, then injects the rest.
        /// </summary>
        public object Instantiate(Type type)
        {
            var constructors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var constructor = constructors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute)))
                ?? constructors.Where(c => c.IsPublic).OrderByDescending(c => c.GetParameters().Length).First();
            // Constructor parameters are resolved by type alone with a null id; Zenject would take
            // an id from an [Inject] attribute on the parameter, which this attribute cannot be
            // placed on.
            var instance = constructor.Invoke(constructor.GetParameters().Select(p => Resolve(p.ParameterType, null)).ToArray());
            Inject(instance);
            return instance;
        }

        /// <summary>
        /// Fills [Inject] fields, then calls [Inject] methods, base classes first.
        /// </summary>
        public void Inject(object instance)
        {
            if (instance is MonoBehaviour behaviour) behaviour.m_Injected = true;
            var types = new List<Type>();
            for (var type = instance.GetType(); type != null; type = type.BaseType) types.Insert(0, type);
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (var type in types)
            {
                // Only fields are filled: properties marked [Inject] are left untouched here,
                // unlike Zenject, which injects them as well.
                foreach (var field in type.GetFields(flags))
                {
                    var inject = field.GetCustomAttribute<InjectAttribute>();
                    if (inject != null) field.SetValue(instance, Resolve(field.FieldType, inject.Id));
                }
            }
            foreach (var type in types)
            {
                foreach (var method in type.GetMethods(flags).Where(m => m.IsDefined(typeof(InjectAttribute))))
                {
                    // Method parameters are also resolved without an id, so an [Inject] id Zenject
                    // would read from a parameter has no effect here.
                    method.Invoke(instance, method.GetParameters().Select(p => Resolve(p.ParameterType, null)).ToArray());
                }
            }
        }

        public GameObject InstantiatePrefab(GameObject prefab)
        {
            var instance = Object.Instantiate(prefab, m_DefaultParent);
            InjectGameObject(instance);
            return instance;
        }

        /// <summary>
        /// A GameObjectContext on the object makes its own child container; otherwise the
        /// ZenjectBindings found are bound here and every MonoBehaviour is injected.
        /// </summary>
        public void InjectGameObject(GameObject root)
        {
            var context = root.GetComponent<GameObjectContext>();
            if (context != null)
            {
                context.Run(this, new[] { root });
                return;
            }
            InjectHierarchy(new[] { root }, null);
        }

        internal void InjectHierarchy(IEnumerable<GameObject> roots, GameObject own, Action install = null)
        {
            var behaviours = new List<MonoBehaviour>();
            var contexts = new List<GameObjectContext>();
            foreach (var root in roots) Collect(root, own, behaviours, contexts);
            foreach (var binding in behaviours.OfType<ZenjectBinding>())
            {
                foreach (var component in binding.Components)
                {
                    Bind(component.GetType()).WithId(string.IsNullOrEmpty(binding.Identifier) ? null : binding.Identifier).FromInstance(component);
                }
            }
            install?.Invoke();
            foreach (var behaviour in behaviours.Where(b => !b.m_Injected)) Inject(behaviour);
            foreach (var context in contexts) context.Run(this, new[] { context.gameObject });
        }

        static void Collect(GameObject go, GameObject own, List<MonoBehaviour> behaviours, List<GameObjectContext> contexts)
        {
            var context = go.GetComponent<GameObjectContext>();
            if (context != null && go != own)
            {
                if (context.Container == null) contexts.Add(context);
                return;
            }
            behaviours.AddRange(go.m_Components.OfType<MonoBehaviour>());
            foreach (var child in go.transform.m_Children) Collect(child.gameObject, own, behaviours, contexts);
        }
    }
}
