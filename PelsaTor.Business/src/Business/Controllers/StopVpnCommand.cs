/*
 * Defines the state command that stops the VPN. Its text comes from the StateCommand_StopVpn_Text
 * resource. Its CommandMethod delegate ignores its parameter and calls Disconnect on
 * ApplicationManager.VpnController.
 */
using System;
using System.Text;

namespace PelsaTor.Business.Controllers
{
    public class StopVpnCommand : VpnCommand
    {
        #region Public Members

        public override string CommandText
        {
            get { return SR_AppController.GetString("StateCommand_StopVpn_Text"); }
        }

        public override StateCommandType CommandType
        {
            get { return StateCommandType.StopVpn; }
        }
                
        #endregion

        #region Protected Members

        protected override Action CommandMethod
        {
            get
            {
                return delegate(object param) { ApplicationManager.VpnController.Disconnect(); };
            }
        }

        #endregion
    }
}
