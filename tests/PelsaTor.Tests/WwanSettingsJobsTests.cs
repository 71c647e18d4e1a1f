/*
 * Runs one ordered sequence against the WWAN controller: a network scan, a manual registration to
 * the second network that leaves the device roaming, and a return to automatic selection on the
 * first network. It then connects a profile that prompts for credentials, checks that the user and
 * password path was logged, disconnects and removes the profile. Finally it reads the SIM
 * contacts.
 */
using System.Collections.Generic;
using PelsaTor.Business;
using PelsaTor.Business.Controllers;
using PelsaTor.Common;
using PelsaTor.Presentation;
using Xunit;

namespace PelsaTor.Tests
{
    /// <summary>
    /// The WWAN settings jobs through the business layer as the view models call it: the network scan
    /// and a manual registration, a connection that sends user name and password, the SIM phone book.
    /// </summary>
    [Collection("service")]
    public class WwanSettingsJobsTests
    {
        [Fact]
        public void ScanRegisterConnectWithPasswordAndReadSimContacts()
        {
            Assert.True(Service.StartBusiness());
            WwanDeviceController wwan = ApplicationManager.DeviceManager.GetDeviceController<WwanDeviceController>();
            SettingsController settings = ApplicationManager.SettingsController;
            // Device discovery is asynchronous, so the test polls until the controller reports GSM
            // support.
            Assert.True(Service.Eventually(() => wwan.SupportTechnology(TechnologyMask.WWAN_GSM)), "GSM device");

            object sender;
            List<WwanNetworkInfo> networks = JobsTests.Await<List<WwanNetworkInfo>>(done => wwan.GetNetworkList(done, false, null), out sender);
            // At least two networks are needed: index 0 is expected to be the home network and
            // index 1 the manual choice.
            Assert.True(networks.Count >= 2, "networks " + networks.Count);
            BroadbandSettings broadband = settings.GetBroadbandSettings();
            broadband.NetworkSelection = ManualAuto.Manual;
            broadband.NetworkName = networks[1].NetworkName;
            broadband.NetworkCode = networks[1].NetworkID;
            Assert.True(settings.SetBroadbandSettings(broadband));
            // The manual registration action applies the settings just saved, whether the
            // selection is Manual or Automatic.
            settings.SendRequest("", ProfileAction.ManualRegistration);
            // Registering on the second network is expected to show its name as the carrier and
            // set roaming.
            Assert.True(Service.Eventually(() => wwan.DeviceState.Carrier == networks[1].NetworkName && wwan.DeviceState.Roaming), "registered");
            Assert.Equal(networks[1].NetworkID, settings.RefreshBroadbandSettings().NetworkCode);
            broadband.NetworkSelection = ManualAuto.Automatic;
            Assert.True(settings.SetBroadbandSettings(broadband));
            settings.SendRequest("", ProfileAction.ManualRegistration);
            // Switching back to Automatic should return the device to the first network without
            // roaming.
            Assert.True(Service.Eventually(() => wwan.DeviceState.Carrier == networks[0].NetworkName && !wwan.DeviceState.Roaming), "home");

            WwanTechnologyProfile profile = new WwanTechnologyProfile { ID = "job-auth", Alias = "Job auth", APN = "auth.apn", Username = "user", authenticationprompt = true };
            Assert.True(ApplicationManager.ProfileManager.SaveProfile(profile));
            // The credentials are set on the controller before Connect, because the profile asks
            // for authentication.
            wwan.UseridforAuthentication = profile.Username;
            wwan.UserpasswordforAuthentication = "secret";
            Assert.True(ApplicationManager.ProfileManager.Connect("job-auth"));
            Assert.True(Service.Eventually(() => wwan.NetworkProperties.IsConnected), "connected");
            // The log entry shows that the connect took the user and password path.
            Assert.Contains(Service.Host.Log, entry => entry.StartsWith("ConnectTPwithUserPwd"));
            JobsTests.Disconnect(wwan);
            // RemoveProfile is given the listed item, found by its ID among the WWAN profiles.
            Assert.True(ApplicationManager.ProfileManager.RemoveProfile(ApplicationManager.ProfileManager.GetProfileItemListByGroup(ProfileGroup.Wwan, false).Find(p => p.ID == "job-auth")));

            List<SIMContact> contacts = JobsTests.Await<List<SIMContact>>(done => wwan.GetSimContacts(true, done, false, null), out sender);
            Assert.Contains(contacts, c => c.Name == "Office" && c.Address == "5550142");
        }
    }
}
