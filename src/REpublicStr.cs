/*
 * Central table of local folder paths and OSS object keys shared by the installer, the JSON cache
 * and the ribbon code. Local paths are built on _MainLocalDir, which re-checks the disk on every
 * read, while OSS keys are bucket-relative with forward slashes. _ReivtVersion is set at startup
 * and feeds the ribbon XML path. The two path builders map a FileName value plus a user name or
 * tool id to either a local file path or the matching OSS key.
 */
using Autodesk.Revit.DB;
using System;
using System.IO;
using static REStartup.REComputerInfoHelper;
namespace REStartup
{
    /// <summary>
    /// 插件路径
    /// </summary>
    public class REpublicStr
    {
        /// <summary>
        /// 插件存储的主目录
        /// </summary>
        public static string _MainLocalDir { get { return GetMainLocalDir(); } }
        //revit版本
        public static string _ReivtVersion { get; set; }
        //历史存储数据
        public static string _ImagesPath = _MainLocalDir;
        /// <summary>
        /// _ImagesPath and _ProgramsPath are plain fields filled from _MainLocalDir once, at class
        /// initialisation, so unlike the property they keep that first folder choice.
        /// </summary>
        public static string _ProgramsPath = _MainLocalDir;

        /// <summary>
        /// Json数据存储引用
        /// </summary>
        public static string _ToolsOSSJsonOssPath { get { return "toolsjson/toolsjson.json"; } }
        /// <summary>
        /// Each OssPath key pairs with the LocalPath beside it under data/json;
        /// InstallManagecs.GetAllOOSJsonWriterToLocalPath passes each pair together.
        /// </summary>
        public static string _ToolsOSSJsonLocalPath { get { return _MainLocalDir + "/data/json/toolsjson.json"; } }
        public static string _ToolsTestOSSJsonOssPath { get { return "toolsjson/toolstestjson.json"; } }
        public static string _ToolsTestOSSJsonLocalPath { get { return _MainLocalDir + "/data/json/toolstestjson.json"; } }
        public static string _ToolsCollOSSJsonOssPath { get { return "toolsjson/toolscolljson.json"; } }
        public static string _ToolsCollOSSJsonLocalPath { get { return _MainLocalDir + "/data/json/toolscolljson.json"; } }
        public static string _ToolsScoreOSSJsonOssPath { get { return "toolsjson/toolsscorejson.json"; } }
        public static string _ToolsScoreOSSJsonLocalPath { get { return _MainLocalDir + "/data/json/toolsscorejson.json"; } }
        public static string _ToolsReviewsOSSJsonOssPath { get { return "toolsjson/toolsreviewsjson.json"; } }
        public static string _ToolsReviewsOSSJsonLocalPath { get { return _MainLocalDir + "/data/json/toolsreviewsjson.json"; } }
        public static string _ToolsMajorClassOSSJsonOssPath { get { return "toolsjson/toolsmajorclassjson.json"; } }
        public static string _ToolsMajorClassOSSJsonLocalPath { get { return _MainLocalDir + "/data/json/toolsmajorclassjson.json"; } }
        /// <summary>
        /// The banner pair follows the same pattern but sits under otherjson in the bucket.
        /// </summary>
        public static string _HomePageBannerOSSJsonOssPath { get { return "otherjson/homepagebannerjson.json"; } }
        public static string _HomePageBannerClassOSSJsonLocalPath { get { return _MainLocalDir + "/data/json/homepagebannerjson.json"; } }

        /// <summary>
        /// UpdateProgramInstallUnzip uses the zip path and this folder: a zip present at startup
        /// leads to this folder being replaced.
        /// </summary>
        public static string _RevitExternalZipDir { get { return _MainLocalDir + "/revitexternal/"; } }
        public static string _RevitExternalZipPath { get { return _MainLocalDir + "/revitexternal.zip"; } }
        public static string _RevitExternalVersionPath { get { return _MainLocalDir + "/revitexternal/date/reversion.gz"; } }
        /// <summary>
        /// 注册工具时的主dll执行程序地址
        /// </summary>
        public static string _RibbonXmlPath { get { return _MainLocalDir + "/"+ _ReivtVersion + "/xml/RibbonXml.xml"; } }
        /// <summary>
        /// 主程序阿里云存储地址
        /// </summary>
        public static string _RevitExternalOOSPath { get { return "https://packages.example/pack/revitexternal.zip"; } }
        /// <summary>
        /// 获取原始版本程序
        /// </summary>
        public static string _MainDll { get { return _MainLocalDir + "/revitexternal/RevitExternal.dll"; } }
        /// <summary>
        /// 主程序按钮图片
        /// </summary>
        public static string _MainDllImage { get { return _MainLocalDir + "/revitexternal/Image/revitexternalshowimage.jpg"; } }
        /// <summary>
        /// The NewMessage variants sit in the same folders as each base image under a second file
        /// name.
        /// </summary>
        public static string _MainDllImageNewMessage { get { return _MainLocalDir + "/revitexternal/Image/revitexternalshowimagenewmessage.jpg"; } }
        public static string _MainDllLargeImage { get { return _MainLocalDir + "/revitexternal/LargeImage/revitexternalshowimage.jpg"; } }
        public static string _MainDllLargeImageNewMessage { get { return _MainLocalDir + "/revitexternal/LargeImage/revitexternalshowimagenewmessage.jpg"; } }
        public static string _MainDllToolTipImageGifImage { get { return _MainLocalDir + "/revitexternal/ToolTipImageGif/revitexternalshowimage.jpg"; } }
        public static string _MainDllToolTipImageGifNewMessage { get { return _MainLocalDir + "/revitexternal/ToolTipImageGif/revitexternalshowimagenewmessage.jpg"; } }

