namespace PelsaTor.Interop
{
    /// <summary>
    /// Holds no state: Activate hands the request to the carrier activation manager.
    /// </summary>
    public class ActivationManagerWrapper
    {
        /// <summary>
        /// 0 - failed, 1 - monitoring, 2 - activated
        /// </summary>
        public int Activate(string providerFileName, string modemName, string imei, string iccid, string mdn, string hwid, bool registeredToATTNetwork, ref string refUsername, ref string refPassword)
        {
            return ActivationManager.Activate(providerFileName, modemName, imei, iccid, mdn, hwid, registeredToATTNetwork, ref refUsername, ref refPassword);
        }
    }
}
