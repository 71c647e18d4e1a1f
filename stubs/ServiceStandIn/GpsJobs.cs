// Stand-in for the connection-manager service (see ServiceHost.cs): the GPS device's connection. Connecting the GPS
// profile starts the GPS device (connecting, then connected); while it is connected the device sends a position fix,
// computed from where it stands, every FixPeriod ms, until it is disconnected.
using System;
using System.Collections.Generic;
using System.Threading;
using PelsaTor.Common;
using PelsaTor.Presentation;

namespace PelsaTor.ServiceStandIn
{
    public partial class ServiceState
    {
        /// <summary>Where the GPS device stands (degrees, metres), the satellites it sees, and the fix period in ms.</summary>
        public decimal Latitude = 46.2044m, Longitude = 6.1432m, Altitude = 375m;
        public int Satellites = 7, FixPeriod = 1000;
        private Timer _fixes;

        // A GPS request names the GPS profile (connect) or the technology (disconnect: "gps").
        private bool IsGps(string key)
        {
            return string.Equals(key, TechnologyType.gps.ToString(), StringComparison.OrdinalIgnoreCase)
                || TechnologyProfiles.Find(p => p.ID == key) is GpsTechnologyProfile;
        }

        private int ConnectGps(bool connect, string profileId, List<SMApplicationMessage> notifications)
        {
            BaseDeviceState state = States[TechnologyType.gps];
            if (connect ? !Is(state, PhysicalState.STATE_IDLE) || !(TechnologyProfiles.Find(p => p.ID == profileId) is GpsTechnologyProfile)
                        : !Is(state, PhysicalState.STATE_CONNECTED, PhysicalState.STATE_CONNECTING))
                return Failed;
            SetState(TechnologyType.gps, connect ? PhysicalState.STATE_CONNECTING : PhysicalState.STATE_DISCONNECTING, notifications);
            SetState(TechnologyType.gps, connect ? PhysicalState.STATE_CONNECTED : PhysicalState.STATE_IDLE, notifications);
            if (_fixes != null)
                _fixes.Dispose();
            _fixes = connect ? new Timer(delegate { SendFix(); }, null, FixPeriod, FixPeriod) : null;
            return Ok;
        }

        // The device keeps the fix as its last known location and sends it (GPSLocationFix, which the GPS controller reads).
        private void SendFix()
        {
            SMApplicationMessage message;
            lock (this)
            {
                GpsDeviceState gps = (GpsDeviceState)States[TechnologyType.gps];
                if (_fixes == null || !Is(gps, PhysicalState.STATE_CONNECTED))
                    return;
                gps.Latitude = Latitude;
                gps.Longtitude = Longitude;
                gps.Altitude = Altitude;
                gps.Satellites = Satellites;
                // The fix time counts seconds from the GPS epoch, 1980-01-06.
                gps.LastFixTime = Math.Floor((decimal)(DateTime.UtcNow - new DateTime(1980, 1, 6)).TotalSeconds);
                message = Notification(MessageType.GPSLocationFix, null, new GpsLocationFix
                {
                    Lattitude = gps.Latitude, Longitude = gps.Longtitude, Altitude = gps.Altitude,
                    NumSatellites = gps.Satellites, LastFixTime = gps.LastFixTime
                });
            }
            if (Send != null)
                Send(message);
        }
    }
}
