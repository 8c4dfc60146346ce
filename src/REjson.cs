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
                    JArray jarr = (JArray)JsonConvert.DeserializeObject(jsonArr);
                    return jarr;
                }
                catch
                {
                    jsonArr = "null";
                    JArray jarrnew = (JArray)JsonConvert.DeserializeObject(jsonArr);
                    return jarrnew;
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
                    JObject jobj = (JObject)JsonConvert.DeserializeObject(jsonObject);
                    return jobj;
                }
                catch
                {
                    jsonObject = "null";
                    JObject jsnew = (JObject)JsonConvert.DeserializeObject(jsonObject);
                    return jsnew;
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
                using (var sr = new StreamReader(stream, System.Text.Encoding.GetEncoding("UTF-8")))
                {
                    str = sr.ReadToEnd().ToString();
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
