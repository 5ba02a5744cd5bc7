using System;
using System.Collections;
using System.Collections.Generic;

namespace UniRx
{
    public enum NotificationKind
    {
        OnNext, OnError, OnCompleted
    }

    public enum CountChangedStatus
    {
        Increment,
        Decrement,
        Empty,
        Max
    }

    public enum FrameCountType
    {
        Update,
        FixedUpdate,
        EndOfFrame
    }

    public interface ICancelable : IDisposable
    {
        bool IsDisposed { get; }
    }

    public interface IEventPattern<TSender, TEventArgs>
    {
        TSender Sender { get; }
        TEventArgs EventArgs { get; }
    }

    public interface IObservable<T>
    {
        IDisposable Subscribe(IObserver<T> observer);
    }

    public interface IObserver<T>
    {
        void OnCompleted();
        void OnError(Exception error);
        void OnNext(T value);
    }

    public interface IProgress<T>
    {
        void Report(T value);
    }

    public interface IConnectableObservable<T> : IObservable<T>
    {
        IDisposable Connect();
    }

    public interface IScheduler
    {
        DateTimeOffset Now { get; }
        IDisposable Schedule(Action action);
        IDisposable Schedule(TimeSpan dueTime, Action action);
    }

#if !NETFX_CORE
    public interface IStructuralComparable
    {
        int CompareTo(object other, IComparer comparer);
    }
#endif
    internal interface ITuple
    {
        string ToString();
    }
}
