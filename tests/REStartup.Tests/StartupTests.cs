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
            Directory.CreateDirectory(TestEnvironment.MainDir + "/2021/xml");
            File.WriteAllText(TestEnvironment.MainDir + "/2021/xml/RibbonXml.xml", "<Ribbon><RibbonTab Name=\"XmlTab\"/></Ribbon>");
            string manifest = Path.Combine(TestEnvironment.BinDir, "REStartup.addin");

            string output = TestEnvironment.CaptureConsole(() => Assert.Equal(0, Host.Main(new[] { manifest, "2021.1" })));

            Assert.Contains("OnStartup REStartup.CommandStart: Succeeded", output);
            Assert.Contains("Tab 插件宝\n  Panel 插件宝\nTab XmlTab\n", output.Replace("\r", ""));
            Assert.Contains("Command REStartup.Test: Succeeded", output);
            Assert.Contains("OnShutdown REStartup.CommandStart: Succeeded", output);
            Assert.Equal("2021", REpublicStr._ReivtVersion);
        }

        [Fact]
        public void ClearBuffer_ClearsTheToolBufferOnlyOnDatesEndingInZero()
        {
            string buffer = TestEnvironment.MainDir + "/toolBuffer";
            Directory.CreateDirectory(buffer);
            File.WriteAllText(buffer + "/tool.zip", "x");

            InstallManagecs.ClearBuffer();

            Assert.Equal(InstallManagecs.GetDateTime() % 10 != 0, Directory.Exists(buffer));
        }
    }
}
