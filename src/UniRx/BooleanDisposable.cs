/*
 * Implements a disposable that only records whether it has been disposed. Once IsDisposed becomes
 * true it never returns to false.
 */
using System;

namespace UniRx
{
    public class BooleanDisposable : IDisposable, ICancelable
    {
        public BooleanDisposable()
        {
        }

        /// <summary>
        /// Lets library code create an instance that is already disposed.
        /// MultipleAssignmentDisposable uses one as a marker for its disposed state.
        /// </summary>
        internal BooleanDisposable(bool isDisposed)
        {
            this.IsDisposed = isDisposed;
        }

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            // don't needs lock for single boolean.
            if (!this.IsDisposed)
            {
                this.IsDisposed = true;
            }
        }
    }
}
