/*
 * Callback that is handed the DeviceController concerned.
 */
namespace PelsaTor.Business.Controllers
{
    public delegate void DeviceStateChangedEventHandler(DeviceController deviceController);
}
