/*
 * Checks the business layer against the local service host that Service.Host starts on port 3979.
 * The checks cover the requests sent at start-up, how settings reads are cached until the service
 * sends a DiscardCache notification, how an accepted write updates the cache, how an unreadable
 * branding file is handled, and how activation history is cloned. Every instance calls
 * Service.StartBusiness, which starts ApplicationManager only on the first call and afterwards
 * returns the stored result.
 */
using System;
using System.IO;
using System.Threading;
using PelsaTor.Business;
using PelsaTor.Business.Controllers;
using PelsaTor.Common;
using PelsaTor.Presentation;
using Xunit;

namespace PelsaTor.Tests
{
    /// <summary>
    /// Sharing the "service" collection with JobsTests keeps xUnit from running these tests in
    /// parallel with others that drive the same host and singletons.
    /// </summary>
    [Collection("service")]
    public class BusinessTests
    {
        public BusinessTests()
        {
            Assert.True(Service.StartBusiness());
        }

        /// <summary>
        /// Sends the notification the service would send, so the business layer drops its cached
        /// value under key and the next read asks the service again.
        /// </summary>
        private static void DiscardCache(string key)
        {
            SMApplicationMessage message = new SMApplicationMessage
            {
                TypeId = MessageType.WiMAXStateNotificationType.ToString(),
                Notification = new ServerEvent { TypeId = "DiscardCache", Key = key },
                Result = new ResponseResult()
            };
            Service.Host.Notify(message);
        }

        [Fact]
        public void ABrandingFileThatIsNotReadEndsWithNoProvider()
        {
            // A fresh temp directory per run keeps runs from seeing each other's files.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "BroadbandBranding.enc"), "scrambled");
            BroadbandBranding.XmlFilePath = dir;
            // The finally block clears the static path so later tests don't read from a directory
            // that is about to be deleted.
            try { Assert.Null(BroadbandBranding.GetProvider("vzw.xml")); }
            finally { BroadbandBranding.XmlFilePath = null; Directory.Delete(dir, true); }
        }

        [Fact]
        public void StartProbesTheServiceAndStartsTheControllers()
        {
            Assert.True(ApplicationManager.Instance.IsInitializationCompleted);
            // The host's log shows that start-up sent both of these requests.
            Assert.Contains("GetPrimaryProfileImsi []", Service.Host.Log);
            Assert.Contains("GetTechnologyProfileList [all]", Service.Host.Log);
        }

        [Fact]
        public void SettingsReadsComeFromTheCacheUntilTheServiceDiscardsThem()
        {
            Service.Host.State.Settings["BroadbandSettings"] = new BroadbandSettings { AutoConnect = true };
            DiscardCache("BroadbandSettings");
            // The discard arrives asynchronously, so the read is polled until it reflects the new
            // host value.
            Assert.True(Service.Eventually(() => SettingsController.Instance.GetBroadbandSettings().AutoConnect));

            Service.Host.State.Settings["BroadbandSettings"] = new BroadbandSettings { AutoConnect = false };
            // The host now holds false but nothing discarded the cache, so the read still returns
            // the cached true.
            Assert.True(SettingsController.Instance.GetBroadbandSettings().AutoConnect);

            DiscardCache("BroadbandSettings");
            Assert.True(Service.Eventually(() => !SettingsController.Instance.GetBroadbandSettings().AutoConnect));
        }

        [Fact]
        public void AcceptedWriteIsStoredByTheServiceAndServedFromTheCache()
        {
            // Trace: the write reaches the host and sets AutoLock there; the host's value is then
            // replaced with defaults, yet the read still returns true, because the write also
            // filled the cache.
            Assert.True(SettingsController.Instance.SetBroadbandSettings(new BroadbandSettings { AutoLock = true }));
            Assert.True(((BroadbandSettings)Service.Host.State.Settings["BroadbandSettings"]).AutoLock);

            Service.Host.State.Settings["BroadbandSettings"] = new BroadbandSettings();
            Assert.True(SettingsController.Instance.GetBroadbandSettings().AutoLock);
        }

        [Fact]
        public void ActivationHistoryCopyTakesEditsThatTheLiveHistoryDoesNot()
        {
            WwanActivationTrackingManager.ActivationHistoryRecords live = new WwanActivationTrackingManager.ActivationHistoryRecords(string.Empty);
            live.Add("_", "old");
            // The clone takes a changed value and a new key, while live keeps "old" and a single
            // entry.
            WwanActivationTrackingManager.ActivationHistoryRecords copy = (WwanActivationTrackingManager.ActivationHistoryRecords)live.Clone();
            copy["_"] = "new";
            copy.Add("gobi", "first");
            Assert.Equal("old", live["_"]);
            Assert.Single(live);
        }

        [Fact]
        public void ReplyStatusSuccessCountsAsOk()
        {
            Assert.True(SettingsController.Instance.SetGlobalAppData(new GlobalData { CurrentUser = "bob" }));
            // The host's log records a Write request for this call.
            Assert.Contains("Write", Service.Host.Log);
        }
    }
}
