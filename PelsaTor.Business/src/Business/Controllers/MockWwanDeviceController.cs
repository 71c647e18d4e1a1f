/*
 * Stands in for a real WWAN device controller by answering every query with fixed values. It
 * reports a present, enabled, activated device with a SIM that is present and neither locked nor
 * blocked, signal level 10, firmware present, and not GOBI.
 */
using System;
using PelsaTor.Presentation;

namespace PelsaTor.Business.Controllers
{
    public sealed class MockWwanDeviceController : WwanDeviceController
    {
        /// <summary>
        /// Both objects are created once in the constructor with this controller passed in, so
        /// NetworkProperties and RadioProperties return the same instances on every call.
        /// </summary>
        MockRadioProperties _radioProperties;
        MockNetworkProperties _networkProperties;
        public MockWwanDeviceController() : base()
        {
            _radioProperties = new MockRadioProperties(this);
            _networkProperties = new MockNetworkProperties(this);
        }

        public override NetworkProperties NetworkProperties
        {
            get
            {
                return _networkProperties;
            }
        }

        /// <summary>
        /// Network statistics for this controller are described by WwanCState.
        /// </summary>
        public override Type NetworkStatisticsType
        {
            get { return typeof(WwanCState); }
        }

        public override bool Present
        {
            get { return true; }
        }

        public override bool Enabled
        {
            get { return true; }
        }

        public override RadioProperties RadioProperties
        {
            get
            {
                return _radioProperties;
            }
        }

        /// <summary>
        /// Returns a new default object on each call, so changes made to it are not kept and two
        /// reads never give the same reference. DeviceInfo, Activation, DefaultProfile and
        /// CurrentCarrierImageInfo behave the same way.
        /// </summary>
        public override WwanDeviceState DeviceState
        {
            get { return new WwanDeviceState(); }
        }

        public override WwanDeviceInfo DeviceInfo
        {
            get { return new WwanDeviceInfo(); }
        }

        public override bool IsReadyForTextMessaging
        {
            get { return true; }
        }

        public override int SignalLevel
        {
            get { return 10; }
        }

        public override bool IsEns
        {
            get
            {
                return true;
            }
        }

        public override bool IsSimLocked
        {
            get { return false; }
        }

        public override bool IsSimBlocked
        {
            get { return false; }
        }

        public override bool IsSimPresent
        {
            get { return true; }
        }

        public override bool IsActivated
        {
            get { return true; }
        }

        public override WwanActivation Activation
        {
            get
            {
                return new WwanActivation(this);
            }
        }

        public override bool IsActivating
        {
            get { return false; }
        }

        public override bool IsSearching
        {
            get { return true; }
        }

        public override bool IsMonitoring
        {
            get { return true; }
        }

        public override bool IsInitializing
        {
            get { return false; }
        }

        public override WwanTechnologyProfile DefaultProfile
        {
            get
            {
                return new WwanTechnologyProfile();
            }
        }

        public override bool CanActivate
        {
            get { return true; }
        }

        /// <summary>
        /// The getter builds a new ConnectTechnologyProfileCommand on every read. It does not
        /// return the value the setter passed to the base class.
        /// </summary>
        public override StateCommand ActiveStateCommand
        {
            get
            {
                return new ConnectTechnologyProfileCommand(this);
            }
            set
            {
                base.ActiveStateCommand = value;
            }
        }

        public override bool IsFirmwarePresent
        {
            get { return true; }
        }

        public override bool IsDeviceReadyToSelectCarrier
        {
            get { return true; }
        }

        public override WWANImageInfo CurrentCarrierImageInfo
        {
            get { return new WWANImageInfo(); }
        }

        public override bool IsGOBI
        {
            get 
            { 
                return false;
            }
        }
    }
}
