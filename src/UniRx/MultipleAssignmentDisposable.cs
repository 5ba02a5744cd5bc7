/*
 * Holds a replaceable inner disposable, guarded by a lock. Assigning a new value does not dispose
 * the old one. Dispose disposes the current value once and then swaps in a pre-disposed
 * BooleanDisposable as a marker. After that, any value assigned is disposed at once.
 */
using System;

namespace UniRx
{
    public class MultipleAssignmentDisposable : IDisposable, ICancelable
    {
        /// <summary>
        /// Shared marker meaning "disposed". It is compared by reference and is never a real user
        /// value.
        /// </summary>
        private static readonly BooleanDisposable True = new BooleanDisposable(true);
        private IDisposable current;
        private object gate = new object();

        public MultipleAssignmentDisposable()
        {
        }

        public bool IsDisposed { get { lock (gate) return current == True; } }

        public IDisposable Disposable
        {
            get
            {
                lock (gate)
                {
                    // After disposal the getter returns Disposable.Empty instead of the internal
                    // marker.
                    return current == True ? UniRx.Disposable.Empty : current;
                }
            }
            set
            {
                var shouldDispose = false;
                lock (gate)
                {
                    shouldDispose = current == True;
                    if (!shouldDispose)
                    {
                        this.current = value;
                    }
                }
                // The late value is disposed outside the lock, so its Dispose code never runs
                // while the gate is held. Assigning null after disposal does nothing.
                if (shouldDispose && value != null)
                {
                    value.Dispose();
                }
            }
        }

        public void Dispose()
        {
            IDisposable old = null;

            lock (gate)
            {
                // Only the first call swaps in the marker and gets the old value, so the inner
                // disposable is disposed at most once.
                if (current != True)
                {
                    old = current;
                    current = True;
                }
            }

            if (old != null)
            {
                old.Dispose();
            }
        }
    }
}
