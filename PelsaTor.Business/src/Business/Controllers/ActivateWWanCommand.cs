/*
 * Supplies one shared command object for activating the WWAN device. Its display text comes from
 * the localized resource key and its command type marks it as the ActivateWwan state command.
 * Everything else is inherited from DelegateMethodCommand.
 */
namespace PelsaTor.Business.Controllers
{
    /// <summary>
    /// Defines ActivateWwan command.
    /// </summary>
    public class ActivateWwanCommand : DelegateMethodCommand
    {
        #region Singleton

        private static ActivateWwanCommand _instance;
        private static readonly object _locker = new object();

        /// <summary>
        /// The constructor is private, so the Command property is the only way to obtain an
        /// instance.
        /// </summary>
        private ActivateWwanCommand() { }

        public static ActivateWwanCommand Command
        {
            get
            {
                // The outer check skips the lock once the instance exists. The inner check stops
                // two threads that both saw null from each creating an instance.
                if (_instance == null)
                {
                    lock (_locker)
                    {
                        if (_instance == null)
                            _instance = new ActivateWwanCommand();
                    }
                }

                return _instance;
            }
        }

        #endregion

        public override string CommandText
        {
            get { return SR_AppController.GetString("StateCommand_ActivateWwan_Text"); }
        }

        public override StateCommandType CommandType
        {
            get { return StateCommandType.ActivateWwan; }
        }
    }
}
