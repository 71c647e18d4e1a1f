/*
 * Commands whose action is supplied at run time. DelegateMethodCommand passes a null context to
 * StateCommand and wraps the assignable Method as CommandMethod. Two lazily created singletons
 * give the unlock and unblock WWAN commands fixed texts and command types. Because the
 * CommandMethod getter always returns a delegate, StateCommand.Invoke always takes its calling
 * branch for these commands. A missing Method therefore surfaces as the ArgumentException thrown
 * inside the wrapper at call time.
 */
using System;

namespace PelsaTor.Business.Controllers
{
    public abstract class DelegateMethodCommand : StateCommand
    {
        private Action _method;
        protected DelegateMethodCommand()
            : base(null)
        {
        }

        /// <summary>
        /// Can be set or replaced at any time; the wrapper reads it on each invocation, so the
        /// latest value is the one that gets called.
        /// </summary>
        public Action Method
        {
            get { return _method; }
            set { _method = value; }
        }

        protected override Action CommandMethod
        {
            get
            {
                // A new wrapper delegate is built on every read of this property.
                return parameter =>
                {
                    if (Method != null)
                        Method(parameter);
                    else
                        throw new ArgumentException(GetType().Name + ".CommandMethod must be initialized before invoking the command");
                };
            }
        }

    }

    public class UnlockWwanCommand : DelegateMethodCommand
    {
        private static readonly object _locker = new object();
        /// <summary>
        /// One shared instance per process, so a Method assigned by one caller is what every other
        /// user of Command invokes.
        /// </summary>
        private static UnlockWwanCommand _instance;

        private UnlockWwanCommand() { }
        public static UnlockWwanCommand Command
        {
            get
            {
                // Double-checked locking: the inner test stops two threads from each creating an
                // instance.
                if (_instance == null)
                {
                    lock (_locker)
                    {
                        if (_instance == null)
                            _instance = new UnlockWwanCommand();
                    }
                }
                return _instance;
            }
        }
        public override string CommandText
        {
            // Looked up by resource key on every read rather than cached.
            get { return SR_AppController.GetString("StateCommand_UnlockWwan_Text"); }
        }

        public override StateCommandType CommandType
        {
            get { return StateCommandType.UnlockWwan; }
        }
    }

    public class UnblockWwanCommand : DelegateMethodCommand
    {
        private static readonly object _locker = new object();
        private static UnblockWwanCommand _instance;

        private UnblockWwanCommand() { }
        public static UnblockWwanCommand Command
        {
            get
            {
                if (_instance == null)
                {
                    lock (_locker)
                    {
                        if (_instance == null)
                            _instance = new UnblockWwanCommand();
                    }
                }
                return _instance;
            }
        }
        public override string CommandText
        {
            // Looked up by resource key on every read, like the unlock command's text.
            get { return SR_AppController.GetString("StateCommand_UnblockWwan_Text"); }
        }

        public override StateCommandType CommandType
        {
            get { return StateCommandType.UnblockWwan; }
        }
    }
}
