/*
 * Parses JSON text with Json.NET into a JArray or a JObject, and reads a whole stream as UTF-8
 * text. Each method turns bad input into null or an empty string instead of throwing.
 * OOSJsonWriterToLocalPath and REObjects.GetOOSBucket test those results to detect a failed
 * download or response.
 */
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace REStartup
{
    class REjson
    {

        /// <summary>
        /// 返回Json数组
        /// </summary>
        /// <param name="jsonArr"></param>
        /// <returns></returns>
        public static JArray GetJsonArr(string jsonArr)
        {
            try
            {
                try
                {
                    // A wrong shape, invalid text or a null input throws here. The retry parses
                    // the literal "null", and either that result or the outer catch gives the
                    // caller null.
                    return (JArray)JsonConvert.DeserializeObject(jsonArr);
                }
                catch
                {
                    jsonArr = "null";
                    return (JArray)JsonConvert.DeserializeObject(jsonArr);
                }
            }
            catch (Exception e) 
            {
                REts.TsNt(e);
                return null; 
            }   
        }
        /// <summary>
        /// 返回Json对象
        /// </summary>
        /// <param name="jsonObject"></param>
        /// <returns></returns>
        public static JObject GetJsonObject(string jsonObject)
        {
            try
            {
                try
                {
                    // Same fallback as GetJsonArr: a JSON array, invalid text or a null input all
                    // end as null.
                    return (JObject)JsonConvert.DeserializeObject(jsonObject);
                }
                catch
                {
                    jsonObject = "null";
                    return (JObject)JsonConvert.DeserializeObject(jsonObject);
                }
            }
            catch (Exception e)
            {
                REts.TsNt(e);
                return null;
            }
        }
        /// <summary>
        /// 获取流的Json字符串对象
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static string GetStrByJsonStream(Stream stream)
        {
            try
            {
                string str = string.Empty;
                // Disposing the reader also closes the stream passed in, so callers must not reuse
                // it. A null stream throws in the constructor and gives an empty string.
                using (var sr = new StreamReader(stream, System.Text.Encoding.GetEncoding("UTF-8")))
                {
                    str = sr.ReadToEnd();
                }
                 return str;
            }
            catch(Exception e)
            {
                REts.TsNt(e);
                return string.Empty;
            }

        }
    }
}
