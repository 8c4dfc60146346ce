/*
 * Runs startup maintenance on the plugin's local folder. It installs a previously downloaded
 * program package, caches remote JSON files locally and periodically deletes the tool buffer. The
 * install step acts only when a zip already sits at REpublicStr._RevitExternalZipPath. It first
 * checks that no extracted file and not the zip itself is held open, and that the zip opens as an
 * archive. Then it replaces the old extraction and deletes the zip. IsFileInUse and
 * GetPathAllFiles serve both the install and the cleanup, and each public step reports failure by
 * returning false or by doing nothing rather than throwing.
 */
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Diagnostics.Eventing.Reader;
using Microsoft.Win32;
using static REStartup.REComputerInfoHelper;
using static REStartup.REObjects;
using static REStartup.RESocket;
using static REStartup.RENet;

namespace REStartup
{
    /// <summary>
    /// Stateless static helpers; all folders and keys come from REpublicStr.
    /// </summary>
    public static class InstallManagecs
    {


        #region 主界面执行程序自动安装
        /// <summary>
        /// 比较本地与oos的安装包版本更新程序(如果为false就执行上一个程序)
        /// </summary>
        /// <returns></returns>
        public static bool UpdateProgramInstallUnzip()
        {
            // Returns true both when no zip is waiting and after a full install. False means a
            // check stopped the install or extraction failed after the old folder was removed.
            try
            {
                //OSS地址和本地存储地址
                string ossZipPath = REpublicStr._RevitExternalOOSPath;
                string zipDir = REpublicStr._RevitExternalZipDir;
                string localZipPath = REpublicStr._RevitExternalZipPath;
                //本地存在下载好的Zip包时就更新,没有时就只运行没更新的程序
                if (File.Exists(localZipPath))
                {
                    //之前生成的文件夹如果有文件已经被打开那么就不跟新了下次再更新也放在主文件夹
                    if (Directory.Exists(REpublicStr._RevitExternalZipDir))
                    {
                        // An open file under the current extraction means it cannot be replaced
                        // now. The zip is kept, so the next start tries again. If GetPathAllFiles
                        // returns null, the foreach throws and the outer catch returns false.
                        List<string> fileList = GetPathAllFiles(REpublicStr._RevitExternalZipDir);
                        foreach (string filePath in fileList)
                        {
                            try
                            {
                                if (File.Exists(filePath))
                                    if (IsFileInUse(filePath))
                                    {
                                        return false;
                                    }
                            }
                            catch
                            {
                                return false;
                            }

                        }
                    }
                    //拿到下载好的Zip包
                    try
                    {
                        // A zip still held open elsewhere is left in place for a later start.
                        if (File.Exists(localZipPath))
                            if (IsFileInUse(localZipPath))
                            {
                                return false;
                            }
                    }
                    catch
                    {
                        return false;
                    }

                    //判断文件是否通过压缩包的验证
                    try
                    {
                        // Opening the archive only validates it; a file that is not a readable zip
                        // is deleted, so later starts do not stop on it again.
                        System.IO.Compression.ZipArchive archive = ZipFile.OpenRead(localZipPath);
                        archive.Dispose();
                    }
                    catch
                    {
                        //验证操作，如果无法打开Zip文件就直接返回false并且删除zip文件
                        if (File.Exists(localZipPath))
                        {
                            File.Delete(localZipPath);
                        }  
                        
                            return false;
                    }

              

                    //如果还存在已运行的旧版本程序那么就不更新,没有则更新
                    if (Directory.Exists(zipDir))
                    {
                        // ZipFile.ExtractToDirectory throws when a target file already exists, so
                        // the previous extraction is removed first; the in-use scan above is what
                        // lets this delete run on unlocked files.
                        Directory.Delete(zipDir, true);
                    }

                    //判断解压结果，如果有错误那么就不跟新
                    if (!ZIPUnzipFile(localZipPath, REpublicStr._MainLocalDir))
                    {
                        return false;
                    }

                    //删除压缩包
                    if (File.Exists(localZipPath))
                    {
                        // Removing the zip marks the install as done; later starts find no zip and
                        // return true straight away.
                        File.Delete(localZipPath);
                    }

                    //更新程序完成，返回解压结果
                    return true;
                }
                else
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// 判断文件是否被占用(appdomain安全)
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool IsFileInUse(string fileName)
        {
            if (File.Exists(fileName))
            {
                bool inUse = true;
                FileStream fs = null;
                try
                {
                    // An exclusive read open that succeeds means no other handle has the file. Any
                    // failure, including access denied, counts as in use, and a missing file
                    // counts as not in use.
                    fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.None);
                    inUse = false;
                }
                catch
                {
                    
                }
                finally
                {
                    if (fs != null)
                        fs.Close();
                }
                return inUse;//true表示正在使用,false没有使用  
            }
            else
                return false;
        }

        /// <summary>  
        /// 递归调用得到下所有文件夹以及路径  
        /// </summary>  
        public static List<string> GetPathAllFiles(string directoryPath)
        {
           
            // Builds a depth-first list: at each level it adds the file paths first, then each
            // subfolder path followed by that subfolder's contents. An I/O error at any depth
            // gives null for the whole call, because a nested null makes AddRange throw into the
            // catch.
            List<string> filePathList = new List<string>();
            try
            {
                string[] directoryList = Directory.GetDirectories(directoryPath); //子文件夹  
                string[] fileList = Directory.GetFiles(directoryPath);//文件夹下的文件  
                if (fileList.Length != 0)
                {
                    for (int i = 0; i < fileList.Length; i++)
                    {
                        if (Path.GetFileNameWithoutExtension(fileList[i]) != ".lab")
                        {
                            filePathList.Add(Path.Combine(directoryPath, Path.GetFileName(fileList[i])));
                        } 
                    }
                }
                if (directoryList.Length != 0)//如果文件夹不为空  
                {
                    for (int i = 0; i < directoryList.Length; i++)
                    {
                        Directory.GetDirectories(Path.Combine(directoryPath, Path.GetFileName(directoryList[i])));
                        // Folder paths are listed as well; both callers test File.Exists, so those
                        // entries are passed over there.
                        filePathList.Add(Path.Combine(directoryPath, Path.GetFileName(directoryList[i])));
                        filePathList.AddRange(GetPathAllFiles(Path.Combine(directoryPath, Path.GetFileName(directoryList[i]))));
                    }
                }
            }
            catch
            {
                return null;
            }
            return filePathList;
        }


        #endregion

        #region 所有的网络请求模块执行程序
        /// <summary>
        /// 解析zip包到指定位置中
        /// </summary>
        /// <param name="zipPath"></param>
        /// <param name="saveFolder"></param>
        /// <returns></returns>
        public static bool ZIPUnzipFile(string zipPath, string saveFolder)
        { 
                    try
                    {
                        // Creates saveFolder if needed and fails on an existing target file; the
                        // exception goes to REts.TsNt and false is returned.
                        ZipFile.ExtractToDirectory(zipPath, saveFolder);
                    }
                    catch (Exception e)
                    {
                        REts.TsNt(e);
                        return false;
                    }
        
            return true;
        }


        /// <summary>
        /// 清理缓存
        /// </summary>
        public static void ClearBuffer()
        {
            try
            {
                // The date as a yyyyMMdd number ends in the last digit of the day, so cleanup runs
                // only on days 10, 20 and 30 of a month.
                if (GetDateTime() % 10 != 0) return;
                // Local Tool_Buffer paths from REpublicStr.GetToolLocalAndOosPath live under this
                // folder.
                string path = REpublicStr._MainLocalDir + "/toolBuffer";
                if (!Directory.Exists(path)) return;
                bool IsClear = true;
                //之前生成的文件夹如果有文件已经被打开那么就不清理了
                List<string> fileList = GetPathAllFiles(path);
                // One open file cancels the whole delete, so the buffer is either kept or removed
                // together.
                foreach (string filePath in fileList)
                {
                    try
                    {
                        if (File.Exists(filePath))
                            if (IsFileInUse(filePath))
                            {
                                IsClear = false;
                                break;
                            }
                    }
                    catch
                    {
                        IsClear = false;
                        break;
                    }

                }
                if (IsClear == false) return;
                Directory.Delete(path, true);
            }
            catch
            { }
        }

        /// <summary>
        /// 获取日期节点
        /// </summary>
        /// <returns></returns>
        public static long GetDateTime()
        {
            try
            {
                return Convert.ToInt64(DateTime.Now.ToString("yyyyMMdd"));
            }
            catch(Exception e)
            {
                REts.TsNt(e);
                // The fallback value is divisible by 10, so a failure here lets ClearBuffer go
                // ahead.
                return 19700110;
            }
        }



        /// <summary>
        /// 将从OOS读取的Json文件写入本地（上一次的操作是为方法简化的）
        /// </summary>
        /// <param name="OSSJsonOssPath"></param>
        /// <param name="JsonLocalPath"></param>
        public static void OOSJsonWriterToLocalPath(string OSSJsonOssPath, string JsonLocalPath)
        {
            try
            {
                // The parent folder is created first so the later write has a place to go.
                if (!Directory.Exists(Path.GetDirectoryName(JsonLocalPath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(JsonLocalPath));
                }
                // If the download fails, GetOssFileStream returns null and the reader constructor
                // in GetStrByJsonStream throws. An empty string comes back, so the method stops
                // here and keeps the existing local copy.
                string jsonStr = REjson.GetStrByJsonStream(AliOOS.GetOssFileStream(OSSJsonOssPath));
                if (jsonStr == string.Empty) return;
                if (File.Exists(JsonLocalPath))
                {
                    // A local copy held open is left as it is. Otherwise it is deleted before the
                    // new content is prepared, so if encryption yields nothing, no local file
                    // remains.
                    if (RENet.IsFileInUse(JsonLocalPath)) return;
                    File.Delete(JsonLocalPath);
                }
                string jsonStrAES = RESocket.EncryptStrByAES(jsonStr);
                if (!string.IsNullOrEmpty(jsonStrAES))
                { 
                    // The text is written only after RESocket.EncryptStrByAES returns something
                    // non-empty.
                    RENet.WriteToTxt(JsonLocalPath, jsonStrAES);
                }

            }
            catch { }

        }
        /// <summary>
        /// 获取Json文件写入本地（将需要全部OOS文件写入本地，三分支文件判断一次就OK了）
        /// </summary>
        public static void GetAllOOSJsonWriterToLocalPath()
        {
            try
            {
                // Seven independent downloads; each call catches its own errors, so one missing
                // object does not stop the rest.
                OOSJsonWriterToLocalPath(REpublicStr._ToolsOSSJsonOssPath, REpublicStr._ToolsOSSJsonLocalPath);
                OOSJsonWriterToLocalPath(REpublicStr._ToolsTestOSSJsonOssPath, REpublicStr._ToolsTestOSSJsonLocalPath);
                OOSJsonWriterToLocalPath(REpublicStr._ToolsCollOSSJsonOssPath, REpublicStr._ToolsCollOSSJsonLocalPath);
                OOSJsonWriterToLocalPath(REpublicStr._ToolsScoreOSSJsonOssPath, REpublicStr._ToolsScoreOSSJsonLocalPath);
                OOSJsonWriterToLocalPath(REpublicStr._ToolsReviewsOSSJsonOssPath, REpublicStr._ToolsReviewsOSSJsonLocalPath);
                OOSJsonWriterToLocalPath(REpublicStr._ToolsMajorClassOSSJsonOssPath, REpublicStr._ToolsMajorClassOSSJsonLocalPath);
                OOSJsonWriterToLocalPath(REpublicStr._HomePageBannerOSSJsonOssPath, REpublicStr._HomePageBannerClassOSSJsonLocalPath);
            }
            catch {
            }
        }
        #endregion
    }





}
