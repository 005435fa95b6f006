/*
 * Runs whole updates through UpdateManager against a local UpdateServer, then checks the extracted
 * files, registry versions and ACLM.config entries. Each test gets a fresh instance, so the
 * constructor resets the test folders and registry, records the CPSS home, and writes a
 * Master.config that points at this instance's server. Run mimics a caller: it creates the running
 * semaphore, subscribes to the events, starts the update and waits for the semaphore to go.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Microsoft.Win32;
using Xunit;

using IXVEVO.ActiveCheckLocalMode.Ccl;
using IXVEVO.ActiveCheckLocalMode.UpdateEngine;

namespace IXVEVO.ActiveCheckLocalMode.Tests
{
    public class UpdateManagerTests : IDisposable
    {
        /// <summary>
        /// HPAsset keeps its version under its own key, apart from ActiveCheck's values.
        /// </summary>
        const string HPAssetKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\MellaDor\CPSS\HPAsset";
        /// <summary>
        /// Disposed after each test, so no server outlives its test.
        /// </summary>
        readonly UpdateServer server = new UpdateServer();
        /// <summary>
        /// Written by the update thread; tests read it only after Run has finished waiting.
        /// </summary>
        readonly List<ACLMProgressChangedEventArgs> progress = new List<ACLMProgressChangedEventArgs>();
        /// <summary>
        /// The same location as ACLMRunningSemFileConstant once ProgramFiles points at the test
        /// folder.
        /// </summary>
        readonly string semFile = Path.Combine(TestEnvironment.AclmHome, "ACLMRunning.sem");
        /// <summary>
        /// Set by the completed handler on the update thread, and asserted non-null at the end of
        /// Run.
        /// </summary>
        ACLMCompletedEventArgs completed;

        public UpdateManagerTests()
        {
            TestEnvironment.Reset();
            // Stores the test CPSS home as InstallDir under the CPSS key, so lookups of that value
            // find the temp folder.
            Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\MellaDor\CPSS", "InstallDir", TestEnvironment.CpssHome);
            WriteMasterConfig(server.Address);
        }

        public void Dispose()
        {
            server.Dispose();
        }

        static void WriteMasterConfig(string serverName)
        {
            // The sample config sits one folder above the served files. Its fixed server address
            // is replaced with the one passed in.
            string sample = File.ReadAllText(Path.Combine(UpdateServer.Folder, "../Master.config"));
            File.WriteAllText(Path.Combine(TestEnvironment.AclmHome, "Master.config"), sample.Replace("http://127.0.0.1:8000", serverName));
        }

        static string Home(string path)
        {
            return Path.Combine(TestEnvironment.CpssHome, path);
        }

        static string Reg(string key, string name)
        {
            // Registry.GetValue returns null when the key or the value is missing, which the
            // unreachable-server test relies on.
            return (string)Registry.GetValue(key, name, null);
        }

        static string ConfigVersion(string key)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Home("ActiveCheck/ACLM.config"));
            // Throws if ACLM.config lacks the VersionInfo entry, so a missing version fails the
            // test.
            return doc.DocumentElement.SelectSingleNode("VersionInfo/" + key).InnerText;
        }

        /// <summary>
        /// Runs an update through UpdateManager as a caller does and waits until it has released the running semaphore.
        /// </summary>
        void Run(bool app, Action<ACLMProgressChangedEventArgs> onProgress = null)
        {
            // The caller owns the semaphore, and the update removes it when done. Without it, the
            // wait loop below would return at once.
            File.WriteAllText(semFile, "");
            UpdateManager manager = new UpdateManager();
            EventHandler<ACLMProgressChangedEventArgs> progressHandler = delegate(object sender, ACLMProgressChangedEventArgs e)
            {
                progress.Add(e);
                if (onProgress != null)
                {
                    onProgress(e);
                }
            };
            EventHandler<ACLMCompletedEventArgs> completedHandler = delegate(object sender, ACLMCompletedEventArgs e)
            {
                completed = e;
            };
            // Handlers are attached before the update starts, because events fire on the new
            // thread straight away.
            if (app)
            {
                manager.UpdateAppProgressChanged += progressHandler;
                manager.UpdateAppCompleted += completedHandler;
                manager.UpdateApp();
            }
            else
            {
                manager.UpdateObjProgressChanged += progressHandler;
                manager.UpdateObjCompleted += completedHandler;
                manager.UpdateObject();
            }
            // Polls every 100 ms, for at most 600 × 100 ms = 60 s.
            for (int i = 0; i < 600 && File.Exists(semFile); i++)
            {
                Thread.Sleep(100);
            }
            Assert.False(File.Exists(semFile), "the update did not release the running semaphore");
            // The completed event must already have fired by the time the semaphore is gone.
            Assert.NotNull(completed);
        }

        [Fact]
        public void AppUpdateExtractsNewerPackagesAndRecordsTheirVersions()
        {
            // Nothing is installed yet, so every app package counts as newer and is installed.
            Run(true);

            Assert.Null(completed.Error);
            Assert.False(completed.Cancelled);
            Assert.Equal(100, progress.Max(p => p.ProgressPercentage));
            Assert.Equal("ActiveCheck Local Mode core 2.0.0.0\n", File.ReadAllText(Home("ActiveCheck/HPActiveCheck.txt")));
            Assert.True(File.Exists(Home("HPAsset/HPAsset.txt")));
            // The downloaded zip is removed after extraction.
            Assert.False(File.Exists(Home("ActiveCheck/HPActiveCheck.zip")));
            // An app update leaves the Objects folder alone.
            Assert.False(Directory.Exists(Home("ActiveCheck/Objects")));
            Assert.Equal("2.0.0.0", Reg(TestEnvironment.ActiveCheckKey, "ActiveCheckVersion"));
            Assert.Equal("2.0.0.0", Reg(HPAssetKey, "Version"));
            Assert.Equal("2.0.0.0", ConfigVersion("ActiveCheck"));
            Assert.Equal("2.0.0.0", ConfigVersion("HPAsset"));
        }

        [Fact]
        public void ObjectUpdateFetchesTheExclusionListAndExtractsTheZipAndCabObjectsOfGeneralUpdatesAndEnabledCycles()
        {
            // The Network cycle is disabled, so its object is never fetched (checked at 849).
            Run(false);

            Assert.Null(completed.Error);
            Assert.Equal(100, progress.Max(p => p.ProgressPercentage));
            Assert.True(File.Exists(Home("ActiveCheck/FilteredObjects.xml")));
            Assert.True(File.Exists(Home("ActiveCheck/Objects/Registry.obj")));
            Assert.True(File.Exists(Home("ActiveCheck/Objects/Storage.obj")));
            Assert.False(File.Exists(Home("ActiveCheck/Objects/Network.obj")));
            Assert.False(File.Exists(Home("ActiveCheck/Objects/Registry.zip")));
            // The cab object's files are extracted, and the cab itself is removed (checked at
            // 853).
            Assert.Equal("boolean object 2.0.0.0\n", File.ReadAllText(Home("ActiveCheck/Objects/boolean.obj")));
            Assert.Equal("boolean object notes\n", File.ReadAllText(Home("ActiveCheck/Objects/boolean.txt")));
            Assert.False(File.Exists(Home("ActiveCheck/Objects/boolean.cab")));
            Assert.False(File.Exists(Home("ActiveCheck/HPActiveCheck.txt")));
            Assert.Equal("2.0.0.0", Reg(TestEnvironment.ActiveCheckKey, "Object_Version"));
            // Values such as ObjectsPresent are stored as strings.
            Assert.Equal("true", Reg(TestEnvironment.ActiveCheckKey, "ObjectsPresent"));
            Assert.Equal("2.0.0.0", Reg(TestEnvironment.ActiveCheckKey, "Exclusion_List"));
            Assert.Equal("2.0.0.0", ConfigVersion("Object"));
        }

        [Fact]
        public void UpToDateComponentsAreNotDownloaded()
        {
            // Equal to the served version, so IsGreaterVersion gives false.
            Registry.SetValue(TestEnvironment.ActiveCheckKey, "ActiveCheckVersion", "2.0.0.0");
            Registry.SetValue(HPAssetKey, "Version", "2.0.0.10");

            Run(true);

            Assert.Null(completed.Error);
            // One up-to-date message for each of the two components.
            Assert.Equal(2, progress.Count(p => p.Details.Contains("is already up-to-date.")));
            Assert.False(File.Exists(Home("ActiveCheck/HPActiveCheck.txt")));
            Assert.False(Directory.Exists(Home("HPAsset")));
            Assert.Equal("2.0.0.10", Reg(HPAssetKey, "Version"));
        }

        [Fact]
        public void AnUnreachableServerChangesNothing()
        {
            // Nothing listens on a free port, so the connection check fails before any step
            // starts.
            WriteMasterConfig("http://127.0.0.1:" + UpdateServer.FreePort());

            Run(true);

            Assert.Null(completed.Error);
            Assert.False(completed.Cancelled);
            // No progress is reported before the connection check.
            Assert.Empty(progress);
            Assert.Null(Reg(TestEnvironment.ActiveCheckKey, "ActiveCheckVersion"));
            Assert.False(File.Exists(Home("ActiveCheck/HPActiveCheck.txt")));
            // The log is in the CPSS home, where LogHelper writes it.
            Assert.Contains("Connection to ACLM online server cannot be established.", File.ReadAllText(Home("ACLM.log")));
        }

        /// <summary>
        /// One case cancels part-way through; the other fails on a package that is not a zip. Both
        /// must leave the earlier install as it was.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ACancelOrAFailedStepRestoresFilesAndVersionsFromTheBackup(bool cancel)
        {
            // The state the update must restore: version 1.5 in the file, ACLM.config and the
            // registry.
            File.WriteAllText(Home("ActiveCheck/HPActiveCheck.txt"), "1.5");
            File.WriteAllText(Home("ActiveCheck/ACLM.config"), "<configuration><VersionInfo><ActiveCheck>1.5.0.0</ActiveCheck></VersionInfo></configuration>");
            Registry.SetValue(TestEnvironment.ActiveCheckKey, "ActiveCheckVersion", "1.5.0.0");
            if (!cancel)
            {
                // HPActiveCheck.zip is extracted, then HPAsset.zip turns out not to be a zip.
                server.Replaced["hpapps/onlineDiag/App/HPAsset.zip"] = new byte[] { 1, 2, 3 };
            }

            // HPActiveCheck.zip is in place when HPAsset.zip starts downloading: cancel then.
            Run(true, delegate(ACLMProgressChangedEventArgs e)
            {
                // The handler runs on the update thread, so the Cancel flag is set while the
                // update is still running.
                if (cancel && e.Details.Contains("HPAsset.zip"))
                {
                    Registry.SetValue(TestEnvironment.ActiveCheckKey, "Cancel", "true");
                }
            });

            // Only the cancel case reports Cancelled.
            Assert.Equal(cancel, completed.Cancelled);
            // A failed step reports its exception as Error, while a cancel reports none.
            Assert.Equal(cancel, completed.Error == null);
            Assert.Equal("1.5", File.ReadAllText(Home("ActiveCheck/HPActiveCheck.txt")));
            Assert.Equal("1.5.0.0", Reg(TestEnvironment.ActiveCheckKey, "ActiveCheckVersion"));
            Assert.Equal("1.5.0.0", ConfigVersion("ActiveCheck"));
            Assert.False(File.Exists(Home("HPAsset/HPAsset.txt")));
            // After the failed extraction the downloaded HPAsset.zip is still there; in the cancel
            // case it was never fetched.
            Assert.Equal(!cancel, File.Exists(Home("HPAsset/HPAsset.zip")));
            // No ACLM/ACLM.zip is left under the test TEMP folder after either case.
            Assert.False(File.Exists(Path.Combine(TestEnvironment.Temp, "ACLM/ACLM.zip")));
        }
    }
}
