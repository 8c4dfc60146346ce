/*
 * Handles all traffic with the remote server. It fixes the base URL once, when the class is first
 * used, then posts form fields whose values are AES-encrypted and sent as hex. Failed posts are
 * retried with growing timeouts, and plain-text replies are mapped onto SocketResult names. A
 * private nested class holds the AES helpers, which use a built-in key and IV, and RSA helpers
 * that take XML key strings and store or reload ciphertext through RENet's text-file helpers. Most
 * failures come back as REpublicStr.servererror, SocketResultUndefined, false or an empty string
 * instead of exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using Autodesk.Revit.DB;
using Aliyun.OSS;

namespace REStartup
{
    public class RESocket
    {
        /// <summary>
        /// Private, so only RESocket's own members can reach these cipher helpers; other code uses
        /// EncryptStrByAES and DecryptStrByAES.
        /// </summary>
        private class MCEAndD
        {
            //----------------------AES加密-----------------------

            public class AES
            {
                private const string AES_IV = "PLACEHOLDER_IV_0";
                private const string AES_KEY = "PLACEHOLDER_AES_KEY_0123456789AB";
                /// <summary>
                /// AES Encrypt Byte
                /// </summary>
                /// <param name="input"></param>
                /// <returns></returns>
                public static string EncryptByAES(string input)
                {
                    // The key is the first 32 characters as UTF-8 bytes, and the IV is the first
                    // 16, which gives a 256-bit key only while each character is one byte. The
                    // provider's defaults, CBC mode with PKCS7 padding, apply, so output is a
                    // whole number of 16-byte blocks.
                    byte[] key = Encoding.UTF8.GetBytes(AES_KEY.Substring(0, 32));
                    using (AesCryptoServiceProvider aesAlg = new AesCryptoServiceProvider())
                    {
                        aesAlg.Key = key;
                        aesAlg.IV = Encoding.UTF8.GetBytes(AES_IV.Substring(0, 16));
                        ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);
                        using (MemoryStream msEncrypt = new MemoryStream())
                        {
                            using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                            {
                                using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                                {
                                    //写入CryptoStream，完成加密
                                    swEncrypt.Write(input);
                                }
                                // Read only after the StreamWriter's using block ends: disposing
                                // it closes the CryptoStream, which writes the final padded block.
                                // ToArray still works on the closed MemoryStream.
                                byte[] bytes = msEncrypt.ToArray();
                                return ByteArrayToHexString(bytes);
                            }
                        }
                    }
                }
                /// <summary>
                /// AES Decrypt to string
                /// </summary>
                /// <param name="input"></param>
                /// <returns></returns>
                public static string DecryptByAES(string input)
                {
                    // Input must be the hex form made by ByteArrayToHexString. Data encrypted with
                    // a different key or IV normally fails the padding check and throws.
                    byte[] cipherBytes = HexStringToByteArray(input);


                    byte[] key = Encoding.UTF8.GetBytes(AES_KEY.Substring(0, 32));
                    using (AesCryptoServiceProvider aesAlg = new AesCryptoServiceProvider())
                    {
                        aesAlg.Key = key;
                        aesAlg.IV = Encoding.UTF8.GetBytes(AES_IV.Substring(0, 16));
                        ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);
                        using (MemoryStream msDecrypt = new MemoryStream(cipherBytes))
                        {
                            using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                            {
                                using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                                {
                                    return srDecrypt.ReadToEnd();//将解密后的数据以字符串返回
                                }
                            }
                        }
                    }
                }
                /// <summary>
                /// hexstring转Byte
                /// </summary>
                /// <param name="s"></param>
                /// <returns></returns>
                public static byte[] HexStringToByteArray(String s)
                {
                    // Spaces are ignored and letter case does not matter: "0a FF" gives {0x0A,
                    // 0xFF}. An odd number of digits makes the final Substring throw.
                    s = s.Replace(" ", "");
                    byte[] buffer = new byte[s.Length / 2];
                    for (int i = 0; i < s.Length; i += 2)
                        buffer[i / 2] = Convert.ToByte(s.Substring(i, 2), 16);
                    return buffer;
                }
                /// <summary>
                /// byte转hexstring
                /// </summary>
                /// <param name="data"></param>
                /// <returns></returns>
                public static string ByteArrayToHexString(byte[] data)
                {
                    // Each byte becomes two uppercase hex digits, so {10, 255} gives "0AFF"; the
                    // output is always twice the byte count.
                    StringBuilder sb = new StringBuilder(data.Length * 3);
                    foreach (byte b in data)
                    {
                        // Display byte in hex.
                        sb.Append(Convert.ToString(b, 16).PadLeft(2, '0'));
                    }
                    return sb.ToString().ToUpper();
                }
            }

            //----------------------RSA加密-----------------------
            public class RSA
            {
                /// <summary>
                /// 使用RSA公钥对字符串加密函数
                /// </summary>
                /// <param name="publicKey"></param>
                /// <param name="encryptStr"></param>
                /// <returns></returns>
                public static string GetRSAEncryptStr(string publicKey, string encryptStr)
                {
                    var provider = new System.Security.Cryptography.RSACryptoServiceProvider();
                    // The key must be an XML key string. Text is encoded as UTF-16, two bytes per
                    // character, and PKCS#1 v1.5 padding limits plaintext to the key size in bytes
                    // minus 11. A 1024-bit key therefore fits at most 117 bytes, which is 58
                    // characters.
                    provider.FromXmlString(publicKey);
                    var encoding = new UnicodeEncoding();
                    var bytes = encoding.GetBytes(encryptStr);
                    var encryptedBytes = provider.Encrypt(bytes, false);
                    return Convert.ToBase64String(encryptedBytes);
                }
                /// <summary>
                /// 使用RSA私钥对字符串解密函数
                /// </summary>
                /// <param name="privateKey"></param>
                /// <param name="decryptString"></param>
                /// <returns></returns>
                public static string GetRSADecrypt(string privateKey, string decryptString)
                {
                    var provider = new System.Security.Cryptography.RSACryptoServiceProvider();
                    provider.FromXmlString(privateKey);
                    // Expects Base64 text as produced by GetRSAEncryptStr and a key string that
                    // includes the private part.
                    var toDecryptArray = Convert.FromBase64String(decryptString);
                    var decryptedBytes = provider.Decrypt(toDecryptArray, false);
                    return new UnicodeEncoding().GetString(decryptedBytes);
                }
                /// <summary>
                /// 使用RSA公钥对字符串加密并保存至文本
                /// </summary>
                /// <param name="publicKey"></param>
                /// <param name="encryptStr"></param>
                /// <param name="textPath"></param>
                public static void GetRSAEncryptStrSaveText(string publicKey, string encryptStr, string textPath)
                {
                    // Deletes any earlier file so the text file ends up holding only this
                    // ciphertext; if the file is absent, its directory is created instead.
                    RENet.SetFilePath(textPath, true);
                    if (!File.Exists(textPath))
                    {
                        string str = GetRSAEncryptStr(publicKey, encryptStr);
                        // WriteToTxt appends a line break after the Base64 text; ReadTxt drops it
                        // again when the file is read back.
                        RENet.WriteToTxt(textPath, str);
                    }
                }
                /// <summary>
                /// 使用RSA私钥对字符串解密text文件
                /// </summary>
                /// <param name="privateKey"></param>
                /// <param name="textPath"></param>
                /// <returns></returns>
                public static string GetRSADecryptByText(string privateKey, string textPath)
                {
                    // ReadTxt removes line breaks, so Convert.FromBase64String receives only the
                    // stored Base64 text.
                    string decryptString = RENet.ReadTxt(textPath);
                    return GetRSADecrypt(privateKey, decryptString);
                }
            }
        }
        /// <summary>
        /// 是否进入网络调试模式
        /// </summary>
        public static bool testMode = false;
        /// <summary>
        /// Static fields are initialized in textual order, so GetUrl sees testMode as false here.
        /// ipUsl and the URLs built from it are computed once; setting testMode later does not
        /// change them.
        /// </summary>
        public static string ipUsl = GetUrl();
        public static string oosKeyPass = ipUsl + "/re/ooskeyandpass";
        public static string extestnetwork = ipUsl + "/testnetwork";
        /// <summary>
        /// HttpPost数据提交
        /// </summary>
        /// <param name="Url"></param>
        /// <param name="postStrs"></param>
        /// <returns></returns>
        public static string GetHttpPostStrInfoOnePost(string Url, List<string> postStrs,int timeout)
        {
            try
            {
                //创建HttpWebRequest对象  
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
                string postData = "";
                // Joins the encrypted fields with "&". An empty list makes postStrs[-1] throw, and
                // the catch returns the server-error string.
                for (int i = 0; i < postStrs.Count - 1; i++)
                {
                    postData = postData + REEAndD_EncryptByAES(postStrs[i]) + "&";
                }
                postData = postData + REEAndD_EncryptByAES(postStrs[postStrs.Count - 1]);
                // ASCII is enough for the hex values. Any non-ASCII character in a field name
                // would be sent as "?".
                byte[] data = Encoding.ASCII.GetBytes(postData);

                //设置HttpWebRequest的相关属性  
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = data.Length;
                request.KeepAlive = false;
                // HttpWebRequest.Timeout is in milliseconds and covers waiting for the response.
                request.Timeout = timeout;
                //设置请求参数
                using (Stream newStream = request.GetRequestStream())
                {
                    newStream.Write(data, 0, data.Length);
                }


                //获得响应信息  
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    string strInfo = new StreamReader(response.GetResponseStream()).ReadToEnd();
                    response.Close();
                    return strInfo;
                }
            }
            catch
            {
                // Any failure, such as a timeout, a refused connection or an HTTP error status,
                // becomes this sentinel, which GetHttpPostStrInfo treats as a signal to retry.
                return REpublicStr.servererror;
            }
        }
        public static string GetHttpPostStrInfo(string Url, List<string> postStrs)
        {
            try
            {
                // The first attempt waits 2000 ms, and each retry adds 1000 ms, up to 12000 ms. At
                // most 11 posts are made, so waiting can total about 77 seconds before the
                // sentinel is returned.
                int timeout = 2000;
                string strInfo = GetHttpPostStrInfoOnePost(Url, postStrs, timeout);
                for (int i = 0; i < 10; i++)
                {
                    if (strInfo== REpublicStr.servererror)
                    {
                        timeout = timeout + 1000;
                        strInfo= GetHttpPostStrInfoOnePost(Url, postStrs, timeout);
                    }
                    else
                    {
                        break;
                    }
                }
                return strInfo;

            }
            catch
            {
                return REpublicStr.servererror;
            }
        }
        /// <summary>
        /// 加密网络传输数据
        /// </summary>
        /// <param name="postStr"></param>
        /// <returns></returns>
        public static string REEAndD_EncryptByAES(string postStr)
        {
            string postKey = "";
            string postValue = "";
            bool isPostValue = false;
            // Splits at the first "=" only; later "=" signs stay in the value, so "macid=a=b"
            // gives key "macid" and value "a=b". Without "=", the whole string is the key and an
            // empty value is encrypted.
            foreach (var item in postStr)
            {
                if (item == '=' && !isPostValue)
                {
                    isPostValue = true;
                }
                else
                {
                    if (!isPostValue)
                    {
                        postKey = postKey + item.ToString();
                    }
                    if (isPostValue)
                    {
                        postValue = postValue + item.ToString();
                    }
                }
            }
            var encryptedPostValue = RESocket.MCEAndD.AES.EncryptByAES(postValue);
            // Only the value is encrypted; the key is sent as written.
            return postKey + "=" + encryptedPostValue;
        }
        /// <summary>
        /// 测试网络连通性
        /// </summary>
        /// <returns></returns>
        public static bool TestNetworkBool()
        {
            try
            {
                // True only when the test URL answers with the text Networkconnectionnormal. Any
                // exception, including no connection, gives false.
                SocketResult socketResult = RESocket.GetWebServerTestNetwork(extestnetwork);
                if (socketResult == SocketResult.Networkconnectionnormal)
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 获取服务器数据
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static SocketResult GetWebServerTestNetwork(string url)
        {
            System.Net.WebRequest webRequest = System.Net.WebRequest.Create(url);
            using (System.Net.WebResponse webResponse = webRequest.GetResponse())
            {
                // A plain GET whose reply is decoded as gb2312; errors are not caught here, so
                // callers get the exception.
                System.IO.StreamReader sr = new System.IO.StreamReader(webResponse.GetResponseStream(), Encoding.GetEncoding("gb2312"));
                string testValue = sr.ReadToEnd();
                sr.Close();
                return GetSocKetResultByWebInof(testValue);
            }
        }
        /// <summary>
        /// 输入原始信息输出SocketResult格式
        /// </summary>
        /// <param name="webInfoStr"></param>
        /// <returns></returns>
        public static SocketResult GetSocKetResultByWebInof(string webInfoStr)
        {
            string noSpaceStr = webInfoStr.Replace(" ", "");
            // Only spaces are removed, and names must match exactly, case included. Checking
            // GetNames first also stops numeric replies like "3" from being parsed into enum
            // values by Enum.Parse.
            if (Enum.GetNames(typeof(SocketResult)).Contains(noSpaceStr))
            {
                return (SocketResult)Enum.Parse(typeof(SocketResult), noSpaceStr);
            }
            else
            {
                return SocketResult.SocketResultUndefined;
            }

        }
        /// <summary>
        /// 测试服务器推送信息
        /// </summary>
        /// <param name="macid"></param>
        /// <param name="revitVersion"></param>
        /// <returns></returns>
        public static SocketResult GetPromptUsersForNewMessages(string macid, string revitVersion)
        {
            string url = ipUsl + "/re/exrepromptusersfornewmessages";
            List<string> postStrs = new List<string>();
            postStrs.Add("macid=" + macid);
            // "reivtversion" is the field name this request sends.
            postStrs.Add("reivtversion=" + revitVersion);
            return GetSocKetResultByWebInof(GetHttpPostStrInfo(url, postStrs));
        }
        /// <summary>
        /// 查询是否有新信息发送给用户
        /// </summary>
        /// <returns></returns>
        public static bool IsNewMessagesToUser()
        {
            try
            {
                bool isNewMessagesToUser = false;
                // Checks connectivity first, so an offline machine returns false at once instead
                // of running the full post retry sequence.
                if (TestNetworkBool() == false)return isNewMessagesToUser;
                    SocketResult getPromptUsersForNewMessages = GetPromptUsersForNewMessages(REComputerInfoHelper.MacAddress, REpublicStr._ReivtVersion);
                    if (getPromptUsersForNewMessages == SocketResult.Newapplicationsarebeingpushedtousers)
                    {
                        isNewMessagesToUser = true;
                    }
                    return isNewMessagesToUser;
            }
            catch
            {
                return false;
            }
        }
        public static string GetUrl()
        {
            // A non-empty RESTARTUP_SERVER_URL environment variable takes priority over both
            // built-in addresses.
            string serverUrl = Environment.GetEnvironmentVariable("RESTARTUP_SERVER_URL");
            if (!string.IsNullOrEmpty(serverUrl)) return serverUrl;
            if (testMode)
            {
                REts.TsNt("现在为测试调试模式");


                return "http://203.0.113.10:3000";
            }
            else
            {
                return "https://www.server.example";
            }
        }
        /// <summary>
        /// 获取阿里云配置参数
        /// </summary>
        /// <returns></returns>
        public static string GetOOSBucketInfo(string macid)
        {
            try
            {
                string url = RESocket.ipUsl + "/re/exregetoosbucketinfo";
                List<string> postStrs = new List<string>();
                postStrs.Add("macid=" + macid);
                // Returns the raw server reply, which is the server-error sentinel if every
                // attempt fails. The empty string is returned only if building or sending the
                // request throws past those checks.
                return RESocket.GetHttpPostStrInfo(url, postStrs);
            }
            catch (Exception ex)
            {
                REts.TsNt(ex);
                return "";
            }


        }

        public static string EncryptStrByAES(string str)
        {
            try
            {
                 // An empty string is returned if encryption throws.
                 return RESocket.MCEAndD.AES.EncryptByAES(str);
            }
            catch
            {
                return string.Empty;
            }
           
        }
        public static string DecryptStrByAES(string str)
        {
            try
            {
                // Malformed hex or the wrong key ends up here. The exception is passed to
                // REts.TsNt and the empty string is returned, so callers cannot tell failure from
                // an encrypted empty string.
                return RESocket.MCEAndD.AES.DecryptByAES(str);
            }
            catch (Exception ex)
            {
                REts.TsNt(ex);
                return string.Empty;
            }
          
        }
    }
}
