/*
 * Handler given a WANConnectPrompt payload that returns a boolean decision.
 */
using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.Business.Controllers
{
    public delegate bool ProfileManagerWANConnectPromptEventHandler(object sender, GenericEventArgs<WANConnectPrompt> e);
}
