/*
 * Delegate that returns bool for a WAN connect prompt carried in GenericEventArgs.
 */
namespace PelsaTor.Presentation.ProfileManagement
{
    public delegate bool ProfileManagerWANConnectPromptEventHandler(object sender, GenericEventArgs<WANConnectPrompt> e);
}
