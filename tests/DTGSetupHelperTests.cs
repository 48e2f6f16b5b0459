/*
 * Tests for the patch updater and its config path. ConfigFilePathTests compares the static config
 * path with the file beside the loaded library assembly. For each test, PatchUpdateTests builds a
 * fresh sample tree with a shell script and points the environment variables and the current
 * folder into it. The tests then write or delete the patch list, call RunDTM500Patch and check the
 * INI file, the registry, the driver files, the type libraries and the log. Dispose leaves the
 * tree and deletes it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using Xunit;

namespace DRAVEVIO.DTM500.Library.Tests
{
    public class ConfigFilePathTests
    {
        [Fact]
        public void ConfigFilePath_IsTheConfigFileBesideTheLoadedDll()
        {
            // Assembly.Location is where the runner actually loaded the DLL, so the expected path
            // holds in any output folder.
            string dll = typeof(DTGSetupHelper).Assembly.Location;

            // ABBDTM500Config.xml is CONFIG_FILE_NAME.
            Assert.Equal(Path.Combine(Path.GetDirectoryName(dll), "ABBDTM500Config.xml"), DTGSetupHelper.configFilePath);
        }
    }

    /// <summary>
    /// Each test lays the sample out with example/layout.sh in a new folder and points windir,
    /// ProgramFiles, TEMP and the current folder into it, as example/run.sh does.
    /// </summary>
    public class PatchUpdateTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new class instance per test, so each test gets its own random folder under
        /// the temp path.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string iniFile, logFile, drivers, originalIni;

        public PatchUpdateTests()
        {
            Directory.CreateDirectory(root);
            // The script path climbs four folders up from the test binaries, so it depends on the
            // build output layout.
            string layout = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../example/layout.sh");
            using (Process process = Process.Start(new ProcessStartInfo("bash", "\"" + layout + "\" \"" + root + "\"") { UseShellExecute = false }))
            {
                process.WaitForExit();
                // A failed layout stops the test here, before anything is patched.
                Assert.Equal(0, process.ExitCode);
            }

            Environment.SetEnvironmentVariable(Constants.WINDOWS_FOLDER, root + "/windir");
            Environment.SetEnvironmentVariable(Constants.PROGRAM_FILES, root + "/ProgramFiles");
            Environment.SetEnvironmentVariable(Constants.TEMP_FOLDER, root + "/TEMP");
            // The patch list is a relative path, so both the helper and WritePatchList resolve it
            // against this Library folder.
            Environment.CurrentDirectory = root + "/Library";

            iniFile = root + "/ProgramFiles" + Constants.INSTALLEDLOC + Constants.DTM_INFO_INI_FILE;
            logFile = root + "/windir/Debug/" + Constants.PATCH_LOG_FILE;
            drivers = root + "/Library/Drivers/FEX300/";
            // This snapshot lets AssertNothingPatched compare the INI text byte for byte.
            originalIni = File.ReadAllText(iniFile);
        }

        public void Dispose()
        {
            // Moves out of the tree first, so the process is not left in a deleted folder.
            Environment.CurrentDirectory = Path.GetTempPath();
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Only the name and the version vary; every entry uses the same patch script, driver
        /// folder and driver names.
        /// </summary>
        private static string Entry(string name, string version)
        {
            return "<DTM><Name>" + name + "</Name><PatchFile>FEX300Patch.sh</PatchFile><Version>" + version +
                   "</Version><DriverFolder>\\FEX300\\</DriverFolder><StartAlwViewName>FEX300StartAlwView</StartAlwViewName>" +
                   "<DTMDriverName>FEX300DTM</DTMDriverName></DTM>";
        }

        private static void WritePatchList(params string[] entries)
        {
            // Overwrites the patch list that the layout script put there.
            File.WriteAllText(Constants.XML_FILE_NAME, "<DTM500PatchInfo>" + String.Concat(entries) + "</DTM500PatchInfo>");
        }

        /// <summary>
        /// Checks the three places a patch leaves a trace: INI text, the DTM DLL's reported
        /// version, and an "Installing Patch" log line.
        /// </summary>
        private void AssertNothingPatched()
        {
            Assert.Equal(originalIni, File.ReadAllText(iniFile));
            Assert.Equal("FEX300DTM 1.0.0.0", File.ReadAllText(drivers + "FEX300DTM.dll").Trim());
            Assert.DoesNotContain("Installing Patch", File.ReadAllText(logFile));
        }

        [Fact]
        public void RunDTM500Patch_PatchesTheOlderEntryOnce()
        {
            // The false argument stops DeleteSubKeyTree throwing when the key is absent, so each
            // test starts without a stored version.
            Registry.LocalMachine.DeleteSubKeyTree(Constants.FEX300_REG_ENTRY, false);

            Assert.True(new DTGSetupHelper().RunDTM500Patch());

            INIFileSection fex300 = new INIFile(iniFile).GetSection(Constants.FEX300_SECTION);
            // The second and third keys of the section both hold the new version.
            Assert.Equal("1.1.0.0", fex300.Keys[1].Value);
            Assert.Equal("1.1.0.0", fex300.Keys[2].Value);
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Constants.FEX300_REG_ENTRY))
                Assert.Equal("1.1.0.0", key.GetValue(Constants.REG_KEYNAME));
            foreach (string driver in new[] { "FEX300DTM", "FEX300StartAlwView" })
            {
                Assert.Equal(driver + " 1.1.0.0", File.ReadAllText(drivers + driver + ".dll").Trim());
                Assert.True(File.Exists(drivers + driver + Constants.TLB_EXTENSION));
                // After the run, neither driver may have a folder under the GAC path in windir.
                Assert.False(Directory.Exists(root + "/windir/assembly/GAC_MSIL/" + driver));
            }
            string log = File.ReadAllText(logFile);
            Assert.Contains("RunDTM500Patch() - DRAVEVIO DTM500 Started Patch Update", log);
            Assert.DoesNotContain("Exception", log);

            string patchedIni = File.ReadAllText(iniFile);
            // Runs again with the same patch list, now that the installed version is already
            // 1.1.0.0.
            new DTGSetupHelper().RunDTM500Patch();

            Assert.Equal(patchedIni, File.ReadAllText(iniFile));
            // The log is appended across runs, so exactly one match means the second run installed
            // nothing.
            Assert.Single(Regex.Matches(File.ReadAllText(logFile), "Installing Patch"));
        }

        [Fact]
        public void RunDTM500Patch_FailedPatch_KeepsTheInstalledVersion()
        {
            Registry.LocalMachine.DeleteSubKeyTree(Constants.FEX300_REG_ENTRY, false);
            // Replaces the installed patch script with one that exits with 1.
            File.WriteAllText(root + "/ProgramFiles" + Constants.INSTALLEDLOC + Constants.LIBRARY_FOLDER + "/FEX300Patch.sh", "#!/bin/sh\nexit 1\n");

            new DTGSetupHelper().RunDTM500Patch();

            Assert.Equal(originalIni, File.ReadAllText(iniFile));
            // OpenSubKey returns null when the key does not exist, so no version was stored.
            Assert.Null(Registry.LocalMachine.OpenSubKey(Constants.FEX300_REG_ENTRY));
            Assert.Contains("Patch failed for " + Constants.FEX300_SECTION, File.ReadAllText(logFile));
        }

        [Fact]
        public void RunDTM500Patch_WithoutPatchList_ChangesNothingAndLogMessageToFileAppends()
        {
            File.Delete(Constants.XML_FILE_NAME);
            DTGSetupHelper helper = new DTGSetupHelper();

            // A missing patch list still counts as success.
            Assert.True(helper.RunDTM500Patch());
            helper.LogMessageToFile("after the run");

            AssertNothingPatched();
            string[] log = File.ReadAllLines(logFile);
            // The first two lines come from the run, and the message written afterwards is
            // appended as the last line with the component name as prefix.
            Assert.EndsWith("Started Patch Update", log[0]);
            Assert.EndsWith("No DTMPatchInfo.xml found", log[1]);
            Assert.EndsWith(": " + Constants.COMPONENT_NAME + " : after the run", log[log.Length - 1]);
        }

        [Fact]
        public void RunDTM500Patch_SkipsEntriesNotInstalledOrWithoutSection()
        {
            // Neither entry patches anything; each is logged as needing no patch.
            WritePatchList(Entry("DTMNotInstalled", "3.1.0.0"), Entry("DTMNoSection", "9.0.0.0"));

            new DTGSetupHelper().RunDTM500Patch();

            AssertNothingPatched();
            Assert.Contains("No Patch is required for DTMNotInstalled", File.ReadAllText(logFile));
            Assert.Contains("No Patch is required for DTMNoSection", File.ReadAllText(logFile));
        }

        [Fact]
        public void RunDTM500Patch_MalformedVersion_IsLoggedAndStopsBeforeLaterEntries()
        {
            // The version "2.x" cannot be parsed. The run still returns true, but the FEX300 entry
            // after it, which the first test shows would be patched, is never reached.
            WritePatchList(Entry("DTMCurrent", "2.x"), Entry(Constants.FEX300_SECTION, "1.1.0.0"));

            Assert.True(new DTGSetupHelper().RunDTM500Patch());

            AssertNothingPatched();
            Assert.Contains("RunDTM500Patch : Exception found", File.ReadAllText(logFile));
        }
    }
}
