/*
 * Starts the add-in through Host with its manifest, then checks several startup helpers: the
 * buffer clean-up, path building for tool and user files, and text reading. Each test begins with
 * an empty main folder.
 */
using System.IO;
using Autodesk.Revit;
using Xunit;

namespace REStartup.Tests
{
    public class StartupTests
    {
        public StartupTests() { TestEnvironment.Reset(); }

        [Fact]
        public void Host_StartsTheAddInOfTheManifestAndRunsItsTestCommand()
        {
            // The folder name matches the major part of the version "2021.1", and the XmlTab line
            // in the output shows that this XML is read.
            Directory.CreateDirectory(TestEnvironment.MainDir + "/2021/xml");
            File.WriteAllText(TestEnvironment.MainDir + "/2021/xml/RibbonXml.xml", "<Ribbon><RibbonTab Name=\"XmlTab\"/></Ribbon>");
            string manifest = Path.Combine(TestEnvironment.BinDir, "REStartup.addin");

            string output = TestEnvironment.CaptureConsole(() => Assert.Equal(0, Host.Main(new[] { manifest, "2021.1" })));

            Assert.Contains("OnStartup REStartup.CommandStart: Succeeded", output);
            // Line endings are normalized so that the expected order, fixed tab first and then the
            // XML tab, matches on any platform.
            Assert.Contains("Tab 插件宝\n  Panel 插件宝\nTab XmlTab\n", output.Replace("\r", ""));
            Assert.Contains("Command REStartup.Test: Succeeded", output);
            Assert.Contains("OnShutdown REStartup.CommandStart: Succeeded", output);
            Assert.Equal("2021", REpublicStr._ReivtVersion);
        }

        [Fact]
        public void ClearBuffer_ClearsTheToolBufferOnlyOnDatesEndingInZero()
        {
            string buffer = TestEnvironment.MainDir + "/toolBuffer";
            // Building the local path creates toolBuffer/t7, and the file written there gives the
            // clean-up something to remove.
            File.WriteAllText(REpublicStr.GetToolLocalAndOosPath(FileName.Tool_Buffer, "t7", "t7.zip", false), "x");

            InstallManagecs.ClearBuffer();

            // A GetDateTime value of 20, for example, means the folder must be gone, while 21
            // means it stays.
            Assert.Equal(InstallManagecs.GetDateTime() % 10 != 0, Directory.Exists(buffer));
        }

        [Fact]
        public void ToolAndUserPaths_AreTheLocalPathWithItsFolderMadeOrTheOssKey()
        {
            // False gives the local path and creates its folder, and true gives the bucket key.
            // Image names are built from the id and the type, keeping only the extension of the
            // given name.
            Assert.Equal(TestEnvironment.MainDir + "/toolBuffer/t7/t7.zip", REpublicStr.GetToolLocalAndOosPath(FileName.Tool_Buffer, "t7", "down/t7.zip", false));
            Assert.True(Directory.Exists(TestEnvironment.MainDir + "/toolBuffer/t7"));
            Assert.Equal("tools/t7/t7_toolimage.png", REpublicStr.GetToolLocalAndOosPath(FileName.Tool_Image, "t7", "down/a.png", true));
            Assert.Equal(TestEnvironment.MainDir + "/user/u1/u1_headimage.jpg", REpublicStr.GetUserLocalAndOosPath(FileName.User_HeadImage, "u1", "down/a.jpg", false));
            Assert.True(Directory.Exists(TestEnvironment.MainDir + "/user/u1"));
            Assert.Equal("user/u1/u1_authentication.png", REpublicStr.GetUserLocalAndOosPath(FileName.User_Authentication, "u1", "down/a.png", true));
            // A user type passed to the tool method, or a tool type passed to the user method,
            // gives an empty string.
            Assert.Equal("", REpublicStr.GetToolLocalAndOosPath(FileName.User_HeadImage, "t7", "down/a.png", false));
            Assert.Equal("", REpublicStr.GetUserLocalAndOosPath(FileName.Tool_ZIP, "u1", "down/a.zip", true));
        }

        [Fact]
        public void ReadTxt_GivesTheFilesUtf8TextOrEmptyForAMissingPath()
        {
            string txt = TestEnvironment.MainDir + "/read.txt";
            File.WriteAllText(txt, "插件宝 1\n");

            Assert.Equal("插件宝 1\n", CommandStart.ReadTxt(txt));
            // A missing file gives an empty string instead of an exception.
            Assert.Equal("", CommandStart.ReadTxt(TestEnvironment.MainDir + "/missing.txt"));
        }
    }
}
