/*
 * Exercises ActiveCheckParser.ParseMasterConfiguration on master configs written to the test TEMP
 * folder. It covers registry-variable substitution, skipping disabled cycles, falling back to the
 * built-in config, and validation failures. xUnit builds a new instance for each test, so the
 * constructor resets the folders and registry every time.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

using IXVEVO.ActiveCheckLocalMode.SharedObjects;
using Reason = IXVEVO.ActiveCheckLocalMode.SharedObjects.BadMasterConfigurationException.BadMasterConfigurationReason;

namespace IXVEVO.ActiveCheckLocalMode.Tests
{
    public class ActiveCheckParserTests
    {
        /// <summary>
        /// A minimal valid cycle. Theory cases reuse it so that only the part under test is wrong.
        /// </summary>
        const string Cycle = "<ActiveCheckCycle Name='Standard'><HPAssetRun Type='Standard'><InputINIFile>a.ini</InputINIFile><ResultFile Create='false'/></HPAssetRun></ActiveCheckCycle>";

        public ActiveCheckParserTests()
        {
            TestEnvironment.Reset();
        }

        static ActiveCheckDetection Parse(string xml)
        {
            // Every parse reads the same file, rewritten each time.
            string file = Path.Combine(TestEnvironment.Temp, "Master.config");
            File.WriteAllText(file, xml);
            return ActiveCheckParser.ParseMasterConfiguration(file);
        }

        [Fact]
        public void ParsesUpdatesEnabledCyclesAndReplacesRegistryVariables()
        {
            // The DIR entry below ends in InstallDir and names this key, so %DIR% resolves to
            // "/opt/aclm".
            Registry.SetValue(TestEnvironment.ActiveCheckKey, "InstallDir", "/opt/aclm");
            // Two general updates, one enabled and one disabled cycle, and XML comments around the
            // only registry variable.
            ActiveCheckDetection detection = Parse(@"<ActiveCheckDetection ServerName='http://127.0.0.1:8000'>
  <Updates>
    <Update Name='HPActiveCheck.zip' LocationType='Variable' ServerLocation='App' Destination='%DIR%/bin' RequireExtract='true'/>
    <Update Name='FilteredObjects.xml' LocationType='Text' ServerLocation='Objects' Destination='%DIR%' RequireExtract='false'/>
  </Updates>
  <ActiveCheckCycle Name='Standard' Description='Standard cycle'>
    <Updates><Update Name='Storage.zip' LocationType='Variable' ServerLocation='Cycle' Destination='%DIR%/Objects' RequireExtract='true'/></Updates>
    <HPAssetRun Type='AddData' Lite='false'><InputINIFile>%DIR%/HPAsset.ini</InputINIFile><ResultFile Create='true'>%DIR%/result.xml</ResultFile></HPAssetRun>
    <HPDObjectRun Append='false'><InputIssueListFile>%DIR%/issues.xml</InputIssueListFile><ResultIssueResultFile>out.xml</ResultIssueResultFile></HPDObjectRun>
  </ActiveCheckCycle>
  <ActiveCheckCycle Name='Network' Enabled='false'>
    <HPAssetRun Type='Standard'><InputINIFile>n.ini</InputINIFile><ResultFile Create='false'/></HPAssetRun>
  </ActiveCheckCycle>
  <RegistryVariables><!-- the install folder --><DIR>MellaDor\CPSS\ActiveCheck\InstallDir</DIR><!-- set by the installer --></RegistryVariables>
</ActiveCheckDetection>");

            Assert.Equal("http://127.0.0.1:8000", detection.ServerName);
            // Single shows that the XML comments in RegistryVariables are not counted as
            // variables.
            Assert.Equal("/opt/aclm", Assert.Single(detection.RegistryVariables).Value);
            Assert.Equal(2, detection.GeneralUpdates.Count);
            // With LocationType Variable, "%DIR%/bin" becomes "/opt/aclm/bin".
            Assert.Equal("/opt/aclm/bin", detection.GeneralUpdates[0].Destination);
            Assert.False(detection.GeneralUpdates[1].RequireExtract);
            Assert.Equal("%DIR%", detection.GeneralUpdates[1].Destination); // Text locations are kept as written

            // The Network cycle has Enabled='false', so only Standard is kept.
            ActiveCheckCycle cycle = Assert.Single(detection.ActiveCheckCycleCollection);
            Assert.Equal("Standard", cycle.Name);
            // Updates inside a cycle get the same substitution as general ones.
            Assert.Equal("/opt/aclm/Objects", Assert.Single(cycle.Updates).Destination);
            HPAssetRun run = Assert.Single(cycle.HPAssetRunCollection);
            // The Type attribute text maps onto the HPAssetRunTypes member of the same name.
            Assert.Equal(HPAssetRunTypes.AddData, run.Type);
            Assert.False(run.Lite);
            Assert.Equal("/opt/aclm/HPAsset.ini", run.InputINIFile);
            // With Create='true', the ResultFile text is kept, substituted, as the path.
            Assert.Equal("/opt/aclm/result.xml", run.ResultFile);
            Assert.False(cycle.HPDObjectRun.Append);
            // HPDObjectRun input paths are substituted too.
            Assert.Equal("/opt/aclm/issues.xml", cycle.HPDObjectRun.InputIssueListFile);
        }

        [Fact]
        public void FallsBackToTheBuiltInMasterConfigWhenTheFileIsMissingOrNotXml()
        {
            // A missing file does not throw; the built-in configuration is returned.
            ActiveCheckDetection missing = ActiveCheckParser.ParseMasterConfiguration(Path.Combine(TestEnvironment.Temp, "none.config"));
            ActiveCheckDetection notXml = Parse("this is not xml");

            // Both the missing and the malformed file yield the built-in server name and its
            // single Standard cycle.
            Assert.Equal("http://localhost:8080/MasterServer", missing.ServerName);
            Assert.Equal("Standard", Assert.Single(missing.ActiveCheckCycleCollection).Name);
            Assert.Equal("http://localhost:8080/MasterServer", notXml.ServerName);
        }

        /// <summary>
        /// Each case breaks one rule. Case five has no HPAssetRun either, yet reports
        /// InvalidCycleEnabled, so Enabled is checked first. Case seven's second Update lacks Name,
        /// and the xpath gives its 1-based position.
        /// </summary>
        [Theory]
        [InlineData("<Detection/>", Reason.InvalidRoot, "Detection")]
        [InlineData("<ActiveCheckDetection>" + Cycle + "<RegistryVariables/></ActiveCheckDetection>", Reason.MissingServerName, "/ActiveCheckDetection/@ServerName")]
        [InlineData("<ActiveCheckDetection ServerName='http://h'><RegistryVariables/></ActiveCheckDetection>", Reason.MissingOrInvalidActiveCheckCycle, "/ActiveCheckDetection/ActiveCheckCycle")]
        [InlineData("<ActiveCheckDetection ServerName='http://h'><ActiveCheckCycle Name='C'/><RegistryVariables/></ActiveCheckDetection>", Reason.MissingHPAssetRun, "/ActiveCheckDetection/ActiveCheckCycle/HPAssetRun")]
        [InlineData("<ActiveCheckDetection ServerName='http://h'><ActiveCheckCycle Name='C' Enabled='yes'/><RegistryVariables/></ActiveCheckDetection>", Reason.InvalidCycleEnabled, "/ActiveCheckDetection/ActiveCheckCycle[@Enabled]")]
        [InlineData("<ActiveCheckDetection ServerName='http://h'>" + Cycle + "</ActiveCheckDetection>", Reason.MissingOrMoreThanOneRegistryVariables, "/ActiveCheckDetection/RegistryVariables")]
        [InlineData("<ActiveCheckDetection ServerName='http://h'><Updates><Update Name='a' LocationType='Text' ServerLocation='s' Destination='d' RequireExtract='true'/><Update LocationType='Text'/></Updates>" + Cycle + "<RegistryVariables/></ActiveCheckDetection>", Reason.MissingOrInvalidUpdateName, "/ActiveCheckDetection/Updates/Update[2][@Name]")]
        [InlineData("<ActiveCheckDetection ServerName='http://h'><Updates><Update Name='a' LocationType='Remote' ServerLocation='s' Destination='d' RequireExtract='true'/></Updates>" + Cycle + "<RegistryVariables/></ActiveCheckDetection>", Reason.MissingOrInvalidUpdateLocationType, "/ActiveCheckDetection/Updates/Update[@LocationType]")]
        public void BadMasterConfigurationNamesTheReasonAndXPath(string xml, Reason reason, string xpath)
        {
            // The reason and xpath travel in Data, not in the exception type or message.
            BadMasterConfigurationException ex = Assert.Throws<BadMasterConfigurationException>(() => Parse(xml));

            // Data["reason"] holds the enum value itself, not its text.
            Assert.Equal(reason, ex.Data["reason"]);
            Assert.Equal(xpath, ex.Data["xpath"]);
        }

        [Fact]
        public void OnlyFtpHttpAndHttpsServersAreAccepted()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => Parse("<ActiveCheckDetection ServerName='file:///srv'>" + Cycle + "<RegistryVariables/></ActiveCheckDetection>"));
            // An HPAssetRun Type outside HPAssetRunTypes, here Full, is refused the same way.
            Assert.Throws<ArgumentOutOfRangeException>(() => Parse("<ActiveCheckDetection ServerName='http://h'><ActiveCheckCycle Name='C'><HPAssetRun Type='Full'/></ActiveCheckCycle><RegistryVariables/></ActiveCheckDetection>"));
        }
    }
}
