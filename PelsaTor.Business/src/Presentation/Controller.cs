/*
 * Base class for scenario controllers: it sends request messages through a Communicator and keeps
 * a per-instance cache of returned ParamClass objects keyed by hash code. The constructor
 * registers the controller with its communicator through Accept. Notify drops a cache entry when a
 * DiscardCache server event names its key. ExecuteRead answers from the cache when every requested
 * key is present; otherwise it executes the message and caches the reply. ExecuteWrite caches the
 * parameters it sent once the reply reports code 0.
 */
using System;
using System.Collections.Generic;
using PelsaTor.Common;

namespace PelsaTor.Presentation
{
	/// <summary>
	/// Represents a controller for a scenarion
	/// </summary>
	public abstract class Controller : ISubscriber
    {
		readonly Communicator _communicator;

        /// <summary>
        /// Cache of server-returned parameter objects, keyed by each object's GetHashCode; filled
        /// by SetCachedData and pruned by Notify.
        /// </summary>
        protected Dictionary<int, ParamClass> Cache { get { return _cache; } }

        Dictionary<int, ParamClass> _cache = new Dictionary<int, ParamClass>();

        internal Controller(Communicator communicator)
        {
            
			_communicator = communicator;

			// Registration happens last, after the communicator field is set, so the communicator
			// already sees a fully assigned instance.
			_communicator.Accept(this);
        }


        /// <summary>
        /// Returns the cached objects in key order, or null once any key is missing. A key mapped
        /// to null adds nothing, so the count check then fails and also yields null. For keys {5,
        /// 9} with only 5 cached, the loop breaks at 9 and the 1 != 2 comparison returns null.
        /// </summary>
        protected virtual ParamClass[] GetCachedData(params int[] hashCode)
        {
            List<ParamClass> lst = new List<ParamClass>();
            foreach (int i in hashCode)
            {
                if (!Cache.ContainsKey(i))
                    break;

                ParamClass p = Cache[i];

                if (p != null)
                    lst.Add(p);
            }

            if (hashCode.Length == lst.Count)
                return lst.ToArray();
            return null;
        }

        /// <summary>
        /// Only objects whose own type carries CachableAttribute are stored; the false argument
        /// ignores the attribute on base types. Entries are keyed by each object's GetHashCode, not
        /// by the hashCode arguments. A later read therefore hits only when the caller's key equals
        /// that hash. A repeated hash replaces the earlier entry.
        /// </summary>
        protected virtual void SetCachedData(ParamClass[] data, params int[] hashCode)
        {
            foreach (ParamClass p in data)
            {
                Type t = p.GetType();
                int code = p.GetHashCode();

                object[] atr = t.GetCustomAttributes(typeof(CachableAttribute), false);
                if (atr.Length > 0)
                {
                    if (Cache.ContainsKey(code))
                        Cache[code] = p;
                    else
                        Cache.Add(code, p);
                }                
            }
        }

        protected ParamClass[] ExecuteRead(SMApplicationMessage inMessage, params int[] hashCode)
        {
            return ExecuteRead(inMessage, false, hashCode);
        }

        /// <summary>
        /// Passing refresh as true, or passing no keys, bypasses the cache and always queries the
        /// communicator.
        /// </summary>
        protected ParamClass[] ExecuteRead(SMApplicationMessage inMessage, bool refresh, params int[] hashCode)
        {
            ParamClass[] result;
            if (refresh == false && hashCode != null && hashCode.Length > 0)
            {
                result = GetCachedData(hashCode);
                if (result != null)
                    return result;
            }
            // A null reply, or one without Params, returns null and leaves the cache untouched.
            SMApplicationMessage outMessage = _communicator.Execute(inMessage, 60000);
            if (outMessage != null && outMessage.Params != null)
            {
                SetCachedData(outMessage.Params.ToArray(), hashCode);
                return outMessage.Params.ToArray();
            }
            return null;
        }

        protected SMApplicationMessage ExecuteWrite(SMApplicationMessage inMessage)
        {
            SMApplicationMessage outMessage = _communicator.Execute(inMessage);
            // The cache is updated with the values that were written, and only when the reply
            // reports code 0 and the request carried parameters; other replies are returned
            // unchanged.
            if (outMessage != null && outMessage.Result != null && outMessage.Result.code == 0 && inMessage.Params.Count > 0)
                SetCachedData(inMessage.Params.ToArray(), new int[] { });
            return outMessage;
        }

        public CommandStatus SendRequest(string Key, ProfileAction action)
        {
            SMApplicationMessage message;
            return SendRequest(Key, action, out message);
        }

        /// <summary>
        /// Builds a request from the key and action; the reply replaces message, so the caller
        /// receives the server's answer through the out parameter.
        /// </summary>
        public CommandStatus SendRequest(string Key, ProfileAction action, out SMApplicationMessage message)
        {
            message = SMApplicationMessage.GenerateApplicationRequest(Key, action);
            CommandStatus result = SubmitCommand(ref message);
            return result;
        }

        public CommandStatus SubmitCommand(ref SMApplicationMessage message)
        {
            // A timeout of -1 is handed on unchanged to Execute.
            return SubmitCommand(ref message, -1);
        }

        /// <summary>
        /// Sends a (command and) message to the Service Agent.
        /// </summary>
        /// <param name="message">Message to be sent.</param>
        /// <returns>CommandStatus</returns>
        public CommandStatus SubmitCommand(ref SMApplicationMessage message, int timeoutInterval)
        {
            CommandStatus result = CommandStatus.None;

            // This goes to the communicator returned by CommunicationManager.GetCommunicator, not
            // the one stored at construction. Success only means a reply arrived, not that the
            // server accepted the command; a null reply gives CommandStatus.None.
            message = CommunicationManager.GetCommunicator().Execute(message, timeoutInterval);

            if (message != null)
            {
                result = CommandStatus.Success;
            }

            return result;
        }

        public void Notify(SMApplicationMessage notificationMessage)
        {
            if (notificationMessage.Notification != null && notificationMessage.Notification is ServerEvent)
            {
                ServerEvent SE = (notificationMessage.Notification as ServerEvent);
                if (SE.TypeId == "DiscardCache")
                {
                    // The entry is found by hashing the event key, so it matches only when the
                    // cached object's GetHashCode equals that string hash.
                    int hash = SE.Key.GetHashCode();
                    if (Cache.ContainsKey(hash))
                        Cache.Remove(hash);
                }
            }
        }


    }
}
