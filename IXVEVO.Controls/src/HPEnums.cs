/*
 * Enums for navigation button state and type, and for right-angle rotation steps.
 */
namespace IXVEVO.Controls
{
  public enum NavigationButtonState { None, Active, Passive }

  public enum RightAngleRotation { D90, D180, D270 }

  public enum NavigationButtonType { LauncherButton, PillarButton }

}
