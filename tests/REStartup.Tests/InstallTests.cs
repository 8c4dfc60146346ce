using System.IO;
using System.IO.Compression;
using Xunit;

namespace REStartup.Tests
{
    public class InstallTests
    {
        public InstallTests() { TestEnvironment.Reset(); }

        private static void WriteUpdateZip(string path, string dllText)
        {
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            using (var writer = new StreamWriter(zip.CreateEntry("revitexternal/RevitExternal.dll").Open()))
                writer.Write(dllText);
        }

        [Fact]
        public void UpdateProgramInstallUnzip_InstallsTheDownloadedZipAndDeletesIt()
        {
            Directory.CreateDirectory(REpublicStr._RevitExternalZipDir);
            File.WriteAllText(REpublicStr._RevitExternalZipDir + "old.dll", "old");
            WriteUpdateZip(REpublicStr._RevitExternalZipPath, "new");

            Assert.True(InstallManagecs.UpdateProgramInstallUnzip());

            Assert.Equal("new", File.ReadAllText(REpublicStr._MainDll));
            Assert.False(File.Exists(REpublicStr._RevitExternalZipDir + "old.dll"));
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
        public void UpdateProgramInstallUnzip_KeepsTheOldProgramWhileTheZipIsInUse()
        {
            Directory.CreateDirectory(REpublicStr._RevitExternalZipDir);
            File.WriteAllText(REpublicStr._MainDll, "old");
            WriteUpdateZip(REpublicStr._RevitExternalZipPath, "new");

            using (new FileStream(REpublicStr._RevitExternalZipPath, FileMode.Open, FileAccess.Read, FileShare.None))
                Assert.False(InstallManagecs.UpdateProgramInstallUnzip());

            Assert.Equal("old", File.ReadAllText(REpublicStr._MainDll));
            Assert.True(File.Exists(REpublicStr._RevitExternalZipPath));
        }
    }
}
