/*
 * Wraps one shared Aliyun OSS client for uploading, downloading, checking, signing and loading
 * objects from a single bucket. The client and the bucket name both come from
 * REObjects._REOosBucket, which is read when the class is initialised. If that lookup gives null,
 * reading its endpoint throws, and AliOOS cannot be initialised. Most methods turn SDK and I/O
 * exceptions into false or null, so callers must check the return value. GetImageByOOSobject is
 * the one that lets an image-load exception through.
 */
using System;
using System.IO;
using Aliyun.OSS;
using static REStartup.REObjects;

namespace REStartup
{
    public class AliOOS
    {
        /// <summary>
        /// Created once during type initialisation and shared by every method; each call targets
        /// _REOosBucket.bucketName.
        /// </summary>
        static OssClient _Client=new OssClient(_REOosBucket.endpoint, _REOosBucket.accessKeyId, _REOosBucket.accessKeySecret);


        /// <summary>
        /// Uploads the local file under objectName; any exception, including a missing local file,
        /// becomes false.
        /// </summary>
        public static bool PutObject(string objectName, string localFilename)
        {
            try
            {
                _Client.PutObject(_REOosBucket.bucketName, objectName, localFilename);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool GetObject(string objectName, string downloadFilename)
        {
            try
            {
                // The request completes before the local file is opened, so a failed request
                // leaves an existing file at downloadFilename untouched. FileMode.Create truncates
                // it only once the object is in hand, and a failure mid-copy leaves a partial
                // file.
                OssObject obj = _Client.GetObject(_REOosBucket.bucketName, objectName);
                using (var requestStream = obj.Content)
                {
                    byte[] buf = new byte[1024];
                    using (var fs = File.Open(downloadFilename, FileMode.Create))
                    {
                        var len = 0;
                        // Copies in 1024-byte chunks until Read returns 0 at the end of the
                        // stream.
                        while ((len = requestStream.Read(buf, 0, buf.Length)) != 0)
                        {
                            fs.Write(buf, 0, len);
                        }
                        fs.Close();
                        fs.Dispose();
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                REts.TsNt(e);
                return false;
            }

        }


        public static string GetObjectUrl(string objectName)
        {
            try
            {
                // FileExistsBool also answers false when the check itself fails, so an unreachable
                // service and a missing object both give null.
                if (FileExistsBool(objectName) == false) return null;
                _Client.GetObjectMetadata(_REOosBucket.bucketName, objectName);
                var req = new GeneratePresignedUriRequest(_REOosBucket.bucketName, objectName, SignHttpMethod.Get);
                // The URI is signed for a GET of this one object and is returned as text.
                var uri = _Client.GeneratePresignedUri(req);
                return uri.ToString();
            }
            catch (Exception e)
            {
                REts.TsNt(e);
                return null;
            }

        }

        public static Stream GetOssFileStream(string objectName) 
        {
            try
            {
                OssObject obj = _Client.GetObject(_REOosBucket.bucketName, objectName);
                // The open network stream passes to the caller, who owns and must dispose it;
                // REjson.GetStrByJsonStream does so for the JSON downloads.
                return obj.Content;
            }
            catch (Exception e)
            {
                REts.TsNt(e);
                return null;
            }
        }

        public static System.Drawing.Bitmap GetOssImage(string objectName) 
        {
            try
            {
                Stream stream= GetOssFileStream(objectName);
                if (stream == null) return null;
                // The stream is not disposed here, because GDI+ needs the source stream to stay
                // open for the bitmap's lifetime.
                return new System.Drawing.Bitmap(stream);
            }
            catch(Exception e)
            {
                REts.TsNt(e);
                return null;
            }

        }

        public static System.Drawing.Image GetImageByOOSobject(string objectName,string downloadFilename)
        {
            if (GetObject(objectName, downloadFilename))
            {
                // Image.FromFile keeps the file locked until the image is disposed, so while it
                // lives a later GetObject to the same path returns false; load failures here are
                // not caught.
                return System.Drawing.Image.FromFile(downloadFilename);
            }
            else
            {
                return null;
            }
        }

        public static bool FileExistsBool(string objectName)
        {
            try
            {
                // Any SDK or network error is reported as not existing.
                return _Client.DoesObjectExist(_REOosBucket.bucketName, objectName);
            }
            catch
            {
                return false;
            }
        }
        
    }
}
