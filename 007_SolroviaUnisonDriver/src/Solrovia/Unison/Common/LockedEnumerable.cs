/*
 * Wraps a sequence so each enumeration holds a read lock on the shared ReaderWriterLockSlim from
 * when its enumerator is created until that enumerator is disposed. foreach releases it
 * automatically, but an enumerator that is never disposed keeps the lock held and blocks writers.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace Solrovia.Unison.Common
{
    internal class LockedEnumerable<T> : IEnumerable<T>
    {
        private readonly IEnumerable<T> _source;
        private readonly ReaderWriterLockSlim _readLock;

        public LockedEnumerable(IEnumerable<T> source, ReaderWriterLockSlim readLock)
        {
            _source = source;
            _readLock = readLock;
        }
        public IEnumerator<T> GetEnumerator()
        {
            return new LockedEnumerator(_source.GetEnumerator(), _readLock);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new LockedEnumerator(_source.GetEnumerator(), _readLock);
        }

        private class LockedEnumerator : IEnumerator<T>
        {
            private readonly IEnumerator<T> _inner;
            private readonly ReaderWriterLockSlim _readLock;

            public LockedEnumerator(IEnumerator<T> inner, ReaderWriterLockSlim readLock)
            {
                _inner = inner;
                _readLock = readLock;
                // The lock is taken at creation, not on the first MoveNext, and the lock is tied
                // to this thread, so Dispose must run on the same thread.
                _readLock.EnterReadLock();
            }

            public void Dispose()
            {
                _inner.Dispose();
                _readLock.ExitReadLock();
            }
            public T Current => _inner.Current;

            object IEnumerator.Current => ((IEnumerator)_inner).Current;

            public bool MoveNext() => _inner.MoveNext();

            public void Reset() => _inner.Reset();
        }
    }
}
