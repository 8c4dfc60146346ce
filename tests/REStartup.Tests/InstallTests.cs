/*
 * Runs InstallManagecs.UpdateProgramInstallUnzip on files at REpublicStr's paths. A good zip
 * replaces the installed program and is deleted, and a corrupt zip is deleted with a false result.
 * A file held open keeps both the old program and the zip.
 */
using System.IO;
using System.IO.Compression;
using Xunit;

namespace REStartup.Tests
{
    public class InstallTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts after
        /// TestEnvironment.Reset.
        /// </summary>
        public InstallTests() { TestEnvironment.Reset(); }

        private static void WriteUpdateZip(string path, string dllText)
        {
            // This entry must land on REpublicStr._MainDll when unzipped, since the first test
            // reads the new text there.
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            using (var writer = new StreamWriter(zip.CreateEntry("revitexternal/RevitExternal.dll").Open()))
                writer.Write(dllText);
        }

        /// <summary>An installed program: revitexternal/ with its dll and a file in its Image/ subfolder.</summary>
        private static void WriteOldProgram()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(REpublicStr._MainDllImage));
            File.WriteAllText(REpublicStr._MainDll, "old");
            File.WriteAllText(REpublicStr._MainDllImage, "old image");
        }

        [Fact]
        public void UpdateProgramInstallUnzip_InstallsTheDownloadedZipOverTheOldProgramAndDeletesIt()
        {
            WriteOldProgram();
            // A file the zip doesn't hold, so its removal shows the old program is cleared, not
            // just overwritten.
            File.WriteAllText(REpublicStr._RevitExternalZipDir + "old.dll", "old");
            WriteUpdateZip(REpublicStr._RevitExternalZipPath, "new");

            Assert.True(InstallManagecs.UpdateProgramInstallUnzip());

            Assert.Equal("new", File.ReadAllText(REpublicStr._MainDll));
            Assert.False(File.Exists(REpublicStr._RevitExternalZipDir + "old.dll"));
            Assert.False(File.Exists(REpublicStr._MainDllImage));
            Assert.False(File.Exists(REpublicStr._RevitExternalZipPath));
        }

        [Fact]
        public void UpdateProgramInstallUnzip_DeletesACorruptZip()
        {
            File.WriteAllText(REpublicStr._RevitExternalZipPath, "not a zip");

            Assert.False(InstallManagecs.UpdateProgramInstallUnzip());
            Assert.False(File.Exists(REpublicStr._RevitExternalZipPath));
        }

        [Fact]
        public void UpdateProgramInstallUnzip_KeepsTheOldProgramWhileOneOfItsFilesIsInUse()
        {
            WriteOldProgram();
            WriteUpdateZip(REpublicStr._RevitExternalZipPath, "new");

            // Held with FileShare.None throughout the call, which must make the install fail.
            using (new FileStream(REpublicStr._MainDllImage, FileMode.Open, FileAccess.Read, FileShare.None))
                Assert.False(InstallManagecs.UpdateProgramInstallUnzip());

            Assert.Equal("old", File.ReadAllText(REpublicStr._MainDll));
            Assert.True(File.Exists(REpublicStr._RevitExternalZipPath));
        }
    }
}
