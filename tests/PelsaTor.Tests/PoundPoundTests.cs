/*
 * Runs the "##" dialog jobs through Utility and the business layer against the shared service
 * host. Simple commands go through Ask, which passes a request to Utility.InteractWithService and
 * reads the response back from the same parameter array. Reset and PRL/ERI loads go through
 * RunHardware, which waits on AsyncOperation events until the business layer's operation ends. The
 * constructor replaces the host's PoundPoundModem under a lock, and xUnit builds a new instance
 * for each test, so every test starts from a fresh modem.
 */
using System;
using System.Text;
using System.Threading;
using PelsaTor.Business;
using PelsaTor.Presentation;
using PelsaTor.ServiceStandIn;
using PelsaTor.WwanDiagnostics;
using Xunit;

namespace PelsaTor.Tests
{
    /// <summary>The jobs of the "##" dialogs, through Utility and the business layer, against the stand-in.</summary>
    [Collection("service")]
    public class PoundPoundTests
    {
        /// <summary>
        /// The code the modem accepts, as the test further down confirms.
        /// </summary>
        private const string Msl = "000000";

        public PoundPoundTests()
        {
            Assert.True(Service.StartBusiness());
            lock (Service.Host.State)
                Service.Host.State.PoundPound = new PoundPoundModem();
        }

        private static T Ask<T>(PoundPoundCommandType type, PoundPoundCommandRequest request) where T : PoundPoundCommandResponse
        {
            // Slot 0 carries the request, and the call fills slot 1 with the response through the
            // ref array.
            object[] parameters = { request, null };
            Utility.InteractWithService(type, ref parameters);
            // The cast throws if the response is not of the expected type.
            return (T)parameters[1];
        }

        // Runs a reset or PRL/ERI load as Utility does and waits until the business layer's operation has ended.
        private static object RunHardware(PoundPoundCommandRequest request, PoundPoundCommandType type)
        {
            ManualResetEvent finished = new ManualResetEvent(false);
            // Attaches a finish handler to every operation that starts while this handler is
            // subscribed.
            EventHandler started = (s, e) => ((AsyncOperation)s).OperationFinished += (s2, e2) => finished.Set();
            object output = null;
            Utility.HardwareOperationTimeout = 3;
            AsyncOperation.OperationStarted += started;
            try
            {
                // The call can return before the operation ends, so completion is awaited through
                // the finished event below.
                Utility.DoAsyncOperationForPPCommand(null, request, type, ref output);
            }
            finally
            {
                AsyncOperation.OperationStarted -= started;
            }
            Assert.True(finished.WaitOne(10000));
            return output;
        }

        private static string Profiles()
        {
            return Ask<PoundPoundCommandResponseDATAProper>(PoundPoundCommandType.DATA_PROPER,
                new PoundPoundCommandRequestDATAProper { unlockCode = Msl, actionType = PoundPoundCommandActionType.GET }).m_strListOfProfiles;
        }

        private static void SaveProfile(string msl, string nai)
        {
            // The unlock code given here is the one Save sends, so a wrong code means the service
            // refuses the save.
            PPProfile profile = new PPProfile(msl, 1);
            profile.ReqProfile.m_intProfileIndex = 1;
            profile.ReqProfile.m_strUserNAI = nai;
            profile.ReqProfile.m_strAAASharedSecret = "abcdef";
            profile.ReqProfile.m_strHASecret = "ha";
            profile.ReqProfile.mbToEnableProfile = true;
            profile.Save();
        }

        [Fact]
        public void MasterLockCodeRefusesAWrongCodeAndTakesTheRightOne()
        {
            Assert.False(Ask<PoundPoundCommandResponseMSL>(PoundPoundCommandType.PPC_MSL, new PoundPoundCommandRequestMSL { m_strMSL = "123456" }).mbValidated);
            Assert.True(Ask<PoundPoundCommandResponseMSL>(PoundPoundCommandType.PPC_MSL, new PoundPoundCommandRequestMSL { m_strMSL = Msl }).mbValidated);
        }

