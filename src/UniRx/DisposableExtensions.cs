/*
 * Adds AddTo helpers that tie a subscription's lifetime to a collection, to a GameObject's
 * destruction, or to both. The GameObject overloads dispose when an ObservableDestroyTrigger
 * fires. Each overload returns the same disposable, so calls can be chained.
 */
using UnityEngine;
using UniRx.Triggers;
using System;
using System.Collections.Generic;

namespace UniRx
{
    
    public static class DisposableExtensions
    {
        /// <summary>
        /// Only adds to the container, which then holds the disposable for later disposal. A null
        /// argument throws ArgumentNullException.
        /// </summary>
        public static IDisposable AddTo(this IDisposable disposable, ICollection<IDisposable> container)
        {
            if (disposable == null) throw new ArgumentNullException("disposable");
            if (container == null) throw new ArgumentNullException("container");

            container.Add(disposable);

            return disposable;
        }

        // add to gameObject.Destroy()
        public static IDisposable AddTo(this IDisposable disposable, GameObject gameObject)
        {
            // Unity's overloaded equality also treats a destroyed GameObject as null. In that case
            // the disposable is disposed at once, because no destroy event will come.
            if (gameObject == null)
            {
                // when gameObject is null, Dispose immediately
                disposable.Dispose();
                return disposable;
            }

            // Reuses an existing trigger, so several AddTo calls on one GameObject share a single
            // component. Each call adds its own subscription.
            var firer = gameObject.GetComponent<ObservableDestroyTrigger>();
            if (firer == null)
            {
                firer = gameObject.AddComponent<ObservableDestroyTrigger>();
            }

            firer.OnDestroyAsObservable().Subscribe(_ =>
            {
                disposable.Dispose();
            });

            return disposable;
        }

        public static IDisposable AddTo(this IDisposable disposable, Component gameObjectComponent)
        {
            if (gameObjectComponent == null)
            {
                // when target is null, Dispose immediately
                disposable.Dispose();
                return disposable;
            }
            return disposable.AddTo(gameObjectComponent.gameObject);
        }

        /// <summary>
        /// Adds to the container first and then binds to the GameObject. If the GameObject is null,
        /// the disposable is still added but already disposed.
        /// </summary>
        public static IDisposable AddTo(this IDisposable disposable, ICollection<IDisposable> container, GameObject gameObject)
        {
            return disposable.AddTo(container).AddTo(gameObject);
        }

        public static IDisposable AddTo(this IDisposable disposable, ICollection<IDisposable> container, Component gameObjectComponent)
        {
            return disposable.AddTo(container).AddTo(gameObjectComponent);
        }
    }
}
