/*
 * Wraps an ObservableCollection in an abstract base that subclasses extend through the virtual
 * Add, Remove and Disposing hooks. Add, both Remove overloads and the indexer lock a shared object
 * around list access, while Count, All and enumeration read the collection without it. AddRange
 * sends each item through Add so overrides apply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PelsaTor.Common
{
    public abstract class BaseListManager<T> : IEnumerable, IDisposable
    {
        protected ObservableCollection<T> _list;
        private bool _isDisposed;
        /// <summary>
        /// Subclasses can lock this same object so their changes are serialized with the base
        /// class's.
        /// </summary>
        protected readonly object _listAccessLocker = new object();

        protected BaseListManager()
        {
            _list = new ObservableCollection<T>();
        }

        /// <summary>
        /// Runs Disposing only when Dispose was never called, because Dispose suppresses
        /// finalization.
        /// </summary>
        ~BaseListManager()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (!_isDisposed)
            {
                Disposing();
            }
            _isDisposed = true;
            GC.SuppressFinalize(this);
        }

        protected virtual void Disposing()
        {
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public virtual int Add(T listItem)
        {
            lock (_listAccessLocker)
            {
                _list.Add(listItem);
            }
            // Count is read after the lock is released, so another thread's change can show in the
            // result.
            return Count;
        }

        public void AddRange(List<T> list)
        {
            foreach (T listItem in list)
            {
                Add(listItem);
            }
        }

        public virtual int Remove(T listItem)
        {
            lock (_listAccessLocker)
            {
                _list.Remove(listItem);
            }
            return _list.Count;
        }

        public virtual int Remove(int itemIndex)
        {
            lock (_listAccessLocker)
            {
                // An out-of-range index is ignored; Remove(5) on three items leaves and returns
                // three.
                if (itemIndex >= 0 && itemIndex < _list.Count)
                {
                    _list.RemoveAt(itemIndex);
                }
            }

            return _list.Count;
        }

        public T this[int index]
        {
            get
            {
                // Out-of-range indexes return default(T) instead of throwing.
                T entry = default(T);
                if (_list != null)
                {
                    if (Count > index && index >= 0)
                    {
                        lock (_listAccessLocker)
                        {
                            entry = _list[index];
                        }
                    }
                }
                return entry;
            }
        }

        /// <summary>
        /// Returns the live collection itself, so callers can change it without the lock.
        /// </summary>
        public ObservableCollection<T> All()
        {
            return _list;
        }

        #region IEnumerable implementation

        public IEnumerator GetEnumerator()
        {
            if (_list != null)
            {
                foreach (T listItem in _list)
                {
                    yield return listItem;
                }
            }
        }

        #endregion
    }
}
