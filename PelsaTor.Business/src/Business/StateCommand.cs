/*
 * Base for commands that pair a display text and a command type with a delegate. Invoke raises
 * Invoking, traces the type and text, then calls CommandMethod with the given parameter. If
 * CommandMethod is null, it traces the device state description from the context and throws
 * ArgumentException, so that path needs a non-null context.
 */
using PelsaTor.Business.Controllers;
using PelsaTor.Common;

using System;

namespace PelsaTor.Business
{
    /// <summary>
    /// This class can be used to create a command that has a method which takes a parameter and may need a context
    /// </summary>
    public abstract class StateCommand
    {
        private readonly DeviceController _context;

        /// <summary>
        /// Protected, so derived commands can raise the event or inspect its subscribers directly.
        /// </summary>
        protected EventHandler _invoking;

        protected StateCommand(DeviceController context)
        {
            _context = context;
        }

        public abstract String CommandText { get; }
        public abstract StateCommandType CommandType { get; }
        protected abstract Controllers.Action CommandMethod { get; }
        protected DeviceController Context
        {
            get { return _context; }
        }

        public event EventHandler Invoking
        {
            add { _invoking += value; }
            remove { _invoking -= value; }
        }

        public void Invoke(object parameter)
        {
            if (CommandMethod != null)
            {
                // Handlers run synchronously on the caller's thread, before the method itself.
                if (_invoking != null)
                    _invoking(this, EventArgs.Empty);

                SMTraceUtility.Info(TraceLevel.TRACE_LOG_ACTIONS, " Command Type: " + CommandType);
                SMTraceUtility.Info(TraceLevel.TRACE_LOG_ACTIONS, " Command Text: " + CommandText);
                CommandMethod(parameter);
            }
            else
            {
                SMTraceUtility.Info(TraceLevel.TRACE_LOG_ACTIONS, "Command Method is null: " + this._context.DeviceState.StateDesc);
                throw new ArgumentException(GetType().Name + "CommandMethod is not initialized");
            }
        }
    }
}
