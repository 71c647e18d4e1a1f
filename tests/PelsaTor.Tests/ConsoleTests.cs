/*
 * Runs the ZentaVel console program as a separate Mono process and checks what it prints, its exit
 * code, and what the shared service host recorded or changed in its state. Each test primes
 * Service.Host.State before the run or reads it afterwards, so the child process and the test both
 * work on the one host that Service.Host starts. The "service" collection makes xUnit run these
 * classes one after another, so no other test changes that state during a run.
 */
using PelsaTor.Presentation;
using Xunit;

namespace PelsaTor.Tests
{
    [Collection("service")]
    public class ConsoleTests
    {
        public ConsoleTests()
        {
            // Every console run talks to the stand-in, whichever test starts it first.
            Assert.NotNull(Service.Host);
        }

        /// <summary>
        /// Runs from the ZentaVel folder next to the test output and returns standard output
        /// followed by standard error. As a side effect it sets Service.ExitCode, so that value is
        /// valid only right after this call.
        /// </summary>
        private static string Console(string args)
        {
            return Service.Run("ZentaVel", "ZentaVel.exe", args);
        }

        [Fact]
        public void TestServiceReportsSuccessWhenTheServiceAnswers()
        {
            // Supplies the settings object that the GetSettings request asks for, so the service's
            // answer is not empty.
            Service.Host.State.Settings["BroadbandSettings"] = new BroadbandSettings();
            Assert.Contains("Operation Successful / No Errors.", Console("/testservice"));
            Assert.Equal(0, Service.ExitCode);
            // The host logs each request as its type followed by the key in brackets.
            Assert.Contains("GetSettings [BroadbandSettings]", Service.Host.Log);
        }

        [Theory]
        [InlineData("/releasewwan", "BroadbandSupport", false)]
        [InlineData("/regainwwan", "BroadbandSupport", true)]
        [InlineData("/releasewlan", "WifiSupport", false)]
        [InlineData("/regainwlan", "WifiSupport", true)]
        [InlineData("/releasewan", "DialupSupport", false)]
        [InlineData("/regainwan", "DialupSupport", true)]
        [InlineData("/releaselan", "EthernetSupport", false)]
        [InlineData("/regainlan", "EthernetSupport", true)]
        public void DeviceSwitchWritesTheSupportFlagBackToTheService(string command, string field, bool expected)
        {
            // Reflection looks up the support flag by the InlineData name, so every name must
            // match a public field of ProgramSettings. Writing the opposite value first makes the
            // change observable: for /regainwlan, WifiSupport starts false and must read true
            // afterwards.
            ProgramSettings before = Service.Host.State.Program;
            typeof(ProgramSettings).GetField(field).SetValue(before, !expected);
            // Cleared here so the check further down proves that the command itself set
            // OutsideUCM.
            before.OutsideUCM = false;

            Assert.Contains("Command was successfully issued", Console(command));

            ProgramSettings after = Service.Host.State.Program;
            Assert.Equal(expected, (bool)typeof(ProgramSettings).GetField(field).GetValue(after));
            Assert.True(after.OutsideUCM);
            // The WWAN commands also switch GPS support to the same value.
            if (field == "BroadbandSupport")
                Assert.Equal(expected, after.GpsSupport);
        }

        [Theory]
        [InlineData("/export a /f out.xml")]
        [InlineData("/exportall /f out.xml")]
        public void ExportAnswersUnsupported(string args)
        {
            Assert.Contains("Operation is unsupported now.", Console(args));
        }

        /// <summary>
        /// An empty argument list prints usage. A /f with no file name counts as an unknown
        /// parameter. A conflicting pair is reported with the release switch named first whichever
        /// order was given, as the /regainwlan /releasewlan case shows.
        /// </summary>
        [Theory]
        [InlineData("", "Usage: ZentaVel")]
        [InlineData("/bogus", "An unknown parameter was specified")]
        [InlineData("/exportall /f", "An unknown parameter was specified")]
        [InlineData("/export /f /a", "An unknown parameter was specified")]
        [InlineData("/releasewwan /regainwwan", "/releasewwan and /regainwwan were issued")]
        [InlineData("/regainwlan /releasewlan", "/releasewlan and /regainwlan were issued")]
        [InlineData("/releasewan /regainwan", "/releasewan and /regainwan were issued")]
        [InlineData("/releaselan /regainlan", "/releaselan and /regainlan were issued")]
        public void ArgumentErrorsArePrinted(string args, string expected)
        {
            Assert.Contains(expected, Console(args));
        }
    }
}
