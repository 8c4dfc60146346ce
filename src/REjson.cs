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
        /// <param name="josnArr"></param>
        /// <returns></returns>
        public static JArray GetJsonArr(string josnArr)
        {
            try
            {
                try
                {
                    JArray jarr = (JArray)JsonConvert.DeserializeObject(josnArr);
                    return jarr;
                }
                catch
                {
                    josnArr = "null";
                    JArray jarrnew = (JArray)JsonConvert.DeserializeObject(josnArr);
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
        /// <param name="josnObject"></param>
        /// <returns></returns>
        public static JObject GetJsonObject(string josnObject)
        {
            try
            {
                try
                {
                    JObject jobj = (JObject)JsonConvert.DeserializeObject(josnObject);
                    return jobj;
                }
                catch
                {
                    josnObject = "null";
                    JObject jsnew = (JObject)JsonConvert.DeserializeObject(josnObject);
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
