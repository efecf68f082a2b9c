// Stand-in for the Zenject dependency injection library (Zenject): project, scene and game
// object contexts, scene bindings and the signal bus. Not the library.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// Binds the listed components under their own type, with the identifier if one is given,
    /// in the context it sits under.
    /// </summary>
    public class ZenjectBinding : MonoBehaviour
    {
        public Component[] Components = new Component[0];
        public string Identifier = "";
    }

    /// <summary>
    /// Makes a container under its parent's, installs, injects every MonoBehaviour under it
    /// before their Awake, then calls IInitializable; when it goes it disposes its IDisposables
    /// and ends all its signal bus streamed.
    /// </summary>
    public abstract class Context : MonoBehaviour
    {
        public List<MonoInstaller> Installers = new List<MonoInstaller>();
        public List<ScriptableObjectInstaller> ScriptableObjectInstallers = new List<ScriptableObjectInstaller>();

        SignalBus m_SignalBus;

        public DiContainer Container { get; private set; }

        internal void Run(DiContainer parent, IEnumerable<GameObject> roots)
        {
            Container = new DiContainer(parent) { m_DefaultParent = this is SceneContext ? null : transform };
            if (parent?.Find(typeof(SignalBus), null) != null)
            {
                m_SignalBus = new SignalBus(parent.Resolve<SignalBus>());
                Container.Bind<SignalBus>().FromInstance(m_SignalBus);
            }
            Container.InjectHierarchy(roots, gameObject, () =>
            {
                foreach (var installer in Installers)
                {
                    installer.Container = Container;
                    installer.InstallBindings();
                }
                foreach (var installer in ScriptableObjectInstallers)
                {
                    installer.Container = Container;
                    installer.InstallBindings();
                }
                Container.ResolveNonLazy();
            });
            foreach (var initializable in Container.ResolveOwn<IInitializable>(false)) initializable.Initialize();
        }

        void OnDestroy()
        {
            foreach (var disposable in Container?.ResolveOwn<IDisposable>(true) ?? new IDisposable[0]) disposable.Dispose();
            m_SignalBus?.Dispose();
        }
    }

    /// <summary>
    /// One for the whole run, kept across scene loads.
    /// </summary>
    [DefaultExecutionOrder(-10000)]
    public class ProjectContext : Context
    {
        public static ProjectContext Instance { get; internal set; }

        void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            Run(null, new[] { gameObject });
        }
    }

    /// <summary>
    /// One per scene, under the project context; it goes with its scene.
    /// </summary>
    [DefaultExecutionOrder(-9999)]
    public class SceneContext : Context
    {
        void Awake()
        {
            Run(ProjectContext.Instance?.Container, Engine.s_Roots.Where(r => !r.m_DontDestroyOnLoad).ToList());
        }
    }

    /// <summary>
    /// Makes a child container for the object it sits on, when that object is injected.
    /// </summary>
    public class GameObjectContext : Context
    {
    }

    /// <summary>
    /// Knows the signals its own container declared and those its parents did. Firing an
    /// undeclared signal, or asking for its stream, throws.
    /// </summary>
    public class SignalBus : IDisposable
    {
        readonly SignalBus m_Parent;
        readonly Dictionary<Type, Subject<object>> m_Declared = new Dictionary<Type, Subject<object>>();
        readonly List<IDisposable> m_Streamed = new List<IDisposable>();

        internal SignalBus(SignalBus parent)
        {
            m_Parent = parent;
        }

        internal void DeclareSignal(Type signalType) => m_Declared[signalType] = new Subject<object>();

        Subject<object> Declaration(Type signalType)
        {
            if (m_Declared.TryGetValue(signalType, out var subject)) return subject;
            return m_Parent != null ? m_Parent.Declaration(signalType) : throw new ZenjectException("Signal '" + signalType.Name + "' was not declared");
        }

        public void Fire<TSignal>() => Fire(Activator.CreateInstance<TSignal>());

        public void Fire<TSignal>(TSignal signal) => Declaration(typeof(TSignal)).OnNext(signal);

        public IObservable<TSignal> GetStream<TSignal>()
        {
            var declaration = Declaration(typeof(TSignal));
            return System.Reactive.Linq.Observable.Create<TSignal>(observer =>
            {
                var subscription = declaration.Subscribe(signal => observer.OnNext((TSignal)signal));
                m_Streamed.Add(subscription);
                return subscription;
            });
        }

        public void Dispose()
        {
            m_Streamed.ForEach(s => s.Dispose());
            m_Streamed.Clear();
        }
    }
}
