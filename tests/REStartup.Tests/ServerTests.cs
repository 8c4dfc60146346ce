/*
 * Runs the code that talks to the server and its object bucket against the local HTTP server that
 * TestEnvironment starts. Bucket objects are files under that server's data folder. Tests seed or
 * delete those files, call the production helpers, and read the results back from the main folder
 * or over HTTP. Some tests change shared server data and put it back afterward.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using Autodesk.Revit.UI;
using Xunit;

namespace REStartup.Tests
{
    /// <summary>The jobs that reach the platform's server and its bucket, against the server stand-in.</summary>
    public class ServerTests
    {
        public ServerTests() { TestEnvironment.Reset(); }

        [Fact]
        public void GetAllOOSJsonWriterToLocalPath_CachesEachObjectEncryptedAndKeepsTheCacheOfAMissingOne()
        {
            // Each object gets JSON holding its own key, so a cache written from the wrong object
            // fails the comparison.
            string[] keys = { "toolsjson/toolsjson.json", "toolsjson/toolstestjson.json", "toolsjson/toolscolljson.json",
                "toolsjson/toolsscorejson.json", "toolsjson/toolsreviewsjson.json", "toolsjson/toolsmajorclassjson.json",
                "otherjson/homepagebannerjson.json" };
            foreach (string key in keys) File.WriteAllText(TestEnvironment.BucketObject(key), "[{\"key\":\"" + key + "\",\"名\":1}]");
            Directory.CreateDirectory(TestEnvironment.MainDir + "/data/json");
            File.WriteAllText(REpublicStr._ToolsOSSJsonLocalPath, "stale");
            string banner = File.ReadAllText(TestEnvironment.BucketObject(keys[6]));
            // The banner object is removed while a local cache for it exists, to show that a
            // missing object leaves its cache unchanged.
            File.Delete(TestEnvironment.BucketObject(keys[6]));
            File.WriteAllText(REpublicStr._HomePageBannerClassOSSJsonLocalPath, "kept");

            InstallManagecs.GetAllOOSJsonWriterToLocalPath();

            // Restored at once so later tests see the full sample bucket.
            File.WriteAllText(TestEnvironment.BucketObject(keys[6]), banner);
            foreach (string key in keys.Take(6))
            {
                // Cached files hold AES hex text. Trim drops trailing whitespace before the text
                // is decrypted back to the bucket's exact content.
                string cached = File.ReadAllText(TestEnvironment.MainDir + "/data/json/" + Path.GetFileName(key)).Trim();
                Assert.Equal(File.ReadAllText(TestEnvironment.BucketObject(key)), RESocket.DecryptStrByAES(cached));
            }
            Assert.Equal("kept", File.ReadAllText(REpublicStr._HomePageBannerClassOSSJsonLocalPath));
        }

        [Fact]
        public void OosBucket_IsFetchedAgainAfterAnAnswerThatLacksAKey()
        {
            string bucket = Path.Combine(TestEnvironment.ServerData, "bucket.json");
            string info = File.ReadAllText(bucket);
            // As at a start of its own: no bucket info kept yet.
            typeof(REObjects).GetField("REOosBucket", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // The server now answers without an access key, which must give null rather than a
            // partly filled object.
            File.WriteAllText(bucket, "{\"endpoint\": \"\", \"bucketName\": \"rebucket\"}");
            try
            {
                Assert.Null(REObjects._REOosBucket);
            }
            finally
            {
                // Restoring in finally keeps the sample data valid for other tests even if the
                // null assertion fails.
                File.WriteAllText(bucket, info);
            }
            // This read must fetch again instead of keeping the incomplete answer.
            Assert.Equal("local-access-key-id", REObjects._REOosBucket.accessKeyId);
        }

        [Fact]
        public void CreateRibbonFixedTab_MarksTheTabWhenTheServerListsThisMacidWithThisVersion()
        {
            // The value set in _ReivtVersion decides the outcome. With 2020 the tab and its panel
            // get a trailing asterisk, and with 2021 the tab keeps the plain name.
            var listed = new UIControlledApplication("2020");
            var unlisted = new UIControlledApplication("2021");

            REpublicStr._ReivtVersion = "2020";
            RibbonHelper.CreateRibbonFixedTab(listed);
            REpublicStr._ReivtVersion = "2021";
            RibbonHelper.CreateRibbonFixedTab(unlisted);

            Assert.Equal(new[] { "插件宝*" }, listed.Tabs);
            Assert.Equal("插件宝*", listed.GetRibbonPanels("插件宝*")[0].Name);
            Assert.Equal(new[] { "插件宝" }, unlisted.Tabs);
        }

        [Fact]
        public void TestNetworkBool_FollowsTheServer()
        {
            // True while the local server runs, false while WithServerDown has it closed.
            Assert.True(RESocket.TestNetworkBool());
            TestEnvironment.WithServerDown(() => Assert.False(RESocket.TestNetworkBool()));
        }

        [Fact]
        public void EncryptStrByAES_IsUndoneByDecryptStrByAES()
        {
            string encrypted = RESocket.EncryptStrByAES("{\"工具\":[1,2]}");

            // The ciphertext is upper-case hex. A short input such as "00" decrypts to an empty
            // string instead of throwing.
            Assert.Matches("^[0-9A-F]+$", encrypted);
            Assert.Equal("{\"工具\":[1,2]}", RESocket.DecryptStrByAES(encrypted));
            Assert.Equal(string.Empty, RESocket.DecryptStrByAES("00"));
        }

        [Fact]
        public void PutObject_UploadsAFileThatGetObjectAndItsUrlGiveBack()
        {
            string upload = TestEnvironment.MainDir + "/upload.txt";
            string download = TestEnvironment.MainDir + "/download.txt";
            File.WriteAllText(upload, "工具 1");

            Assert.True(AliOOS.PutObject("tools/t1/t1.txt", upload));
            Assert.True(AliOOS.GetObject("tools/t1/t1.txt", download));

            Assert.Equal("工具 1", File.ReadAllText(download));
            // The same object is read three ways: a file download, plain HTTP through the URL that
            // GetObjectUrl gives, and a stream.
            Assert.Equal("工具 1", new WebClient { Encoding = System.Text.Encoding.UTF8 }.DownloadString(AliOOS.GetObjectUrl("tools/t1/t1.txt")));
            Assert.Equal("工具 1", new StreamReader(AliOOS.GetOssFileStream("tools/t1/t1.txt")).ReadToEnd());
        }

        [Fact]
        public void FileExistsBool_TellsWhetherTheBucketHoldsTheObject()
        {
            Assert.True(AliOOS.FileExistsBool("toolsjson/toolsjson.json"));
            Assert.False(AliOOS.FileExistsBool("toolsjson/missing.json"));
            Assert.Null(AliOOS.GetObjectUrl("toolsjson/missing.json"));
        }

        [Fact]
        public void GetOssImage_ReadsAPngObject()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(TestEnvironment.BucketObject("images/small.png")));
            // A tiny PNG with one red pixel checks that both size and pixel data survive the round
            // trip.
            using (var image = new Bitmap(3, 2))
            {
                image.SetPixel(1, 1, Color.Red);
                image.Save(TestEnvironment.BucketObject("images/small.png"), ImageFormat.Png);
            }

            using (Bitmap image = AliOOS.GetOssImage("images/small.png"))
            {
                Assert.Equal(new Size(3, 2), image.Size);
                Assert.Equal(Color.Red.ToArgb(), image.GetPixel(1, 1).ToArgb());
            }
        }
    }
}
