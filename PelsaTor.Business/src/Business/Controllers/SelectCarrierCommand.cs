/*
 * Holds two lazily created singleton commands, one for selecting a carrier and one for cancelling
 * a connection. Each adds only its localized text and its command type to DelegateMethodCommand.
 */
namespace PelsaTor.Business.Controllers
{
    public class SelectCarrierCommand:DelegateMethodCommand
    {
        #region ctor

        /// <summary>
        /// Lock object used only while the first instance is created.
        /// </summary>
        private static readonly object _locker = new object();

        /// <summary>
        /// The constructor is private, so the Command property is the only way to get an instance.
        /// </summary>
        private SelectCarrierCommand()
        {            
        }

        // Singleton
        private static SelectCarrierCommand _instance=null;
        public static SelectCarrierCommand Command
        {
            get
            {
                // The outer check skips the lock once the instance exists. The inner check under
                // the lock stops two threads that both saw null from each creating an instance.
                if (_instance == null)
                {
                    lock (_locker)
                    {
                        // Singleton
                        if (_instance == null)
                            _instance = new SelectCarrierCommand();
                    }
                }
                return _instance;
            }
        }
        #endregion

     
        public override string CommandText
        {
            get { return SR_AppController.GetString("StateCommand_SelectCarrier_Text"); }
        }

        public override StateCommandType CommandType
        {
            get { return StateCommandType.SelectCarrier; }
        }


    }

     /// <summary>
     /// Follows the same singleton pattern as SelectCarrierCommand, with its own lock object and
     /// instance field.
     /// </summary>
     public class CancelConnectCommand : DelegateMethodCommand
    {
        #region ctor

        private static readonly object _locker = new object();

        private CancelConnectCommand()
        {
        }

        // Singleton
        private static CancelConnectCommand _instance = null;
        public static CancelConnectCommand Command
        {
            get
            {
                // The double null check works as in SelectCarrierCommand.Command: the lock is
                // taken only while no instance exists yet.
                if (_instance == null)
                {
                    lock (_locker)
                    {
                        // Singleton
                        if (_instance == null)
                            _instance = new CancelConnectCommand();
                    }
                }
                return _instance;
            }
        }
        #endregion

        public override string CommandText
        {
            get { return SR_AppController.GetString("StateCommand_CancelConnect_Text"); }
        }

        public override StateCommandType CommandType
        {
            get { return StateCommandType.CancelConnect; }
        }
    }
}
