/*
 * VpnCommand is an abstract base that passes null to the StateCommand constructor. StartVpnCommand
 * adds localized text, the StartVpn command type and a CommandMethod delegate. That delegate takes
 * a VpnProfile parameter and asks the application's VPN controller to connect it.
 */
using System;
using PelsaTor.Business.Controllers;
using PelsaTor.Presentation;
using PelsaTor.Common;
using System.Windows;

namespace PelsaTor.Business.Controllers
{
    public abstract class VpnCommand : StateCommand
    {
        protected VpnCommand() : base(null) { }
    }

    /// <summary>
    /// Define Start/Connect VPN command.
    /// </summary>
    public class StartVpnCommand : VpnCommand
    {
        public override string CommandText
        {
            get { return SR_AppController.GetString("StateCommand_StartVpn_Text"); }
        }

        public override StateCommandType CommandType
        {
            get { return StateCommandType.StartVpn; }
        }

        protected override Action CommandMethod
        {
            get
            {
                // A new delegate is created each time the property is read.
                return delegate(object param)
                {
                    // A null parameter, or one that is not a VpnProfile, throws ArgumentException
                    // when the delegate runs, not when it is obtained.
                    if (param == null || (!(param is VpnProfile)))
                        throw new ArgumentException("StartVpnCommand requires VpnProfile to be passed in parameter.");

                    ApplicationManager.VpnController.ConnectVpn(param as VpnProfile, true, null);
                };
            }
        }
    }
}
