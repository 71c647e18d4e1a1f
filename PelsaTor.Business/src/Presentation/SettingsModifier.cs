/*
 * Settings modifiers: None is 0 and SwitchRadio is 1.
 */
namespace PelsaTor.Presentation
{
    public enum SettingsModifier
    {
        None = 0,
        SwitchRadio = 1
    }
}
