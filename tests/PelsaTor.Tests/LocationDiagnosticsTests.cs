/*
 * Checks two business-layer features against the shared service host. The first activates and
 * deactivates the Home location profile through ProfileManager and waits for the state change that
 * a notification delivers. The second reads the status log with a filtered StatusLogManager
 * instance, covering records written through the manager, records from refused requests, and
 * records appended straight to the host's status file. Both tests put back the state they changed.
 */
using System;
using System.IO;
using PelsaTor.Business;
using PelsaTor.Business.Controllers;
using PelsaTor.Presentation;
using Xunit;

namespace PelsaTor.Tests
{
    /// <summary>The -location switch and the status log through the business layer.</summary>
    [Collection("service")]
    public class LocationDiagnosticsTests
    {
        public LocationDiagnosticsTests()
        {
            Assert.True(Service.StartBusiness());
        }

        [Fact]
        public void LocationSwitchActivatesAnInactiveLocation()
        {
            // Home is expected to start inactive, as the next assertion checks.
            ProfileItem home = ApplicationManager.ProfileManager.GetProfileItemListByGroup(ProfileGroup.Location, false).Find(p => p.ID == "Home");
            Assert.Equal(ProfileState.None, home.State);
            Assert.True(ApplicationManager.ProfileManager.Activate("Home"));
            // The second argument reports the last seen state if the wait times out.
            Assert.True(Service.Eventually(() => home.State == ProfileState.Active), home.State.ToString());
            Assert.True(ApplicationManager.ProfileManager.DeActivate("Home"));
            // Deactivation is checked right away, without waiting.
            Assert.Equal(ProfileState.None, home.State);
            // Restores the host's active location list to _default_ under a lock on the state
            // object, so later tests find the starting list.
            lock (Service.Host.State)
                Service.Host.State.ActiveLocationProfiles = new ActiveProfileList { ProfileNames = { "_default_" } };
        }

        [Fact]
        public void StatusLogHoldsTheWrittenRecordsUntilCleared()
        {
            // Clearing first makes the two records below the only Error rows.
            StatusLogManager.ClearStatusLog();
            // A request the service refuses leaves an Error record, which the diagnostics page exports.
            Assert.Null(ApplicationManager.VpnController.GetProfile("Nowhere"));
            StatusLogManager.WriteStatusRecord(StatusRecord.StatusTypes.Error, "job error");
            StatusLogManager log = StatusLogManager.GetNewInstance();
            try
            {
                // As the diagnostics tab reads it for its export.
                log.SetFilter(StatusRecord.StatusTypes.Error, null, null);
                // Waits until both records are visible.
                Assert.True(Service.Eventually(() => log.RowsCount > 1), "rows");
                // Column 2 holds the record text. The two rows are joined so the checks do not
                // depend on their order.
                string details = (string)log.GetRow(0)[2] + "|" + log.GetRow(1)[2];
                Assert.Contains("ProfiledAction_Get [Nowhere] failed", details);
                Assert.Contains("job error", details);
                // Records that the service writes at once are all read.
                int rows = log.RowsCount;
                // FileShare.ReadWrite lets this handle append while the log reader keeps the file
                // open.
                using (FileStream file = new FileStream(Service.Host.State.StatusFile, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                    for (int i = 0; i < 4; i++)
                    {
                        byte[] record = new StatusRecord(DateTime.Now, StatusRecord.StatusTypes.Error, "burst " + i).Data;
                        file.Write(record, 0, record.Length);
                    }
                // All four records written back to back must show up, not only the first or the
                // last.
                Assert.True(Service.Eventually(() => log.RowsCount == rows + 4), "burst");
                StatusLogManager.ClearStatusLog();
                // Clearing empties the rows of an instance that is already open, without waiting.
                Assert.Equal(0, log.RowsCount);
            }
            finally
            {
                log.Dispose();
            }
        }
    }
}
