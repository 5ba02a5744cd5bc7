// Stand-in for the parts of UniRx that src/UniRx/ does not hold: subjects, reactive
// properties, the operators the scripts call, StartAsCoroutine, ObservableWWW, the destroy trigger
// and the UI helpers. Built on the interfaces in src/UniRx/. UniRx is served only as a Unity
// package, built with the Unity engine and holding again the types of src/UniRx/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace UniRx
{
    [Serializable]
    public struct Unit
    {
        public static readonly Unit Default = new Unit();
    }

    public class Tuple<T1, T2>
    {
        public T1 Item1 { get; private set; }
        public T2 Item2 { get; private set; }

        public Tuple(T1 item1, T2 item2) { Item1 = item1; Item2 = item2; }
    }

    public static class Tuple
    {
        public static Tuple<T1, T2> Create<T1, T2>(T1 item1, T2 item2) { return new Tuple<T1, T2>(item1, item2); }
    }

    internal class AnonymousObserver<T> : IObserver<T>
    {
        readonly Action<T> onNext;
        readonly Action<Exception> onError;
        readonly Action onCompleted;
        bool stopped;

        public AnonymousObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            this.onNext = onNext;
            this.onError = onError ?? (e => { throw e; });
            this.onCompleted = onCompleted ?? (() => { });
        }

        public bool IsStopped { get { return stopped; } }

        public void OnNext(T value) { if (!stopped) onNext(value); }
        public void OnError(Exception error) { if (!stopped) { stopped = true; onError(error); } }
        public void OnCompleted() { if (!stopped) { stopped = true; onCompleted(); } }
    }

    internal class AnonymousObservable<T> : IObservable<T>
    {
        readonly Func<IObserver<T>, IDisposable> subscribe;

        public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe) { this.subscribe = subscribe; }

        public IDisposable Subscribe(IObserver<T> observer) { return subscribe(observer) ?? Disposable.Empty; }
    }

    public class Subject<T> : IObservable<T>, IObserver<T>
    {
        readonly List<IObserver<T>> observers = new List<IObserver<T>>();
        Exception error;
        bool completed;

        public virtual IDisposable Subscribe(IObserver<T> observer)
        {
            if (error != null) { observer.OnError(error); return Disposable.Empty; }
            if (completed) { observer.OnCompleted(); return Disposable.Empty; }
            observers.Add(observer);
            return Disposable.Create(() => observers.Remove(observer));
        }

        public virtual void OnNext(T value) { foreach (var o in observers.ToArray()) o.OnNext(value); }

        public void OnError(Exception e)
        {
            error = e;
            foreach (var o in observers.ToArray()) o.OnError(e);
            observers.Clear();
        }

        public void OnCompleted()
        {
            completed = true;
            foreach (var o in observers.ToArray()) o.OnCompleted();
            observers.Clear();
        }
    }

    /// <summary>Sends its latest value to each new subscriber, then what follows.</summary>
    public class BehaviorSubject<T> : Subject<T>
    {
        T lastValue;

        public BehaviorSubject(T defaultValue) { lastValue = defaultValue; }

        public override IDisposable Subscribe(IObserver<T> observer)
        {
            var subscription = base.Subscribe(observer);
            observer.OnNext(lastValue);
            return subscription;
        }

        public override void OnNext(T value)
        {
            lastValue = value;
            base.OnNext(value);
        }
    }

    /// <summary>Sends its current value on subscribe, then each changed value.</summary>
    public class ReactiveProperty<T> : IReactiveProperty<T>
    {
        readonly Subject<T> changed = new Subject<T>();
        T value;

        public ReactiveProperty() : this(default(T)) { }

        public ReactiveProperty(T initialValue) { value = initialValue; }

        internal ReactiveProperty(IObservable<T> source, T initialValue) : this(initialValue)
        {
            source.Subscribe(new AnonymousObserver<T>(v => Value = v, changed.OnError, changed.OnCompleted));
        }

        public T Value
        {
            get { return value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                this.value = value;
                changed.OnNext(value);
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            var subscription = changed.Subscribe(observer);
            observer.OnNext(value);
            return subscription;
        }
    }

    public class IntReactiveProperty : ReactiveProperty<int>
    {
        public IntReactiveProperty() { }

        public IntReactiveProperty(int initialValue) : base(initialValue) { }
    }

    public class FloatReactiveProperty : ReactiveProperty<float>
    {
        public FloatReactiveProperty() { }
    }

    public static class Observable
    {
        public static IObservable<T> Return<T>(T value)
        {
            return Create<T>(observer =>
            {
                observer.OnNext(value);
                observer.OnCompleted();
                return Disposable.Empty;
            });
        }

        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) { return new AnonymousObservable<T>(subscribe); }

        /// <summary>The begin call starts the work; its end result is sent on completion of the async call.</summary>
        public static Func<IObservable<TResult>> FromAsyncPattern<TResult>(Func<AsyncCallback, object, IAsyncResult> begin, Func<IAsyncResult, TResult> end)
        {
            // Here begin runs again for each subscription and does not run when the returned
            // function is called, and a subscriber that comes after the end gets no stored result;
            // in UniRx, calling the function starts the work, and its result is kept for every
            // subscriber.
            return () => Create<TResult>(observer =>
            {
                begin(ar =>
                {
                    TResult result;
                    try { result = end(ar); }
                    catch (Exception e) { observer.OnError(e); return; }
                    observer.OnNext(result);
                    observer.OnCompleted();
                }, null);
                return Disposable.Empty;
            });
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) { return source.Subscribe(new AnonymousObserver<T>(onNext, null, null)); }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted) { return source.Subscribe(new AnonymousObserver<T>(onNext, onError, onCompleted)); }

        /// <summary>After an error the operator sends nothing more.</summary>
        static IObservable<TResult> Operator<T, TResult>(IObservable<T> source, Func<IObserver<TResult>, Action<T>> onNext)
        {
            return Create<TResult>(observer =>
            {
                var target = new AnonymousObserver<TResult>(observer.OnNext, observer.OnError, observer.OnCompleted);
                var next = onNext(target);
                return source.Subscribe(new AnonymousObserver<T>(value => { if (!target.IsStopped) next(value); }, target.OnError, target.OnCompleted));
            });
        }

        /// <summary>Calls an operator's function; what it throws goes to the observer's OnError.</summary>
        static bool TryCall<T>(IObserver<T> observer, Action call)
        {
            try { call(); }
            catch (Exception e) { observer.OnError(e); return false; }
            return true;
        }

        public static IObservable<TResult> Select<T, TResult>(this IObservable<T> source, Func<T, TResult> selector)
        {
            return Operator<T, TResult>(source, observer => value =>
            {
                var result = default(TResult);
                if (TryCall(observer, () => result = selector(value))) observer.OnNext(result);
            });
        }

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return Operator<T, T>(source, observer => value =>
            {
                var passes = false;
                if (TryCall(observer, () => passes = predicate(value)) && passes) observer.OnNext(value);
            });
        }

        /// <summary>Sends each running sum; the seed itself is not sent.</summary>
        public static IObservable<TAccumulate> Scan<T, TAccumulate>(this IObservable<T> source, TAccumulate seed, Func<TAccumulate, T, TAccumulate> accumulator)
        {
            return Operator<T, TAccumulate>(source, observer =>
            {
                var acc = seed;
                return value => { if (TryCall(observer, () => acc = accumulator(acc, value))) observer.OnNext(acc); };
            });
        }

        /// <summary>Windows of count values, a new one starting every skip values.</summary>
        public static IObservable<IList<T>> Buffer<T>(this IObservable<T> source, int count, int skip)
        {
            return Operator<T, IList<T>>(source, observer =>
            {
                var buffers = new List<List<T>>();
                var index = 0;
                return value =>
                {
                    // Windows still short of count when the source completes are never sent,
                    // because no completion handler flushes them; UniRx sends them before it
                    // completes.
                    if (index++ % skip == 0) buffers.Add(new List<T>());
                    foreach (var b in buffers) b.Add(value);
                    var full = buffers.Where(b => b.Count == count).ToList();
                    buffers.RemoveAll(b => b.Count == count);
                    foreach (var b in full) observer.OnNext(b);
                };
            });
        }

        public static IObservable<T> Skip<T>(this IObservable<T> source, int count)
        {
            return Operator<T, T>(source, observer =>
            {
                var left = count;
                return value => { if (left > 0) left--; else observer.OnNext(value); };
            });
        }

        public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source)
        {
            return Operator<T, T>(source, observer =>
            {
                var hasLast = false;
                var last = default(T);
                return value =>
                {
                    if (hasLast && EqualityComparer<T>.Default.Equals(last, value)) return;
                    hasLast = true;
                    last = value;
                    observer.OnNext(value);
                };
            });
        }

        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext)
        {
            return Operator<T, T>(source, observer => value => { if (TryCall(observer, () => onNext(value))) observer.OnNext(value); });
        }

        public static IObservable<T> AsObservable<T>(this IObservable<T> source) { return Create<T>(source.Subscribe); }

        public static IObservable<Unit> AsUnitObservable<T>(this IObservable<T> source) { return source.Select(_ => Unit.Default); }

        public static IReadOnlyReactiveProperty<T> ToReadOnlyReactiveProperty<T>(this IObservable<T> source, T initialValue) { return new ReactiveProperty<T>(source, initialValue); }

        public static Coroutine StartAsCoroutine<T>(this IObservable<T> source, Action<Exception> onError)
        {
            return StartAsCoroutine(source, _ => { }, onError);
        }

        /// <summary>Runs on a hidden behaviour until the sequence ends; the last value goes to onResult.</summary>
        public static Coroutine StartAsCoroutine<T>(this IObservable<T> source, Action<T> onResult, Action<Exception> onError)
        {
            // A new object is made for each call and destroyed when the sequence ends; UniRx
            // starts the coroutine on its single MainThreadDispatcher instead.
            var runner = new GameObject("UniRx StartAsCoroutine").AddComponent<MainThreadDispatcher>();
            return runner.StartCoroutine(RunCoroutine(runner, source, onResult, onError));
        }

        static IEnumerator RunCoroutine<T>(MainThreadDispatcher runner, IObservable<T> source, Action<T> onResult, Action<Exception> onError)
        {
            var done = false;
            var hasValue = false;
            var last = default(T);
            Exception error = null;
            source.Subscribe(v => { hasValue = true; last = v; }, e => { error = e; done = true; }, () => done = true);
            while (!done) yield return null;
            UnityEngine.Object.Destroy(runner.gameObject);
            if (error != null) onError(error);
            else if (hasValue) onResult(last);
        }

        public static IObservable<Unit> OnClickAsObservable(this Button button)
        {
            return Create<Unit>(observer =>
            {
                UnityEngine.Events.UnityAction action = () => observer.OnNext(Unit.Default);
                button.onClick.AddListener(action);
                return Disposable.Create(() => button.onClick.RemoveListener(action));
            });
        }

        public static IDisposable SubscribeToText<T>(this IObservable<T> source, Text text)
        {
            return source.Subscribe(value => text.text = value.ToString());
        }
    }

    /// <summary>The hidden behaviour that runs StartAsCoroutine.</summary>
    public class MainThreadDispatcher : MonoBehaviour
    {
    }

    public static class ObservableWWW
    {
        /// <summary>The response text, or an error for a failed request.</summary>
        public static IObservable<string> Get(string url)
        {
            return Observable.Create<string>(observer =>
            {
                // The result goes out inside Subscribe, with no wait for the request; UniRx waits
                // in a coroutine and sends the result once the request is done.
                var www = new WWW(url);
                if (www.error != null)
                {
                    observer.OnError(new WWWErrorException(www));
                }
                else
                {
                    observer.OnNext(www.text);
                    observer.OnCompleted();
                }
                return Disposable.Empty;
            });
        }
    }

    public class WWWErrorException : Exception
    {
        public WWWErrorException(WWW www) : base(www.error + " " + www.url) { }
    }
}

namespace UniRx.Triggers
{
    public class ObservableDestroyTrigger : MonoBehaviour
    {
        Subject<Unit> onDestroy;

        void OnDestroy()
        {
            if (onDestroy != null) { onDestroy.OnNext(Unit.Default); onDestroy.OnCompleted(); }
        }

        /// <summary>
        /// A caller that comes after the destroy gets only completion, or no signal at all if no
        /// one asked before the destroy; UniRx returns a sequence that sends one Unit in that case.
        /// </summary>
        public IObservable<Unit> OnDestroyAsObservable() { return onDestroy ?? (onDestroy = new Subject<Unit>()); }
    }
}
