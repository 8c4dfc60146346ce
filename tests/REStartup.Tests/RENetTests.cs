/*
 * Tests RENet's recursive folder copy and its file compare and hash helpers on real files under
 * the main folder. Each test starts from an empty main folder.
 */
using System.IO;
using Xunit;

namespace REStartup.Tests
{
    /// <summary>RENet's file helpers.</summary>
    public class RENetTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so Reset runs before every test.
        /// </summary>
        public RENetTests() { TestEnvironment.Reset(); }

        [Fact]
        public void CopyOldLabFilesToNewLab_FailsWhenAFileInASubfolderCannotBeCopied()
        {
            // Absolute, so that Mono maps the backslashes that RENet joins with.
            string main = Path.GetFullPath(TestEnvironment.MainDir);
            string source = main + "/lab";
            Directory.CreateDirectory(source + "/sub");
            File.WriteAllText(source + "/a.txt", "a");
            File.WriteAllText(source + "/sub/b.txt", "b");

            Assert.True(RENet.CopyOldLabFilesToNewLab(source, main + "/copy1"));
            Assert.Equal("b", File.ReadAllText(main + "/copy1/sub/b.txt"));
            // An exclusive lock on one nested file makes that copy fail. The top-level call must
            // then report false, which shows that failures inside subfolders reach the caller.
            using (new FileStream(source + "/sub/b.txt", FileMode.Open, FileAccess.Read, FileShare.None))
                Assert.False(RENet.CopyOldLabFilesToNewLab(source, main + "/copy2"));
        }

        [Fact]
        public void CompareFileAndGetFileHash_ReadAFileThatAnotherReaderHasOpen()
        {
            string path = TestEnvironment.MainDir + "/a.txt";
            string same = TestEnvironment.MainDir + "/same.txt";
            File.WriteAllText(path, "工具");
            File.WriteAllText(same, "工具");
            string hash = RENet.GetFileHash(same);

            // With the file held open under FileShare.Read, CompareFile and GetFileHash must still
            // read it. The expected hash is taken beforehand from an identical file.
            using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                Assert.True(RENet.CompareFile(path, same));
                Assert.Equal(hash, RENet.GetFileHash(path));
            }
        }
    }
}
