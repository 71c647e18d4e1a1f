/*
 * Keeps an ObservableCollection<T> for derived list managers and guards adds, removes and indexed
 * reads with _listAccessLocker. Count, All() and enumeration read the list without the lock, and
 * All() hands out the live collection itself. Dispose and the finalizer both call the Disposing
 * hook, and the _isDisposed flag stops a second call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections;

namespace PelsaTor.Business
{
    public abstract class BaseListManager<T> : IEnumerable, IDisposable
    {
        #region Protected Fields

        /// <summary>
        /// Derived classes must take this same lock whenever they touch _list, as
        /// DeviceControllerListManager does.
        /// </summary>
        protected readonly object _listAccessLocker = new object();
        protected ObservableCollection<T> _list = null;

        #endregion

        #region Private Fields

        private bool _isDisposed = false;

        #endregion

        #region Constructor

        protected BaseListManager()
        {
            _list = new ObservableCollection<T>();
        }

        #endregion

        #region Destructor

        ~BaseListManager()
        {
            // Dispose suppresses finalization, so this runs only when Dispose was never called.
            Dispose();
        }

        #endregion

        #region Public Methods

        public void Dispose()
        {
            if (!_isDisposed)
            {
                Disposing();
            }
            // The flag is set after Disposing returns, so if Disposing throws, a later call runs
            // it again.
            _isDisposed = true;
            GC.SuppressFinalize(this);
        }

        public ObservableCollection<T> All()
        {
            return _list;
        }

        public int Count
        {
            get
            {
                return _list.Count;
            }
        }

        public virtual int Add(T listItem)
        {
            lock (_listAccessLocker)
            {
                _list.Add(listItem);
            }
            // Count is read after the lock is released, so another thread's change may already be
            // counted.
            return Count;
        }

        public void AddRange(List<T> list)
        {
            // Each item takes the lock separately, so other threads can interleave, and overrides
            // of Add run once per item.
            foreach (T item in list)
            {
                Add(item);
            }
        }

        public virtual int Remove(T listItem)
        {
            lock (_listAccessLocker)
            {
                // Removing an item that is not present leaves the list unchanged and still returns
                // the current count.
                _list.Remove(listItem);
            }
            return _list.Count;
        }

        public virtual int Remove(int itemIndex)
        {
            lock (_listAccessLocker)
            {
                // An index outside 0..Count-1 is ignored and the count is returned unchanged.
                if (itemIndex >= 0 && itemIndex < _list.Count)
                {
                    _list.RemoveAt(itemIndex);
                }
            }
            return _list.Count;
        }

        public IEnumerator GetEnumerator()
        {
            if (_list != null)
            {
                // The enumeration runs without the lock, so an add or remove on another thread
                // during the loop makes the enumerator throw.
                foreach (T item in _list)
                    yield return item;
            }
            yield break;
        }

        public T this[int index]
        {
            get
            {
                T res = default(T);
                // An out-of-range index returns default(T) instead of throwing. The check runs
                // under the lock, so a Remove on another thread cannot make it stale.
                lock (_listAccessLocker)
                {
                    if (_list != null && Count > index && index >= 0)
                    {
                        res = _list[index];
                    }
                }
                return res;
            }
        }

        #endregion


        #region Protected Methods

        /// <summary>
        /// Override this to release subclass resources. It is called at most once after a
        /// successful run.
        /// </summary>
        protected virtual void Disposing()
        {
        }

        #endregion
    }
}
