// Small working replacement for the Aliyun OSS SDK (Aliyun.OSS), which no registry here serves.
// It holds only the members that REStartup's AliOOS calls and talks plain HTTP to the endpoint it
// is given, path style: <endpoint>/<bucket>/<key>.
using System;
using System.IO;
using System.Net;

namespace Aliyun.OSS
{
    /// <summary>
    /// Sends each object call as a plain HTTP request to the path-style URI and copies a download
    /// into memory.
    /// </summary>
    public enum SignHttpMethod { Get }

    public class OssObject
    {
        internal OssObject(Stream content) { Content = content; }
        public Stream Content { get; }
    }

    public class ObjectMetadata
    {
        internal ObjectMetadata(string eTag) { ETag = eTag; }
        public string ETag { get; }
    }

    public class GeneratePresignedUriRequest
    {
        public GeneratePresignedUriRequest(string bucketName, string key, SignHttpMethod method)
        {
            BucketName = bucketName;
            Key = key;
        }
        public string BucketName { get; }
        public string Key { get; }
        public DateTime Expiration { get; set; } = DateTime.UtcNow.AddMinutes(15);
    }

    public class OssClient
    {
        private readonly string endpoint;

        /// <summary>
        /// The key pair is ignored and no request is signed; the real client signs each request
        /// with it.
        /// </summary>
        public OssClient(string endpoint, string accessKeyId, string accessKeySecret)
        {
            this.endpoint = endpoint;
        }

        public void PutObject(string bucketName, string key, string fileToUpload)
        {
            byte[] content = File.ReadAllBytes(fileToUpload);
            var request = (HttpWebRequest)WebRequest.Create(ObjectUri(bucketName, key));
            request.Method = "PUT";
            request.ContentLength = content.Length;
            using (Stream stream = request.GetRequestStream()) stream.Write(content, 0, content.Length);
            request.GetResponse().Close();
        }

        /// <summary>Throws a WebException for a missing object.</summary>
        public OssObject GetObject(string bucketName, string key)
        {
            using (WebResponse response = Send("GET", bucketName, key))
            {
                var content = new MemoryStream();
                response.GetResponseStream().CopyTo(content);
                content.Position = 0;
                return new OssObject(content);
            }
        }

        public ObjectMetadata GetObjectMetadata(string bucketName, string key)
        {
            using (WebResponse response = Send("HEAD", bucketName, key))
            {
                return new ObjectMetadata(response.Headers["ETag"]?.Trim('"'));
            }
        }

        public bool DoesObjectExist(string bucketName, string key)
        {
            try
            {
                Send("HEAD", bucketName, key).Close();
                return true;
            }
            catch (WebException e) when ((e.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.NotFound)
            {
                return false;
            }
        }

        public Uri GeneratePresignedUri(GeneratePresignedUriRequest request)
        {
            long expires = (long)(request.Expiration.ToUniversalTime() - new DateTime(1970, 1, 1)).TotalSeconds;
            // Only Expires is added, without the access key id and signature that the real client
            // puts in the URI.
            return new Uri(ObjectUri(request.BucketName, request.Key) + "?Expires=" + expires);
        }

        private Uri ObjectUri(string bucketName, string key)
        {
            return new Uri(endpoint + "/" + bucketName + "/" + key);
        }

        private WebResponse Send(string method, string bucketName, string key)
        {
            var request = WebRequest.Create(ObjectUri(bucketName, key));
            request.Method = method;
            return request.GetResponse();
        }
    }
}
