/*
 * Adds lookup by technology type and an internal Clear to the base list of device controllers.
 * Both hold the shared list lock.
 */
using PelsaTor.Common;

namespace PelsaTor.Business.Controllers
{
    public class DeviceControllerListManager<T> : BaseListManager<T> where T : DeviceController
    {
        #region Public Methods

        public T this[TechnologyType technologyType]
        {
            get
            {
                // This returns the first controller whose TechnologyType matches, or null when
                // none matches or the list is empty.
                T dc = null;
                if (_list != null)
                {
                    lock (_listAccessLocker)
                    {
                        foreach (T deviceController in _list)
                        {
                            if (deviceController.TechnologyType == technologyType)
                            {
                                dc = deviceController;
                                break;
                            }
                        }
                    }
                }
                return dc;
            }
        }

        #endregion

        #region Internal Methods

        internal void Clear()
        {
            lock (_listAccessLocker)
            {
                // Clear takes the lock so it cannot run during an Add, a Remove or an indexed
                // read.
                _list.Clear();
            }
        }

        #endregion
    }
}
