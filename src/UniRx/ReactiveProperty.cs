/*
 * Splits reactive values into a read-only observable interface and a writable one. The writable
 * interface redeclares Value with new so that it can add a setter.
 */
using System;
using UnityEngine;

namespace UniRx
{
    public interface IReactiveProperty<T> : IReadOnlyReactiveProperty<T>, IObservable<T>
    {
        new T Value { get; set; }
    }
    
    public interface IReadOnlyReactiveProperty<T> : IObservable<T> 
    {
        T Value { get; }
    }
}
