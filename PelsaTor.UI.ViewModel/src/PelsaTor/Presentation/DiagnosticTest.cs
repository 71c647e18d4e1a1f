/*
 * Describes one diagnostic test and decides whether it applies to the current machine. All of its
 * checks query the devices known to ApplicationManager.DeviceManager. A test applies when its
 * listed manufacturers match the chosen device, one of its listed technologies is present (and in
 * use if required), and it is not a WWAN activation test on a CDMA device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using PelsaTor.Business.Controllers;
using PelsaTor.Common;


namespace PelsaTor.Presentation
{
    #region Class DiagnosticTest

    public class DiagnosticTest
    {
        public string Name;
        public string Description;
        public List<TestDevice> SupportedDevices = new List<TestDevice>();
        public List<InUseTechnology> SupportedTechnologies = new List<InUseTechnology>();
        public ConnectionDiagnostic Connection;
        public LANDiagnostic LAN;
        public WLANDiagnostic WLAN;
        public WWANDiagnostic WWAN;
        public WANDiagnostic WAN;
        public TechnologyType Technology;
        public bool CheckConnected;

        /// <summary>
        /// Each check is run once to be traced and again for the result; the final &amp;&amp; stops
        /// at the first check that fails.
        /// </summary>
        public bool IsAppliable()
        {
            SMTraceUtility.Info(0, string.Format("DiagnosticTest Name: {0}", Name));
            SMTraceUtility.Info(0, string.Format("DeviceSupported: {0}",DeviceSupported()));
            SMTraceUtility.Info(0, string.Format("TechnologySupported: {0}",TechnologySupported()));
            SMTraceUtility.Info(0, string.Format("DiagnosticsSupported: {0}",DiagnosticsSupported()));
            
            return DeviceSupported() &&
                    TechnologySupported() &&
                    DiagnosticsSupported();
        }

        /// <summary>
        /// An empty or null list accepts any machine. Otherwise the first listed technology whose
        /// device is present decides: with CheckInUse it must match the in-use device's technology;
        /// without it the test applies. For example, with [WiFi with CheckInUse, Ethernet], a
        /// present WiFi device while Ethernet is in use returns false without checking Ethernet.
        /// </summary>
        private bool TechnologySupported()
        {
            if (SupportedTechnologies == null || SupportedTechnologies.Count == 0) return true;

            foreach (var technology in SupportedTechnologies)
            {
                var deviceTechnology = ApplicationManager.DeviceManager[technology.Type];
                if (deviceTechnology != null && deviceTechnology.Present)
                {
                    if (technology.CheckInUse)
                    {
                        if (ApplicationManager.DeviceManager.InUseDevice != null && technology.Type ==
                            ApplicationManager.DeviceManager.InUseDevice.NetworkProperties.Controller.TechnologyType)
                            return true;
                        return false;
                    }
                    return true;
                }
            }
            return false;
        }

        private bool DeviceSupported()
        {
            if (SupportedDevices == null || SupportedDevices.Count == 0) return true;

            DeviceController controller = null;
            // The device is chosen from the first diagnostic field that is not Unknown, in the
            // order LAN, WLAN, WWAN, WAN.
            if (LAN != LANDiagnostic.Unknown)
                controller = ApplicationManager.DeviceManager[TechnologyType.Ethernet];
            else if (WLAN != WLANDiagnostic.Unknown)
                controller = ApplicationManager.DeviceManager[TechnologyType.WiFi];
            else if (WWAN != WWANDiagnostic.Unknown)
                controller = ApplicationManager.DeviceManager[TechnologyType.MBB];
            else if (WAN != WANDiagnostic.Unknown)
                controller = ApplicationManager.DeviceManager[TechnologyType.DSL];

            // With no device and no connection diagnostic there is nothing to match. With a
            // connection diagnostic but no device, only an "all" entry can succeed.
            if (controller == null && Connection == ConnectionDiagnostic.Unknown)
            {
                SMTraceUtility.Info(0, string.Format("device == null && Connection == ConnectionDiagnostic.Unknown"));
                return false;
            }

            foreach (var device in SupportedDevices)
            {
                // Matching ignores case. "All" accepts any device, and another entry matches when
                // the device's manufacturer contains it, so "abc" matches "ABC Wireless".
                if(device.Manufacturer.ToLower() == "all")
                {
                    return true;
                }

                var d = controller;
                if (d != null && d.DeviceInfo != null &&
                    d.DeviceInfo.Manufacturer.ToLower().Contains(device.Manufacturer.ToLower()))
                {
                    SMTraceUtility.Info(0, string.Format("manufacture supported: {0}", device.Manufacturer.ToLower()));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true except for activation-code and automatic-activation WWAN tests, which are
        /// rejected when the MBB device's technology mask has the CDMA bit set. The MBB controller
        /// is cast to WwanDeviceController.
        /// </summary>
        private bool DiagnosticsSupported()
        {
            var result = true;
            if (SupportedDevices == null || SupportedDevices.Count == 0)
            {
                result = true;
            }

            if (WWAN == WWANDiagnostic.ProvideActivationCode || WWAN == WWANDiagnostic.AutomaticallyActivate)
            {
                var device = (WwanDeviceController)ApplicationManager.DeviceManager[TechnologyType.MBB];
                var isCDMA = (device.DeviceInfo.Technology & TechnologyMask.WWAN_CDMA) == TechnologyMask.WWAN_CDMA;
                result = !isCDMA;
            }

            return result;
        }
    }
    #endregion

    #region Class TestDevice

    public class TestDevice
    {
        public string Manufacturer;
    }
    #endregion

    #region Class InUseTechnology

    public class InUseTechnology
    {
        /// <summary>
        /// With XmlSerializer, these fields are read from XML attributes named Type and CheckInUse
        /// instead of child elements.
        /// </summary>
        [XmlAttribute("Type")]
        public TechnologyType Type;

        [XmlAttribute("CheckInUse")]
        public bool CheckInUse;
    }
    #endregion
}
