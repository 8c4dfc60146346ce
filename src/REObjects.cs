/*
 * Holds the cloud bucket settings that AliOOS needs. They are fetched from the server through
 * RESocket using this machine's MAC address and parsed from JSON. The _REOosBucket property loads
 * them lazily and keeps them once a non-null value arrives; a null result is requested again on
 * the next read.
 */
using Autodesk.Revit.DB;
using System;
using static REStartup.REComputerInfoHelper;
using Newtonsoft.Json.Linq;

namespace REStartup
{
    class REObjects
    {
        /// <summary>
        /// 云存储桶配置
        /// </summary>
        public class REOOSBucket
        {
            /// <summary>
            /// 阿里授权
            /// </summary>
            public string accessKeyId { get; set; }
            /// <summary>
            /// 阿里授权
            /// </summary>
            public string accessKeySecret { get; set; }
            /// <summary>
            /// 终端
            /// </summary>
            public string endpoint { get; set; }
            /// <summary>
            /// 桶
            /// </summary>
            public string bucketName { get; set; }
        }

        /// <summary>
        /// Backing cache; it stays null until GetOOSBucket returns an object.
        /// </summary>
        private static REOOSBucket REOosBucket;
        public static REOOSBucket _REOosBucket
        {
            get 
            {
                try
                {
                    if (REOosBucket == null) REOosBucket = GetOOSBucket();
                    return REOosBucket;
                }
                catch(Exception e)
                {
                    REts.TsNt(e);
                    // Reached only if an exception escapes the fetch; the caller then gets an
                    // object with all four fields null.
                    return new REOOSBucket();
                }
 
            }

        }

        private static REOOSBucket GetOOSBucket()
        {
            try
            {
                string OOSBucketStr = RESocket.GetOOSBucketInfo(MacAddress);
                // A response that does not parse as a JSON object yields null here, and so null
                // from the property.
                JObject OOSBucketJObject = REjson.GetJsonObject(OOSBucketStr);
                if (OOSBucketJObject == null) return null;
                // A missing key makes the JObject indexer return null and ToString throw; the
                // catch below turns that into null.
                return new REOOSBucket()
                {
                    accessKeyId = OOSBucketJObject["accessKeyId"].ToString(),
                    accessKeySecret = OOSBucketJObject["accessKeySecret"].ToString(),
                    endpoint = OOSBucketJObject["endpoint"].ToString(),
                    bucketName = OOSBucketJObject["bucketName"].ToString(),
                };
            }
            catch(Exception e)
            {
                REts.TsNt(e);
                return null;
            }
           
        }
    }
}
