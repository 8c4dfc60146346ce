/*
 * Registers as the Revit external application. On startup it records the running Revit version,
 * runs the InstallManagecs maintenance steps and then builds the ribbon. The version must be
 * stored first, because the ribbon XML path built here and REpublicStr._RibbonXmlPath both depend
 * on it. The update, JSON refresh and buffer cleanup steps each catch their own errors, so startup
 * still reaches the ribbon calls when they fail. Shutdown does nothing.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using REStartup;
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Windows;
using static REStartup.REComputerInfoHelper;
using static REStartup.REObjects;
using static REStartup.RESocket;

namespace REStartup
{
    /// <summary>
    /// 启动命令，程序初始化
    /// </summary>    
    [Transaction(TransactionMode.Manual)]
    public class CommandStart : IExternalApplication
    {

        /// <summary>
        /// 初始加载插件
        /// </summary>
        public Result OnStartup(UIControlledApplication application)
        {
            // Stored in shared static state so REpublicStr can build version-specific paths later.
            REpublicStr._ReivtVersion= GetRevitVersionNumber(application);
            // 创建工具集科技选项卡
            string xmlpath = "D:/SOLVAVIA插件宝/2017/xml/RibbonXml.xml";
            // Every "2017" in the template path is replaced, so running under version "2021" gives
            // a path ending in /2021/xml/RibbonXml.xml.
            xmlpath = xmlpath.Replace("2017", REpublicStr._ReivtVersion);
            //获取并更新主执行程序
            InstallManagecs.UpdateProgramInstallUnzip();
            //获取并存储Json数据
            InstallManagecs.GetAllOOSJsonWriterToLocalPath();
            //清理缓存（日期尾数为0时执行）
            InstallManagecs.ClearBuffer();
            // The fixed tab is created before the XML-defined ribbon is read from xmlpath.
            RibbonHelper.CreateRibbonFixedTab(application);
            RibbonHelper.CreateRibbon(application, xmlpath);
            
            return Result.Succeeded;
        }

        /// <summary>
        /// 关闭插件
        /// </summary>
        public Result OnShutdown(UIControlledApplication application)
        {

            return Result.Succeeded;
        }


        /// <summary>
        /// 获取Revit版本号
        /// </summary>
        /// <param name="uiapp"></param>
        /// <returns></returns>
        public static string GetRevitVersionNumber(UIControlledApplication uiapp)
        {
            // Keeps only the first four characters of VersionNumber; a value shorter than four
            // characters throws IndexOutOfRangeException.
            string revitVersionNumber = uiapp.ControlledApplication.VersionNumber;
            string revitVersionNumberStr = "";
            for (int i = 0; i < 4; i++)
            {
                revitVersionNumberStr = revitVersionNumberStr + revitVersionNumber[i];
            }
            return revitVersionNumberStr;
        }


        /// <summary>
        /// 获取Revit版本号
        /// </summary>
        /// <param name="uiapp"></param>
        /// <returns></returns>
        public static string GetRevitVersionNumber(UIApplication uiapp)
        {
            // Same four-character truncation as the overload above, reached through a
            // UIApplication so commands can call it.
            string revitVersionNumber = uiapp.Application.VersionNumber;
            string revitVersionNumberStr = "";
            for (int i = 0; i < 4; i++)
            {
                revitVersionNumberStr = revitVersionNumberStr + revitVersionNumber[i];
            }
            return revitVersionNumberStr;
        }



        /// <summary>
        /// 提示工具类
        /// </summary>
        /// <param name="obj"></param>
        private static void Ts(object obj)

        {
            //提示框提示
            TaskDialog.Show("提示", obj.ToString());
        }

        /// <summary>
        /// 读取TXT文件（有路径的）
        /// </summary>
        /// <param name="txtPath"></param>
        /// <returns></returns>
        public static string ReadTxt(string txtPath)
        {
            //读取文件内容
            string readResult = "";
            //判断文件路径是否存在
            if (System.IO.File.Exists(txtPath))
            {
                readResult = System.IO.File.ReadAllText(txtPath);
                // Encoding to UTF-8 bytes and decoding them again leaves ordinary text as
                // ReadAllText returned it; a missing file gives an empty string.
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(readResult);
                readResult = System.Text.Encoding.UTF8.GetString(bytes);
            }
            return readResult;
        }
    }
}
