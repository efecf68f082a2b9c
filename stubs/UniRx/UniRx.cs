// Stand-in for the UniRx reactive library (UniRx): the members the game calls, each handing on
// to System.Reactive, which does the work.
using System;
using UnityEngine.UI;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public struct Unit
    {
        public static readonly Unit Default = new Unit();
    }

    public interface IConnectableObservable<T> : IObservable<T>
    {
    }

    public static class Observable
    {
        class Connectable<T> : IConnectableObservable<T>
        {
            internal System.Reactive.Subjects.IConnectableObservable<T> m_Inner;

            public IDisposable Subscribe(IObserver<T> observer) => m_Inner.Subscribe(observer);
        }

        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) => Rx.Create(subscribe);
        public static IObservable<T> Return<T>(T value) => Rx.Return(value);
        public static IObservable<Unit> ReturnUnit() => Rx.Return(Unit.Default);
        public static IObservable<T> Throw<T>(Exception error) => Rx.Throw<T>(error);

        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector) => Rx.Select(source, selector);
        public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, Func<T, IObservable<TR>> selector) => Rx.SelectMany(source, selector);
        public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, IObservable<TR> other) => Rx.SelectMany(source, other);
        public static IObservable<T> Finally<T>(this IObservable<T> source, Action finallyAction) => Rx.Finally(source, finallyAction);
        public static IConnectableObservable<T> Publish<T>(this IObservable<T> source) => new Connectable<T> { m_Inner = Rx.Publish(source) };
        public static IObservable<T> RefCount<T>(this IConnectableObservable<T> source) => Rx.RefCount(((Connectable<T>)source).m_Inner);
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source) => System.ObservableExtensions.Subscribe(source);
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => System.ObservableExtensions.Subscribe(source, onNext);
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError) => System.ObservableExtensions.Subscribe(source, onNext, onError);
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }
    }

    public static class Disposable
    {
        public static readonly IDisposable Empty = System.Reactive.Disposables.Disposable.Empty;
    }

    public sealed class CompositeDisposable : IDisposable
    {
        readonly System.Reactive.Disposables.CompositeDisposable m_Inner = new System.Reactive.Disposables.CompositeDisposable();

        public void Add(IDisposable item) => m_Inner.Add(item);
        public void Dispose() => m_Inner.Dispose();
    }

    /// <summary>
    /// Gives its current value to a new subscriber, then each change.
    /// </summary>
    public class BoolReactiveProperty : IObservable<bool>
    {
        readonly System.Reactive.Subjects.BehaviorSubject<bool> m_Subject;

        public BoolReactiveProperty(bool initialValue)
        {
            m_Subject = new System.Reactive.Subjects.BehaviorSubject<bool>(initialValue);
        }

        public bool Value
        {
            get => m_Subject.Value;
            set
            {
                if (value != m_Subject.Value) m_Subject.OnNext(value);
            }
        }

        public IDisposable Subscribe(IObserver<bool> observer) => m_Subject.Subscribe(observer);
    }

    public static class UnityUIComponentExtensions
    {
        public static IObservable<Unit> OnClickAsObservable(this Button button)
        {
            return Rx.Create<Unit>(observer =>
            {
                UnityEngine.Events.UnityAction onClick = () => observer.OnNext(Unit.Default);
                button.onClick.AddListener(onClick);
                return System.Reactive.Disposables.Disposable.Create(() => button.onClick.RemoveListener(onClick));
            });
        }
    }
}
