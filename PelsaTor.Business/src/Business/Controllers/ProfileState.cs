using PelsaTor.Presentation;

namespace PelsaTor.Business.Controllers
{
    /// <summary>
    /// Values are explicit and not in order: Deactivated is 10 while Deleted is 9, so rely on the
    /// names and never on the ordering.
    /// </summary>
    public enum ProfileState
    {
        /// <summary>
        /// Operation not applicable
        /// </summary>
        None = 0,
        /// <summary>
        /// Profile is active
        /// </summary>
        Active = 1,
        Activating = 2,
        Deactivating = 3,
        Deactivated = 10,
        Connected = 4,
        Connecting = 5,
        Disconnecting = 6,
        Disconnected = 7,
        Created = 8,
        /// <summary>
        /// Deleted 
        /// </summary>
        Deleted = 9,     
        /// <summary>
        /// Bounds that ProfileItem checks: location states end at Error, technology states start at Query.
        /// </summary>
        Error = Deactivating,
        Query = Connected,
    }
}
