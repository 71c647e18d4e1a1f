namespace PelsaTor.Interop
{
    /// <summary>
    /// Declares no members, so instances hold no state and need no cleanup.
    /// </summary>
    public class ActivationManagerWrapper
    {
    }
}
