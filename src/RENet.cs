/*
 * Provides static helpers for a desktop startup program. They cover image thumbnailing, recursive
 * directory listing and copying, file hashing and comparison, plain text file append and read,
 * date-stamp strings, bubble sorts, zip packing and Windows Forms pickers. Most writers first call
 * SetFilePath so the target's parent directory exists before anything is created there. Many
 * methods catch every exception and return a sentinel instead: false, null, an empty string, or a
 * list that may be partial. Callers must therefore check return values rather than expect
 * exceptions. WriteToTxt ends each call's text with a line break, and ReadTxt joins lines with no
 * separator, so a single written value reads back intact.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace REStartup
{
    /// <summary>
    /// Has only static methods and no fields, so calls share no state other than the file system
    /// and the clock.
    /// </summary>
    class RENet
    {
        /// <summary>
        /// 更改照片大小
        /// </summary>
        /// <param name="picturePath"></param>
        /// <param name="outPicturePath"></param>
        /// <param name="outLength"></param>
        /// <param name="outWide"></param>
        public static void ChangePictureSize(string picturePath, string outPicturePath, int outLength, int outWide)
        {
            // The bitmap loaded here is passed to GetThumbnail, which disposes it. Note that
            // outLength becomes the thumbnail height and outWide becomes its width.
            var bitmap = new System.Drawing.Bitmap(picturePath);
            var dstBmp = GetThumbnail(bitmap, outLength, outWide);
            // The result is ignored; this call only makes sure the output's parent directory
            // exists, and Save runs whether or not a file is already at that path.
            SetFilePath(outPicturePath);
            dstBmp.Save(outPicturePath);
            dstBmp.Dispose();
        }
        /// <summary>
        /// 获取缩略图
        /// </summary>
        /// <param name="targetImage"></param>
        /// <param name="destHeight"></param>
        /// <param name="destWidth"></param>
        /// <returns></returns>
        public static System.Drawing.Bitmap GetThumbnail(System.Drawing.Bitmap targetImage, int destHeight, int destWidth)
        {
            // imgsource is the caller's own bitmap, not a copy, so disposing it below also
            // disposes targetImage.
            System.Drawing.Image imgsource = targetImage;
            System.Drawing.Imaging.ImageFormat thisFormat = imgsource.RawFormat;
            int sW = 0, sH = 0;
            // 按比例缩放           
            int sWidth = imgsource.Width;
            int sHeight = imgsource.Height;
            // Fits the source inside destWidth by destHeight while keeping its aspect ratio, but
            // only when it is larger than the box in at least one dimension; smaller images keep
            // their own size.
            if (sHeight > destHeight || sWidth > destWidth)
            {
                // Cross-multiplying compares sWidth/sHeight with destWidth/destHeight without
                // division. For example, 400x200 into 100x100 gives 40000 > 20000, so the width is
                // the limit: sW = 100 and sH = 100*200/400 = 50. Integer division rounds down.
                if ((sWidth * destHeight) > (sHeight * destWidth))
                {
                    sW = destWidth;
                    sH = (destWidth * sHeight) / sWidth;
                }
                else
                {
                    sH = destHeight;
                    sW = (sWidth * destHeight) / sHeight;
                }
            }
            else
            {
                // The image is never enlarged. A 50x30 source in a 100x100 box stays 50x30 and is
                // padded on all sides.
                sW = sWidth;
                sH = sHeight;
            }
            // The result always has exactly the requested size, whatever the scaled image's size;
            // the uncovered margin stays transparent because a new Bitmap defaults to a 32-bit
            // format with alpha.
            System.Drawing.Bitmap outBmp = new System.Drawing.Bitmap(destWidth, destHeight);
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(outBmp);
            g.Clear(System.Drawing.Color.Transparent);
            // 设置画布的描绘质量         
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            // Centers the scaled image. In the 100x100 example with sW = 100 and sH = 50, it is
            // drawn at (0, 25), leaving 25-pixel transparent bands above and below. The whole
            // source rectangle is mapped onto that area.
            g.DrawImage(imgsource, new System.Drawing.Rectangle((destWidth - sW) / 2, (destHeight - sH) / 2, sW, sH), 0, 0, imgsource.Width, imgsource.Height, System.Drawing.GraphicsUnit.Pixel);
            g.Dispose();
            // 以下代码为保存图片时，设置压缩质量     
            System.Drawing.Imaging.EncoderParameters parameters = new System.Drawing.Imaging.EncoderParameters();
            long[] qualityNumber = new long[1];
            qualityNumber[0] = 100;
            System.Drawing.Imaging.EncoderParameter quality = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, qualityNumber);
            // Disposes the caller's bitmap (see above); only outBmp stays alive, and the caller
            // owns it.
            parameters.Param[0] = quality; imgsource.Dispose();
            return outBmp;
        }
        /// <summary>
        /// 去除list里的空格
        /// </summary>
        /// <param name="strings"></param>
        /// <returns></returns>
        public static List<string> StrRemovalOfSpace(List<string> strings)
        {
            // Builds a new list in the same order and leaves the input untouched; a null element
            // throws from the string overload.
            List<string> newStrList = new List<string>();
            foreach (var item in strings)
            {
                newStrList.Add(StrRemovalOfSpace(item));
            }
            return newStrList;
        }
        public static string StrRemovalOfSpace(string str)
        {
            // Removes carriage returns, line feeds and ordinary spaces anywhere in the string, so
            // "a b\r\nc" becomes "abc"; tabs and other whitespace remain. A null string throws.
            return str.Replace("\r", "").Replace("\n", "").Replace("\r\n", "").Replace(" ", "");
        }
        /// <summary>
        /// 对比文件是否完全相同
        /// </summary>
        /// <param name="path"></param>
        /// <param name="path1"></param>
        /// <returns></returns>
        public static bool CompareFile(string path, string path1)
        {
            // Hashes both files with the platform's default HashAlgorithm and compares the
            // digests, so equal content gives true whatever the file names or dates. A missing or
            // locked file throws out of this method.
            HashAlgorithm hashAlgorithm = HashAlgorithm.Create();
            System.IO.FileStream fileStream = new System.IO.FileStream(path, FileMode.Open, FileAccess.Read);
            byte[] byteArray = hashAlgorithm.ComputeHash(fileStream);
            fileStream.Close();
            System.IO.FileStream fileStream1 = new System.IO.FileStream(path1, FileMode.Open, FileAccess.Read);
            byte[] byteArray1 = hashAlgorithm.ComputeHash(fileStream1);
            fileStream1.Close();
            // The digests are compared as hyphenated hex strings, the same form GetFileHash
            // returns.
            string str = System.BitConverter.ToString(byteArray);
            string str1 = System.BitConverter.ToString(byteArray1);
            if (str == str1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 创建文件路径所在目录，文件已存在则返回false
        /// </summary>
        /// <param name="path"></param>
        public static bool SetFilePath(string path)
        {
            // Returns false and does nothing when the file already exists; otherwise it creates
            // every missing directory on the path to the file and returns true. The file itself is
            // never created.
            if (System.IO.File.Exists(path))
            {
                return false;
            }
            else
            {
                if (!Directory.Exists(Path.GetDirectoryName(path)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                }
                return true;
            }
        }
        /// <summary>
        /// With trueToDelete, an existing file is deleted so the caller can write a fresh one. A
        /// missing file only gets its parent directory created. With false, the call behaves like
        /// the one-argument overload, and its result is not returned.
        /// </summary>
        public static void SetFilePath(string path, bool trueToDelete)
        {
            if (trueToDelete)
            {
                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }
                else
                {
                    if (!Directory.Exists(Path.GetDirectoryName(path)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(path));
                    }
                }
            }
            else
            {
                SetFilePath(path);
            }
        }
        /// <summary>
        /// 获取目录下包括所有文件和文件夹和子文件
        /// </summary>
        /// <param name="directoryPath"></param>
        public static List<string> GetPathAllFiles(string directoryPath)
        {
            // Walks depth-first and returns files and directories in one flat list. Each
            // directory's own files come first; each subdirectory is then added just before its
            // own contents.
            List<string> paths = new List<string>();
            try
            {
                var directoryList = Directory.GetDirectories(directoryPath);
                var fileList = Directory.GetFiles(directoryPath);
                if (fileList.Length != 0)
                {
                    for (int i = 0; i < fileList.Length; i++)
                    {
                        // Skips only entries whose entire name is ".lab"; other names ending in
                        // .lab are kept.
                        if (Path.GetFileName(fileList[i]) != ".lab")
                        {
                            // Each entry is rebuilt as directoryPath + "\\" + name, so results
                            // keep the caller's form: a relative input gives relative paths.
                            paths.Add(directoryPath + "\\" + Path.GetFileName(fileList[i]));
                        }
                    }
                }
                if (directoryList.Length != 0)
                {
                    for (int i = 0; i < directoryList.Length; i++)
                    {
                        // The listing is discarded. The call only makes an unreadable subdirectory
                        // throw here, and the catch then returns what this level has gathered. The
                        // caller's loop keeps going, because it receives a normal return.
                        Directory.GetDirectories(directoryPath + "\\" + Path.GetFileName(directoryList[i]));
                        paths.Add(directoryPath + "\\" + Path.GetFileName(directoryList[i]));
                        paths.AddRange(GetPathAllFiles(directoryPath + "\\" + Path.GetFileName(directoryList[i])));
                    }
                }
            }
            catch
            {
                // Any failure, including a missing or unreadable start directory, yields the paths
                // collected so far, which may be an empty list.
                return paths;
            }
            return paths;
        }
        /// <summary>
        /// 由小到大
        /// </summary>
        /// <param name="dous"></param>
        /// <returns></returns>
        public static List<double> BubbleSortMinTomax(List<double> dous)
        {
            try
            {
                // Sorts the caller's list in place and returns the same instance. N is the last
                // index, so empty and one-element lists skip the loops and come back unchanged.
                int i, j, N = dous.Count - 1;
                for (i = 0; i < N; i++)
                {
                    for (j = N; j > i; j--)
                    {
                        // Each inner pass runs from the end toward i, moving the smallest
                        // remaining value down to index i. For [3, 1, 2], the first pass gives [1,
                        // 3, 2] and the second gives [1, 2, 3].
                        if (dous[j - 1].CompareTo(dous[j]) > 0)
                        {
                            // Swaps the pair in one expression. The old dous[j] is read first,
                            // then dous[j] is given the old dous[j - 1]. That assignment's value
                            // times 0 is added, so dous[j - 1] receives the old dous[j]. For [3,
                            // 1]: dous[0] = 1 + (dous[1] = 3) * 0 gives [1, 3].
                            dous[j - 1] = dous[j] + (dous[j] = dous[j - 1]) * 0;
                        }
                    }
                }
                return dous;
            }
            catch
            {
                // A null list throws inside the try and comes back as null rather than as an
                // exception.
                return null;
            }
        }
        /// <summary>
        /// 由大到小
        /// </summary>
        /// <param name="dous"></param>
        /// <returns></returns>
        public static List<double> BubbleSortMaxTomin(List<double> dous)
        {
            try
            {
                int i, j, N = dous.Count - 1;
                for (i = 0; i < N; i++)
                {
                    for (j = N; j > i; j--)
                    {
                        // Same passes as the ascending version, but the comparison is reversed, so
                        // the largest remaining value moves down to index i and the list ends in
                        // descending order.
                        if (dous[j - 1].CompareTo(dous[j]) < 0)
                        {
                            dous[j - 1] = dous[j] + (dous[j] = dous[j - 1]) * 0;
                        }
                    }
                }
                return dous;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 由小到大
        /// </summary>
        /// <param name="ints"></param>
        /// <returns></returns>
        public static List<int> BubbleSortMinTomax(List<int> ints)
        {
            try
            {
                // Integer version of the ascending sort. It sorts in place, returns the same list,
                // and returns null for a null input.
                int i, j, N = ints.Count - 1;
                for (i = 0; i < N; i++)
                {
                    for (j = N; j > i; j--)
                    {
                        if (ints[j - 1].CompareTo(ints[j]) > 0)
                        {
                            ints[j - 1] = ints[j] + (ints[j] = ints[j - 1]) * 0;
                        }
                    }
                }
                return ints;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 由大到小
        /// </summary>
        /// <param name="ints"></param>
        /// <returns></returns>
        public static List<int> BubbleSortMaxTomin(List<int> ints)
        {
            try
            {
                // Integer version of the descending sort, with the same in-place and null
                // behavior.
                int i, j, N = ints.Count - 1;
                for (i = 0; i < N; i++)
                {
                    for (j = N; j > i; j--)
                    {
                        if (ints[j - 1].CompareTo(ints[j]) < 0)
                        {
                            ints[j - 1] = ints[j] + (ints[j] = ints[j - 1]) * 0;
                        }
                    }
                }
                return ints;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取现在时间字符
        /// </summary>
        /// <returns></returns>
        public static string GetNowTimeStr()
        {
            // Builds yyyyMMdd from the local clock. Month and day are padded to two digits, so
            // month 3, day 7 gives "0307" after the year.
            string yearStr = System.DateTime.Now.Year.ToString();
            string monthStr;
            string dayStr;
            if (System.DateTime.Now.Month < 10)
            {
                monthStr = "0" + System.DateTime.Now.Month.ToString();
            }
            else
            {
                monthStr = System.DateTime.Now.Month.ToString();
            }
            if (System.DateTime.Now.Day < 10)
            {
                dayStr = "0" + System.DateTime.Now.Day.ToString();
            }
            else
            {
                dayStr = System.DateTime.Now.Day.ToString();
            }
            return yearStr + monthStr + dayStr;
        }
        /// <summary>
        /// 获取年月日时分秒字符串
        /// </summary>
        /// <returns></returns>
        public static string GetNowTimeToSecondStr()
        {
            // Builds yyyyMMddHHmmss in 24-hour local time by padding each field below 10 with a
            // leading zero; for example, hour 9, minute 5, second 0 gives "090500".
            string yearStr = System.DateTime.Now.Year.ToString();
            string monthStr;
            string dayStr;
            string hourStr;
            string minuteStr;
            string secondStr = "";
            if (System.DateTime.Now.Month < 10)
            {
                monthStr = "0" + System.DateTime.Now.Month.ToString();
            }
            else
            {
                monthStr = System.DateTime.Now.Month.ToString();
            }
            if (System.DateTime.Now.Day < 10)
            {
                dayStr = "0" + System.DateTime.Now.Day.ToString();
            }
            else
            {
                dayStr = System.DateTime.Now.Day.ToString();
            }
            if (System.DateTime.Now.Hour < 10)
            {
                hourStr = "0" + System.DateTime.Now.Hour.ToString();
            }
            else
            {
                hourStr = System.DateTime.Now.Hour.ToString();
            }
            if (System.DateTime.Now.Minute < 10)
            {
                minuteStr = "0" + System.DateTime.Now.Minute.ToString();
            }
            else
            {
                minuteStr = System.DateTime.Now.Minute.ToString();
            }
            if (System.DateTime.Now.Second < 10)
            {
                secondStr = "0" + System.DateTime.Now.Second.ToString();
            }
            else
            {
                secondStr = System.DateTime.Now.Second.ToString();
            }
            return yearStr + monthStr + dayStr + hourStr + minuteStr + secondStr;

        }
        /// <summary>
        /// 获取指定目录及其所有子目录
        /// </summary>
        /// <param name="directoryPath"></param>
        public static List<string> GetPathAllDirectorys(string directoryPath)
        {
            // Same walk as GetPathAllFiles but lists only directories, each one immediately
            // followed by its own subdirectories. Failures return the directories gathered so far.
            List<string> paths = new List<string>();
            try
            {
                var directoryList = Directory.GetDirectories(directoryPath);
                if (directoryList.Length != 0)
                {
                    for (int i = 0; i < directoryList.Length; i++)
                    {
                        Directory.GetDirectories(directoryPath + "\\" + Path.GetFileName(directoryList[i]));
                        paths.Add(directoryPath + "\\" + Path.GetFileName(directoryList[i]));
                        paths.AddRange(GetPathAllDirectorys(directoryPath + "\\" + Path.GetFileName(directoryList[i])));
                    }
                }
            }
            catch
            {
                return paths;
            }
            return paths;
        }
        /// <summary>
        /// 弹出是否对话框
        /// </summary>
        /// <param name="strHead"></param>
        /// <param name="strQuestion"></param>
        public static bool MessageQuestion(string strHead, string strQuestion)
        {
            try
            {
                // OK returns true; Cancel or closing the box returns false.
                if (MessageBox.Show(strQuestion, strHead, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.OK)
                {
                     return true;
                }
                return false;
            }
            catch
            {
                // If the box cannot be shown, the answer counts as yes.
                return true;
            }
            
        }
        /// <summary>
        /// 复制拷贝
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="savePath"></param>
        /// <returns></returns>
        public static bool CopyOldLabFilesToNewLab(string sourcePath, string savePath)
        {
            // The target directory is created before the try, so a failure to create it throws to
            // the caller instead of returning false.
            if (!Directory.Exists(savePath))
            {
                Directory.CreateDirectory(savePath);
            }
            try
            {
                var directoryList = Directory.GetDirectories(sourcePath);
                var fileList = Directory.GetFiles(sourcePath);
                if (fileList.Length != 0)
                {
                    for (int i = 0; i < fileList.Length; i++)
                    {
                        if (Path.GetFileName(fileList[i]) != ".lab")
                        {
                            // Files are copied with overwrite enabled, so existing files of the
                            // same name in savePath are replaced. As in GetPathAllFiles, entries
                            // named exactly ".lab" are left out.
                            File.Copy(sourcePath + "\\" + Path.GetFileName(fileList[i]), savePath + "\\" + Path.GetFileName(fileList[i]), true);
                        }
                    }
                }
                if (directoryList.Length != 0)
                {
                    for (int i = 0; i < directoryList.Length; i++)
                    {
                        Directory.GetDirectories(sourcePath + "\\" + Path.GetFileName(directoryList[i]));
                        // Recurses into each subdirectory; the first failure returns false right
                        // away, and files already copied stay in place.
                        if (!CopyOldLabFilesToNewLab(sourcePath + "\\" + Path.GetFileName(directoryList[i]), savePath + "\\" + Path.GetFileName(directoryList[i]))) return false;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns the chosen folder, or null if the dialog is cancelled.
        /// </summary>
        public static string PickFolderBrowser()
        {
            var folderBrowserDialog = new FolderBrowserDialog();
            folderBrowserDialog.Description = "请选择文件路径";
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                return folderBrowserDialog.SelectedPath;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 筛选弹出文件路径
        /// </summary>
        /// <param name="strFilter"></param>
        /// <returns></returns>
        public static string PickFileDialog(string strFilter)
        {
            var openFileDialog = new OpenFileDialog();
            // strFilter is a bare extension without a dot: "png" builds the filter
            // "…(*.png)|*.png|…(*.*)|*.*", and FilterIndex 1 selects the first, extension-only
            // pair, since the index is 1-based.
            openFileDialog.Title = "请选择." + strFilter + "格式文件";
            openFileDialog.InitialDirectory = "c:\\";//注意这里写路径时要用c:\\而不是c:\ 
            openFileDialog.Filter = "格式限定(*." + strFilter + ")|*." + strFilter + "|所有文件(*.*)|*.*";
            openFileDialog.FilterIndex = 1;
            // RestoreDirectory makes the dialog restore the process's current directory after it
            // closes, so later relative paths are not affected by the user's browsing.
            openFileDialog.RestoreDirectory = true;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                return openFileDialog.FileName;
            }
            else
            {
                return null;
            }
        }
        public static string PickFileDialog(string TitleName,List<string> strFilters)
        {
            var openFileDialog = new OpenFileDialog();
            openFileDialog.Title = "请选择" +TitleName+"格式文件";
            openFileDialog.InitialDirectory = "c:\\";//注意这里写路径时要用c:\\而不是c:\ 
            // Puts all extensions into one filter entry: TitleName "Images" with ["png", "jpg"]
            // gives "Images|*.png;*.jpg;". Only that single entry exists, so FilterIndex 1 selects
            // it.
            var strFiltersJoin= TitleName+"|";
            foreach (var item in strFilters)
            {
                strFiltersJoin = strFiltersJoin + "*."+item+";";
            }
            openFileDialog.Filter = strFiltersJoin;
            openFileDialog.FilterIndex = 1;
            openFileDialog.RestoreDirectory = true;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                return openFileDialog.FileName;
            }
            else
            {
                return null;
            }
        }
        public static string PickFileDialog()
        {
            // Shows the dialog with no title, filter or start folder set; returns null on cancel.
            var openFileDialog = new OpenFileDialog();
            openFileDialog.RestoreDirectory = true;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                return openFileDialog.FileName;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 判断文件是否是被占用
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool IsFileInUse(string fileName)
        {
            if (System.IO.File.Exists(fileName))
            {
                bool inUse = true;
                System.IO.FileStream fs = null;
                try
                {
                    // Tries to open the file with FileShare.None. Any failure to open it,
                    // including a permission error, is reported as in use, and a successful open
                    // is closed at once.
                    fs = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None);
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
                return inUse;
            }
            else
                return false;
        }
        /// <summary>
        /// 获取电脑自带时间
        /// </summary>
        public static double GetSystemTime()
        {
            System.DateTime timeNow = System.DateTime.Now;
            int year = timeNow.Year;
            int month = timeNow.Month;
            int day = timeNow.Day;
            // Packs the local date into one number: month 3 and day 7 add 307 to the year times
            // 10000. Dates compare correctly as plain numbers.
            return year * 10000 + month * 100 + day;
        }
        /// <summary>
        /// 字符串列表搜索指定字符串
        /// </summary>
        /// <param name="searchStrings"></param>
        /// <param name="searchString"></param>
        /// <returns></returns>
        public static List<string> StringSearchByList(List<string> searchStrings, string searchString)
        {

            // Keeps each element that contains searchString, using a case-sensitive ordinal match,
            // in input order and without duplicates. An empty searchString matches every element.
            List<string> reStrs = new List<string>();
            foreach (var item in searchStrings)
            {
                if (item.Contains(searchString))
                {
                    if (!reStrs.Contains(item))
                    {
                        reStrs.Add(item);
                    }
                }
            }
            return reStrs;
        }
        /// <summary>
        /// 解压缩ZIP格式文件
        /// </summary>
        /// <param name="zipPath"></param>
        /// <param name="saveFolder"></param>
        /// <returns></returns>
        public static bool ZIPUnzipFile(string zipPath, string saveFolder)
        {
            try
            {
                // For a folder path, this creates the folder's parent directory;
                // ExtractToDirectory then creates the folder itself. If a file already exists
                // under the folder's name, nothing is created here.
                SetFilePath(saveFolder);
                System.IO.Compression.ZipFile.ExtractToDirectory(zipPath, saveFolder);
            }
            catch (Exception ex)
            {
                // The exception goes to REts.TsNt, and false tells the caller the extraction did
                // not finish, though some entries may already be written.
                REts.TsNt(ex);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 压缩成ZIP格式包
        /// </summary>
        /// <param name="zipFolder"></param>
        /// <param name="savePath"></param>
        /// <returns></returns>
        public static bool ZIPbyFolder(string zipFolder, string savePath)
        {
            try
            {
                // Creates the archive's parent directory. CreateFromDirectory throws if savePath
                // already exists, and any failure returns false without passing on the exception.
                SetFilePath(savePath);
                System.IO.Compression.ZipFile.CreateFromDirectory(zipFolder, savePath);
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 获取时间戳
        /// </summary>
        /// <returns></returns>
        public static string GetTimeStamp()
        {
            System.DateTime ts = DateTime.Now.ToUniversalTime();
            // DateTime ticks are 100 ns, so subtracting the fixed tick count and dividing by 10000
            // gives whole milliseconds elapsed since that instant, in UTC. It is returned as a
            // decimal string.
            long timeStamp = (ts.Ticks - 621355968000000000) / 10000;
            return timeStamp.ToString();
        }
        /// <summary>
        /// 写入内容到txt文件
        /// </summary>
        /// <param name="path"></param>
        /// <param name="writeString"></param>
        public static void WriteToTxt(string path, string writeString)
        {
            try
            {
                // A new file gets the text plus the environment line ending through WriteLine. An
                // existing file gets the text plus an explicit "\r\n". Either way, each call adds
                // one line.
                if (!File.Exists(path))
                {
                    FileStream fileStream = new FileStream(path, FileMode.Create);
                    StreamWriter streamWriter = new StreamWriter(fileStream);
                    streamWriter.WriteLine(writeString);
                    streamWriter.Flush();
                    streamWriter.Close();
                }
                else
                {
                    StreamWriter writer = File.AppendText(path);

                    var str = writeString + "\r\n";
                    writer.Write(str);
                    writer.Flush();
                    writer.Close();
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// 读取txt并返回string类型数据
        /// </summary>
        /// <param name="txtPath"></param>
        /// <returns></returns>
        public static string ReadTxt(string txtPath)
        {

            string indexStr = "";
            StreamReader sr = new StreamReader(txtPath, Encoding.UTF8);
            string line;
            while ((line = sr.ReadLine()) != null)
            {
                // Lines are joined with no separator, so line breaks disappear: "ab\r\ncd" reads
                // back as "abcd". A missing file throws.
                indexStr = indexStr + line;
            }
            sr.Close();
            return indexStr;
        }
        /// <summary>
        /// 按行读取文本到列表，文件不存在返回null
        /// </summary>
        /// <param name="txtPath"></param>
        /// <returns></returns>
        public static List<string> TxtToListUTF8(string txtPath)
        {
            // Returns null for a missing file, and an empty list for an empty file. Line
            // terminators are stripped from each element.
            if (File.Exists(txtPath))
            {
                StreamReader sr = new StreamReader(txtPath, Encoding.GetEncoding("UTF-8"));
                string line;
                List<string> strs = new List<string>();
                while ((line = sr.ReadLine()) != null)
                {
                    strs.Add(line);
                }
                sr.Close();
                return strs;
            }
            return null;
        }
        /// <summary>
        /// 转换成mongoDB友好格式
        /// </summary>
        /// <param name="sendStr"></param>
        /// <returns></returns>
        public static string mongoDBstr(string sendStr)
        {
            // "\r\n" is replaced first as a pair; lone "\r" or "\n" stay. Then "|" and "&" are
            // replaced and CJK characters are masked, so "a|b&中" becomes "a_1_b_and_x".
            sendStr = sendStr.Replace("\r\n", "__");
            sendStr = sendStr.Replace("|", "_1_");
            sendStr = sendStr.Replace("&", "_and_");
            sendStr = DeleteChineseWord(sendStr);
            return sendStr;
        }

        /// <summary>
        /// 删除中文
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string DeleteChineseWord(string str)
        {
            string resultName = str;
            // The regex check lets strings without characters in U+4E00–U+9FA5 return unchanged
            // without the character loop.
            if (System.Text.RegularExpressions.Regex.IsMatch(str, "[\u4e00-\u9fa5]"))
            {
                resultName = string.Empty;

                char[] name = str.ToCharArray();
                for (int i = 0; i < name.Length; i++)
                {
                    // Each character in that range becomes one "x" and all others are copied, so
                    // the result has the same length as the input.
                    if ((name[i] >= 0x4e00 && name[i] <= 0x9fa5))
                    {
                        resultName += "x";
                    }
                    else
                        resultName += name[i].ToString();
                }
            }
            return resultName;

        }
        /// <summary>
        /// 获取电脑主显示器尺寸
        /// </summary>
        /// <returns></returns>
        public static List<int> GetPrimaryScreenSize()
        {
            // Returns [width, height] in pixels of the primary screen's full bounds, including any
            // taskbar area.
            int height = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            int width = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            List<int> ints = new List<int>();
            ints.Add(width);
            ints.Add(height);
            return ints;
        }
        /// <summary>
        /// 设置窗体属于当前打开的软件
        /// </summary>
        /// <param name="window"></param>
        public static void SetWindowOwnerToCurrentProcess(System.Windows.Window window)
        {
            // Makes the WPF window owned by this process's main window handle. An owned window
            // stays above its owner and is minimized with it.
            IntPtr currentMainWindowHandle = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
            var helper = new System.Windows.Interop.WindowInteropHelper(window);
            helper.Owner = currentMainWindowHandle;
        }
        /// <summary>
        /// 获取文件大小MB
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static double GetFileLengthMb(string path)
        {
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(path);
            // Rounds up to whole megabytes of 1024*1024 bytes, so any non-empty file reports at
            // least 1, a 1.2 MB file reports 2, and an empty file reports 0.
            return System.Math.Ceiling(fileInfo.Length / 1024.0 / 1024.0);
        }
        /// <summary>
        /// 文件HashID
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetFileHash(string path)
        {
            // Uses the same default algorithm as CompareFile and returns uppercase bytes joined by
            // hyphens, for example "0A-FF-…". A missing file throws.
            HashAlgorithm hashAlgorithm = HashAlgorithm.Create();
            FileStream fileStream = new System.IO.FileStream(path, FileMode.Open, FileAccess.Read);
            byte[] byteArray = hashAlgorithm.ComputeHash(fileStream);
            fileStream.Close();
            return BitConverter.ToString(byteArray);
        }
        /// <summary>
        /// 获取文件创建年月日时HH
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static long GetFileCreationTime(string path)
        {
            // Returns 0 for a missing file, so a real creation stamp is always larger.
            if (!File.Exists(path))
            {
                return 0;
            }
            else
            {
                var fileInfo = new FileInfo(path);

                // The local creation time formatted as yyyyMMddHH (24-hour) is parsed into a
                // number; times compare by value down to the hour.
                return Convert.ToInt64(fileInfo.CreationTime.ToString("yyyyMMddHH"));
            }
        }
    }
}