        public static string _MainDllMyCollectionImage { get { return _MainLocalDir + "/revitexternal/Image/revitexternalmycollectionshowimage.jpg"; } }
        public static string _MainDllMyCollectionLargeImage { get { return _MainLocalDir + "/revitexternal/LargeImage/revitexternalmycollectionshowimage.jpg"; } }
        public static string _MainDllToolTipMyCollectionImageGifImage { get { return _MainLocalDir + "/revitexternal/ToolTipImageGif/revitexternalmycollectionshowimage.jpg"; } }

        public static string servererror { get { return "servererror"; } }


        /// <summary>
        /// 获取当前用户Local刷新数据图片
        /// </summary>
        /// <returns></returns>
        public static string GetUserLocalAndOosPath(FileName fileName, string userName, string localPath, bool trueToOos)
        {
            // trueToOos picks the bucket key; otherwise the local path is passed to
            // RENet.SetFilePath and returned. Only the extension of localPath is kept. For
            // example, User_HeadImage with user "u1" and "a.png" gives _MainLocalDir +
            // "/user/u1/u1_headimage.png" locally and "user/u1/u1_headimage.png" in OSS.
            if (fileName == FileName.User_HeadImage)
            {
                if (!trueToOos)
                {
                    string returnPath = _MainLocalDir + "/user/" + userName + "/" + userName + "_headimage" + Path.GetExtension(localPath);
                    RENet.SetFilePath(returnPath);
                    return returnPath;
                }
                else
                {
                    return "user/" + userName + "/" + userName + "_headimage" + Path.GetExtension(localPath);
                }
            }
            else if (fileName == FileName.User_Authentication)
            {
                if (!trueToOos)
                {
                    string returnPath = _MainLocalDir + "/user/" + userName + "/" + userName + "_authentication" + Path.GetExtension(localPath);
                    RENet.SetFilePath(returnPath);
                    return returnPath;
                }
                else
                {
                    return "user/" + userName + "/" + userName + "_authentication" + Path.GetExtension(localPath);
                }
            }  
            // Any other FileName value returns an empty string without calling SetFilePath.
            return "";
        }

        public static string GetToolLocalAndOosPath(FileName fileName, string toolUid, string localPath, bool trueToOos)
        {
            // Same scheme keyed by tool id under tools/. Image and tip image add a suffix to the
            // id, and the zip uses the id plus the extension.
            if (fileName == FileName.Tool_Image)
            {
                if (!trueToOos)
                {
                    string returnPath = _MainLocalDir + "/tools/" + toolUid + "/" + toolUid + "_toolimage" + Path.GetExtension(localPath);
                    RENet.SetFilePath(returnPath);
                    return returnPath;
                }
                else
                {
                    return "tools/" + toolUid + "/" + toolUid + "_toolimage" + Path.GetExtension(localPath);
                }
            }
            else if (fileName == FileName.Tool_TipImage)
            {
                if (!trueToOos)
                {
                    string returnPath = _MainLocalDir + "/tools/" + toolUid + "/" + toolUid + "_tooltipimage" + Path.GetExtension(localPath);
                    RENet.SetFilePath(returnPath);
                    return returnPath;
                }
                else
                {
                    return "tools/" + toolUid + "/" + toolUid + "_tooltipimage" + Path.GetExtension(localPath);
                }
            }
            else if (fileName == FileName.Tool_ZIP)
            {
                if (!trueToOos)
                {
                    // For example, tool "t1" with "pkg.zip" gives "tools/t1/t1.zip" as the key.
                    string returnPath = _MainLocalDir + "/tools/" + toolUid + "/" + toolUid + Path.GetExtension(localPath);
                    RENet.SetFilePath(returnPath);
                    return returnPath;
                }
                else
                {
                    return "tools/" + toolUid + "/" + toolUid + Path.GetExtension(localPath);
                }
            }
            else if (fileName == FileName.Tool_Buffer)
            {
                if (!trueToOos)
                {
                    // Buffer files keep their full file name and are stored locally under
                    // toolBuffer, which ClearBuffer may delete, while their OSS key stays under
                    // tools/.
                    string returnPath = _MainLocalDir + "/toolBuffer/" + toolUid + "/" + Path.GetFileName(localPath);
                    RENet.SetFilePath(returnPath);
                    return returnPath;
                }
                else
                {
                    return "tools/" + toolUid + "/" + Path.GetFileName(localPath);
                }
            }
            return "";
        }

        /// <summary>
        /// 获取插件存储的主盘符
        /// </summary>
        public static string GetMainLocalDir()
        {
            try
            {
                // Test mode returns its own folder before any disk check.
                if (RESocket.testMode)  return "D:/SOLVAVIA插件宝_主本";
                string mainDir_D = "D:/SOLVAVIA插件宝";
                string mainDir_C = "C:/SOLVAVIA插件宝";
                // The D: folder wins when both exist. When neither exists, the D: path is still
                // returned, and it is not created here.
                if (Directory.Exists(mainDir_D))
                {
                    return mainDir_D;
                }
                else if (Directory.Exists(mainDir_C))
                {
                    return mainDir_C;
                }
                else
                {
                    return mainDir_D;
                }
            }
            catch(Exception e)
            {
                REts.TsNt(e);
                // On an exception a fixed D: path with a different folder name is returned.
                return @"D:\HNCSBIM插件宝";
            }
        }

    }
}
