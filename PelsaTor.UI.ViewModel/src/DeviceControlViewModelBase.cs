/*
 * Abstract base for device-tab view models, requiring each to report its technology type and a
 * short display name.
 */
using PelsaTor.Common;
using System.Runtime.CompilerServices;


namespace PelsaTor.UI.ViewModel
{
    public abstract class DeviceControlViewModelBase : ViewModelBase
    {
        public abstract TechnologyType TechnologyType { get; }
        public abstract string ShortName { get; }
    }
}