        [Fact]
        public void DebugShowsTheValuesTheServiceReports()
        {
            PoundPoundCommandResponseDEBUG debug = Ask<PoundPoundCommandResponseDEBUG>(PoundPoundCommandType.POUNDPOUNDCOMMAND_TYPE_DEBUG,
                new PoundPoundCommandRequestDEBUG { actionType = PoundPoundCommandActionType.POUNDPOUNDCOMMAND_ACTION_TYPE_GET_DEBUG_INFO });
            // SingleRowStringSplit splits the list into name and value pairs. The modem reports
            // m_sid as 4183.
            Assert.Contains(Utility.SingleRowStringSplit(debug.m_strListOfDynamicContent), item => item[0] == "m_sid" && item[1] == "4183");
            // Compared with a freshly built modem, so the service must return the pilots
            // unchanged.
            Assert.Equal(new PoundPoundModem().ServicePilots, debug.m_strListOfServicePilots);
        }

        [Fact]
        public void DataSavesAMobileIPProfileAndReadsItBackButNotWithAWrongCode()
        {
            SaveProfile("111111", "wrong@mip.example.net");
            // A save with the wrong code leaves no trace in the listing.
            Assert.DoesNotContain("wrong@", Profiles());
            SaveProfile(Msl, "new@mip.example.net");
            // Listed profiles take the form index|NAI|.
            Assert.Contains("1|new@mip.example.net|", Profiles());
        }

        [Fact]
        public void DataSavesTheMobileIPSettings()
        {
            PPMobileIP mobileIP = new PPMobileIP(Msl);
            mobileIP.ReqMobileIP.m_intRegistrationRetries = 5;
            mobileIP.Save();
            Assert.Equal(5, Ask<PoundPoundCommandResponseDATAMobileIP>(PoundPoundCommandType.POUND_POUND_DAT_MOBILEIP,
                new PoundPoundCommandRequestDATAMobileIP { unlockCode = Msl }).m_intRegistrationRetries);
        }

        [Fact]
        public void PrlLoadsAFileAndReadsItBack()
        {
            PoundPoundCommandRequestLDF load = new PoundPoundCommandRequestLDF
            {
                unlockCode = Msl, actionType = PoundPoundCommandActionType.ENUM_SET, m_strFile = Convert.ToBase64String(Encoding.ASCII.GetBytes("PRL 4183"))
            };
            Assert.Equal(CommandStatus.OK, Ask<PoundPoundCommandResponseLDF>(PoundPoundCommandType.ENUM_PRL, load).processStatus);
            Assert.Equal("PRL 4183", Service.Host.State.PoundPound.PrlFile);
            // Reading the PRL back runs as a hardware operation with default request fields.
            object output = RunHardware(new PoundPoundCommandRequestLDF { unlockCode = Msl }, PoundPoundCommandType.ENUM_PRL);
            Assert.Equal(CommandStatus.OK, Assert.IsType<PoundPoundCommandResponseLDF>(output).processStatus);
        }

        [Fact]
        public void ListNamesTheCommands()
        {
            Assert.Contains("##DEBUG|", Ask<PoundPoundCommandResponseLIST>(PoundPoundCommandType.List, new PoundPoundCommandRequest()).m_strListOfCommands);
        }

        [Fact]
        public void RtnResetsTheModem()
        {
            // Saving a new profile first shows that the reset brings back the default user@
            // profile.
            SaveProfile(Msl, "new@mip.example.net");
            object output = RunHardware(new PoundPoundCommandRequestRESET { unlockCode = Msl, actionType = PoundPoundCommandActionType.SET },
                PoundPoundCommandType.PPC_RESET);
            Assert.Equal(CommandStatus.OK, Assert.IsType<PoundPoundCommandResponseRESET>(output).processStatus);
            Assert.Contains("1|user@mip.example.net|", Profiles());
        }
    }
}
