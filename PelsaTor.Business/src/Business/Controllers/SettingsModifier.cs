/*
 * Identifies a settings modification source; None is the zero default.
 */
namespace PelsaTor.Business.Controllers
{
    public enum SettingsModifier
    {
        None = 0,
        SwitchRadio,
        ObranoConsole
    }
}
