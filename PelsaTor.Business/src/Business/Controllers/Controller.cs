/*
 * Base for controllers that talk to a service through a Communicator, cache the parameter objects
 * they read or write, and receive service notifications as an ISubscriber. Reads go through
 * ExecuteRead, which answers from the hash-keyed cache when every requested key is present and
 * otherwise asks the service and stores the reply; ExecuteWrite stores what was written once the
 * service reports success. Notify drops a cache entry on a "DiscardCache" event before passing
 * every message to the subclass. Start and Stop drive the lifecycle: Start subscribes to events,
 * runs Initialize when needed and raises Initialized, and Stop undoes this and clears the
 * initialized flag.
 */
using System;
using System.Collections.Generic;

using PelsaTor.Business.Communication;
using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.Business.Controllers
{
    /// <summary>
    /// Base class for all controllers
    /// </summary>
    public abstract class Controller:ISubscriber
    {
        #region Fields (3)
        private readonly Communicator _communicator;

        /// <summary>
        /// Filled by InitNotifications and exposed to the communicator through
        /// ISubscriber.NotifyList.
        /// </summary>
        private readonly List<MessageType> _notificationList;

        /// <summary>
        /// EventHandler when Controller is initialized
        /// </summary>
        protected EventHandler _initialized;
        #endregion Fields
        #region Constructors (1)

        internal Controller(Communicator communicator)
        {
            _notificationList = new List<MessageType>();
            _communicator = communicator;
            // A new controller counts as stopped, so the first Start call is not skipped.
            IsStoped = true;
        }

        #endregion Constructors
        #region Properties (3)
        /// <summary>
        /// Events
        /// </summary>
        public event EventHandler Initialized
        {
            add { _initialized += value; }
            remove { _initialized -= value; }
        }
        private bool _isStoped;
        public bool IsStoped
        {
            get { return this._isStoped; }
            private set { this._isStoped = value; }
        }
        private bool _isInitialized;
        public bool IsInitialized
        {
            get { return this._isInitialized; }
            protected set { this._isInitialized = value; }
        }
        #endregion Properties
        #region Methods (12)

        /// <summary>
        /// Init List of Notifications subscibed for
        /// </summary>
        private void InitNotifications()
        {
            // WiMAXStateNotificationType is added to every controller before the subclass's own
            // types; a null list from the subclass adds nothing more.
            _notificationList.Add(MessageType.WiMAXStateNotificationType);
            var list = GetSupportedNotifications();
            if (list != null)
                _notificationList.AddRange(list);
        }

        /// <summary>
        /// To be overriden in case of supporting custom notifications other than WiMAXState
        /// </summary>
        /// <returns>Supported notifications</returns>
        protected abstract List<MessageType> GetSupportedNotifications();

        /// <summary>
        /// Chaches connection profiles and data usage by data key
        /// </summary>
        private readonly Dictionary<int, ParamClass> _cache = new Dictionary<int, ParamClass>();
        protected Dictionary<int, ParamClass> Cache
        {
            get { return _cache; }
        }

        /// <summary>
        /// All-or-nothing lookup: it stops at the first key not in the cache, and a key that maps
        /// to null adds nothing, so the count check fails. For example, keys {5, 7} with only 5
        /// cached break after one hit, 1 != 2, and null is returned. An empty key array returns an
        /// empty array.
        /// </summary>
        protected virtual ParamClass[] GetCachedData(params int[] hashCode)
        {
            List<ParamClass> result = new List<ParamClass>();
            foreach (int i in hashCode)
            {
                if (Cache.ContainsKey(i))
                {
                    ParamClass pc = Cache[i];
                    if (null != pc)
                        result.Add(pc);
                }
                else
                    break;
            }

            if (hashCode.Length == result.Count)
                return result.ToArray();
            else
                return null;
        }

        /// <summary>
        /// Entries are keyed by each object's own GetHashCode, not by the hashCode arguments. Only
        /// types that carry CachableAttribute directly (inherited attributes are not looked up) are
        /// stored, and an existing entry is overwritten.
        /// </summary>
        protected virtual void SetCachedData(ParamClass[] data, params int[] hashCode)
        {
            foreach (ParamClass data1 in data)
            {
                Type type = data1.GetType();
                int hash = data1.GetHashCode();
                object[] attributes = type.GetCustomAttributes(typeof(CachableAttribute), false);
                try
                {
                    if (attributes.Length > 0)
                    {
                        if (Cache.ContainsKey(hash))
                            Cache[hash] = data1;
                        else
                            Cache.Add(hash, data1);
                    }
                }
                catch (Exception exc)
                {
                    // A failure on one object is traced and the loop moves on to the rest.
                    SMTraceUtility.Info(SMTraceLevel.Major, string.Format("{0}Exception: {1}{0} hash = {2}{0} param = {3}{0}",
                        Environment.NewLine, exc.Message, hash, data1));
                    SMTraceUtility.Trace(SMTraceLevel.Error, exc);
                }
            }
        }

        /// <summary>
        /// Always goes to the service and never reads or fills the cache.
        /// </summary>
        protected ParamClass[] ExecuteReadFromService(SMApplicationMessage inMessage)
        {
            SMApplicationMessage outMessage = _communicator.Execute(inMessage);
            if (null != outMessage && null != outMessage.Params)
            {
                // The type of the first element decides the case: when it is a TechnologyProfile,
                // every element gets its list position as OrderNo, so the third profile gets 2.
                if ((outMessage.Params.Count > 0) && (outMessage.Params[0] is TechnologyProfile))
                {
                    for (int i = 0; i < outMessage.Params.Count; i++)
                    {
                        (outMessage.Params[i] as TechnologyProfile).OrderNo = i;
                    }
                }
                return outMessage.Params.ToArray();
            }
            return null;
        }

        protected ParamClass[] ExecuteRead(SMApplicationMessage inMessage, params int[] hashCode)
        {
            // The cache is checked only when keys are given; with no keys the service is always
            // asked.
            if (hashCode != null && hashCode.Length > 0)
            {
                ParamClass[] cachedData = GetCachedData(hashCode);
                if (null != cachedData)
                    return cachedData;
            }

            SMApplicationMessage outMessage = _communicator.Execute(inMessage);
            if (null != outMessage && null != outMessage.Params)
            {
                // The subclass hook runs before caching and before the array is built, so both see
                // the order it sets.
                SetTechnologyProfileOrder(outMessage);
                SetCachedData(outMessage.Params.ToArray(), hashCode);

                return outMessage.Params.ToArray();
            }
            return null;
        }

        protected virtual void SetTechnologyProfileOrder(SMApplicationMessage message)
        {
        }

        protected SMApplicationMessage ExecuteWrite(SMApplicationMessage inMessage)
        {
            SMApplicationMessage outMessage = _communicator.Execute(inMessage);
            // Caching happens only on a response whose result code is SoapResult.Success and only
            // when the request carried parameters. The written input objects are cached, so a
            // later read can be answered without a round trip.
            if (null != outMessage && null != outMessage.Result && (int)SoapResult.Success == outMessage.Result.code
                && inMessage.Params.Count > 0)
                SetCachedData(inMessage.Params.ToArray());

            return outMessage;
        }

        /// <summary>
        /// Handler for messages from service
        /// </summary>
        /// <param name="notificationMessage">message</param>
        public void Notify(SMApplicationMessage notificationMessage)
        {
            // Cache eviction comes first, so the subclass handler already sees the entry gone.
            if (notificationMessage.Notification != null &&
                notificationMessage.Notification is ServerEvent)
            {
                ServerEvent ev = notificationMessage.Notification as ServerEvent;
                if (ev.TypeId == "DiscardCache")
                {
                    // Removes the entry whose key equals the hash of the event's Key string; a key
                    // that is not cached is ignored.
                    int hash = ev.Key.GetHashCode();
                    if (Cache.ContainsKey(hash))
                        Cache.Remove(hash);
                }
            }
            // Every notification reaches the subclass, "DiscardCache" events included.
            ProcessServiceNotification(notificationMessage);
        }

        List<MessageType> ISubscriber.NotifyList
        {
            get { return _notificationList; }
        }
        /// <summary>
        /// To be overriden in case of supporting notifications other than WiMAXState
        /// </summary>
        /// <param name="notificationMessage">notification message from service</param>
        protected abstract void ProcessServiceNotification(SMApplicationMessage notificationMessage);

        /// <summary>
        /// Sets specific object to service and returns status of operation of this operation
        /// </summary>
        /// <param name="Action">specific action</param>
        /// <param name="Param">object</param>
        /// <returns>status of operation</returns>
        protected CommandStatus SetParam(ProfileAction Action, ParamClass Param)
        {
            // Builds a plain message with one parameter and uses the action's enum name as the
            // message type.
            SMApplicationMessage message = new SMApplicationMessage();
            message.Param = Param;
            message.TypeId = Action.ToString();
            return SubmitCommand(ref message);
        }

        protected List<T> GetParams<T>(string Key, ProfileAction Action) where T : ParamClass
        {
            // A null Key is sent as an empty string. The result is null when the command fails,
            // when the reply has no parameters, or when the first parameter is not a T; otherwise
            // every parameter is converted with SMApplicationMessage.Converter<T>.
            SMApplicationMessage message = new SMApplicationRequest();
            message.TypeId = Action.ToString();
            ((SMApplicationRequest)message).Key = Key ?? "";
            if (SubmitCommand(ref message) == CommandStatus.Success)
            {
                if (message.Params != null && message.Params.Count > 0 && message.Params[0] is T)
                    return message.Params.ConvertAll<T>(SMApplicationMessage.Converter<T>);
                else
                    return null;
            }
            return null;
        }

        protected List<T> GetParams<T>(string Key, ProfileAction Action,int timeOut) where T : ParamClass
        {
            SMApplicationMessage message = new SMApplicationRequest();
            message.TypeId = Action.ToString();
            ((SMApplicationRequest)message).Key = Key ?? "";
            // Same as the overload above, except that the timeout goes to SubmitCommand.
            if (SubmitCommand(ref message,timeOut) == CommandStatus.Success)
            {
                if (message.Params != null && message.Params.Count > 0 && message.Params[0] is T)
                    return message.Params.ConvertAll<T>(SMApplicationMessage.Converter<T>);
                else
                    return null;
            }
            return null;
        }

        protected T GetParam<T>(string Key, ProfileAction Action) where T : ParamClass
        {
            List<T> list = GetParams<T>(Key, Action);
            // Only the first element of the converted list is returned.
            return list == null ? null : list[0];
        }

        protected T GetParam<T>(string Key, ProfileAction Action, int timeOut) where T : ParamClass
        {
            List<T> list = GetParams<T>(Key, Action, timeOut);
            return list == null ? null : list[0];
        }

        public CommandStatus SendRequest(string Key, ProfileAction action)
        {
            SMApplicationMessage message;
            return SendRequest(Key, action, out message);
        }

        public CommandStatus SendRequest(string Key, ProfileAction action, out SMApplicationMessage message)
        {
            // Passes -1 as the timeout to the internal overload.
            return SendRequest(Key, action, out message, -1);
        }

        internal CommandStatus SendRequest(string Key, ProfileAction action, out SMApplicationMessage message,int timeout)
        {
            // After this call the out parameter holds the service's reply, which is null when the
            // command failed.
            message = SMApplicationMessage.GenerateApplicationRequest(Key, action);
            return SubmitCommand(ref message, timeout);
        }

        internal CommandStatus SendRequest(SMApplicationRequest request)
        {
            SMApplicationMessage message = request;
            return SubmitCommand(ref message);
        }

        /// <summary>
        /// Uses the communicator from CommunicationManager, not the one given to the constructor.
        /// The caller's message is replaced by the reply, and Success only means a non-null reply;
        /// the reply's result code is not checked.
        /// </summary>
        public CommandStatus SubmitCommand(ref SMApplicationMessage message)
        {
            CommandStatus result = CommandStatus.Failed;
            message = CommunicationManager.GetCommunicator().Execute(message);
            if (message != null)
                result = CommandStatus.Success;
            return result;
        }

        public CommandStatus SubmitCommand(ref SMApplicationMessage message, int timeoutInterval)
        {
            CommandStatus result = CommandStatus.Failed;
            message = CommunicationManager.GetCommunicator().Execute(message, timeoutInterval);
            if (message != null)
                result = CommandStatus.Success;
            return result;
        }

        /// <summary>
        /// Initializes controller
        /// </summary>
        public void Initialize()
        {
            SMTraceUtility.Info(SMTraceLevel.Informative, string.Format("[{0}] : Start Initialization.",
                GetType().Name));
            // The notification list is filled before the controller is handed to the communicator
            // with Accept.
            InitNotifications();
            _communicator.Accept(this);
            SMTraceUtility.Info(SMTraceLevel.Informative, string.Format("[{0}] : Subscribed for notifications.",
                GetType().Name));
            // The subclass hook runs last, after subscription.
            OnInitialize();
        }

        /// <summary>
        /// Subscribes to events
        /// </summary>
        protected abstract void SubscribeForEvents();

        protected abstract void OnInitialize();

        /// <summary>
        /// Unsubscribes from events
        /// </summary>
        protected abstract void UnscribeFromEvents();

        /// <summary>
        /// Starts controller
        /// </summary>
        public void Start()
        {
            SMTraceUtility.Info(SMTraceLevel.Informative,
                                string.Format("[{0}, {1}] Starting.", GetType().Name, GetHashCode()));
            // Does nothing while already running. Event subscription comes before initialization,
            // and Initialize runs only when IsInitialized is false, that is, on the first start
            // and after each Stop.
            if (IsStoped)
            {
                SubscribeForEvents();
                if (!IsInitialized)
                {
                    Initialize();
                    IsInitialized = true;
                }
                IsStoped = false;
                // Raised on every start from the stopped state, not only the first.
                if (_initialized != null)
                    _initialized(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Stops controller
        /// </summary>
        public void Stop()
        {
            // Does nothing when already stopped. Clearing IsInitialized makes the next Start run
            // Initialize again.
            if (!IsStoped)
            {
                UnscribeFromEvents();
                Close();
                IsStoped = true;
                IsInitialized = false;
            }
        }

        protected abstract void Close();

        #endregion Methods

    }
}
