/*
 * Event argument types that carry a profile ID and, for state commands, also the requested
 * ProfileState. Both values are fixed at construction and read-only afterwards.
 */
using System;

namespace PelsaTor.Business.Controllers
{
    #region ProfileActionEventArgs

    public class ProfileActionEventArgs : EventArgs
    {
        #region fields

        private readonly string _profileId;

        #endregion

        public string ProfileId
        {
            get { return _profileId; }
        }

        public ProfileActionEventArgs(string profileId)
        {
            _profileId = profileId;
        }
    }

    /// <summary>
    /// Passes the profile ID to the base class, so handlers that take ProfileActionEventArgs also
    /// accept this type.
    /// </summary>
    public class ProfileStateCommandEventArgs : ProfileActionEventArgs
    {
        #region fields

        private readonly ProfileState _profileStateCommand;

        #endregion

        public ProfileState ProfileStateCommand
        {
            get { return _profileStateCommand; }
        }

        public ProfileStateCommandEventArgs(string profileId, ProfileState profileStateCommand)
            : base(profileId)
        {
            _profileStateCommand = profileStateCommand;
        }
    }

    #endregion
}
