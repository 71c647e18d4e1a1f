/*
 * Base for state commands that need a power-capable controller. The constructor throws
 * ArgumentException, after the base constructor has run, when the context does not implement
 * IPowerProperties.
 */
using System;
using PelsaTor.Business.Controllers;

namespace PelsaTor.Business.Controllers
{
    public abstract class PowerStateCommand : StateCommand
    {
        #region Protected Constructor
        
        protected PowerStateCommand(DeviceController context) : base(context)
        {
            if (!(context is IPowerProperties))
                throw new ArgumentException("PowerStateCommand accepts only controllers which implement IPowerProperties");
        }

        #endregion
    }
}
