/*
 * Provides a shared no-op disposable and a factory that turns an action into a disposable. The
 * action runs on the first Dispose call only.
 */
using System;

namespace UniRx
{
    public static class Disposable
    {
        /// <summary>
        /// A single shared instance. Disposing it does nothing, so it can be handed out any number
        /// of times.
        /// </summary>
        public static readonly IDisposable Empty = EmptyDisposable.Singleton;

        public static IDisposable Create(Action disposeAction)
        {
            return new AnonymousDisposable(disposeAction);
        }

        private class EmptyDisposable : IDisposable
        {
            EmptyDisposable()
            {
            }

            public static EmptyDisposable Singleton = new EmptyDisposable();

            public void Dispose()
            {
                // empty
            }
        }

        private class AnonymousDisposable : IDisposable
        {
            private bool isDisposed = false;
            private readonly Action dispose;

            public AnonymousDisposable(Action dispose)
            {
                this.dispose = dispose;
            }

            public void Dispose()
            {
                // The flag is set before the action runs, so a Dispose call made from inside the
                // action does not run it again.
                if (!this.isDisposed)
                {
                    this.isDisposed = true;
                    this.dispose();
                }
            }
        }
    }
}
