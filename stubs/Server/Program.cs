// Stand-in for the platform's web server and the Aliyun OSS bucket behind it, on 127.0.0.1:
// `mono Server.exe <port> <data-folder>`. Every answer comes from the request and the data folder:
// bucket.json (the bucket's settings), newmessages.json (which macid has news for which Revit
// version) and oss/<bucket>/<key> (the bucket's objects, for stubs/Aliyun.OSS).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace REStartup.Server
{
    /// <summary>
    /// Answers requests on a background thread that runs until the listener is closed, routing by
    /// path. The network check gets a fixed text, and bucket.json comes back with its endpoint set
    /// to this server's /oss route. The news check decrypts the posted form and matches its macid
    /// and reivtversion. Objects are stored as files under /oss/. An exception while answering
    /// gives status 500, and an unknown path gives 404.
    /// </summary>
    public static class Program
    {
        // RESocket's AES key and IV, with which it encrypts each form value: the protocol's encoding.
        private const string AesKey = "PLACEHOLDER_AES_KEY_0123456789AB";
        private const string AesIv = "PLACEHOLDER_IV_0";

        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: mono Server.exe <port> <data-folder>");
                return 2;
            }
            Start(int.Parse(args[0]), args[1]);
            Console.WriteLine("Server on http://127.0.0.1:" + args[0] + "/, data in " + args[1]);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        public static HttpListener Start(int port, string dataFolder)
        {
            string address = "http://127.0.0.1:" + port + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(address);
            listener.Start();
            new Thread(() => Serve(listener, address, dataFolder)) { IsBackground = true }.Start();
            return listener;
        }

        private static void Serve(HttpListener listener, string address, string dataFolder)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                try { Answer(context, address, dataFolder); }
                catch (Exception e)
                {
                    context.Response.StatusCode = 500;
                    Console.Error.WriteLine(e);
                }
                finally { context.Response.Close(); }
            }
        }

        private static void Answer(HttpListenerContext context, string address, string dataFolder)
        {
            string path = context.Request.Url.AbsolutePath;
            if (path == "/testnetwork")
            {
                Write(context, "Networkconnectionnormal");
            }
            else if (path == "/re/exregetoosbucketinfo")
            {
                JObject bucket = JObject.Parse(File.ReadAllText(Path.Combine(dataFolder, "bucket.json")));
                bucket["endpoint"] = address + "oss";
                Write(context, bucket.ToString());
            }
            else if (path == "/re/exrepromptusersfornewmessages")
            {
                Dictionary<string, string> form = ReadForm(context.Request);
                bool news = JArray.Parse(File.ReadAllText(Path.Combine(dataFolder, "newmessages.json")))
                    .Any(n => (string)n["macid"] == form["macid"] && (string)n["reivtversion"] == form["reivtversion"]);
                Write(context, news ? "Newapplicationsarebeingpushedtousers" : "Nonewapplicationispushedtotheuser");
            }
            else if (path.StartsWith("/oss/"))
            {
                AnswerObject(context, Path.Combine(dataFolder, Uri.UnescapeDataString(path.Substring(1))));
            }
            else
            {
                context.Response.StatusCode = 404;
            }
        }

        /// <summary>PUT stores the object, GET and HEAD give it with its MD5 as ETag; a presigned URL holds until it Expires.</summary>
        private static void AnswerObject(HttpListenerContext context, string file)
        {
            HttpListenerResponse response = context.Response;
            if (context.Request.HttpMethod == "PUT")
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                using (FileStream stream = File.Create(file)) context.Request.InputStream.CopyTo(stream);
                return;
            }
            // The request is refused with 403 only once it is past its Expires second; no
            // signature is checked, as OSS would check one.
            string expires = context.Request.QueryString["Expires"];
            if (expires != null && long.Parse(expires) < DateTimeOffset.UtcNow.ToUnixTimeSeconds())
            {
                response.StatusCode = 403;
                return;
            }
            if (!File.Exists(file))
            {
                response.StatusCode = 404;
                return;
            }
            byte[] content = File.ReadAllBytes(file);
            using (MD5 md5 = MD5.Create())
                response.AddHeader("ETag", "\"" + BitConverter.ToString(md5.ComputeHash(content)).Replace("-", "") + "\"");
            response.ContentLength64 = content.Length;
            if (context.Request.HttpMethod == "GET") response.OutputStream.Write(content, 0, content.Length);
        }

        /// <summary>The form's values, each decrypted as RESocket.REEAndD_EncryptByAES encrypted it.</summary>
        private static Dictionary<string, string> ReadForm(HttpListenerRequest request)
        {
            string body = new StreamReader(request.InputStream).ReadToEnd();
            return body.Split('&').Select(pair => pair.Split(new[] { '=' }, 2))
                .ToDictionary(pair => pair[0], pair => Decrypt(pair[1]));
        }

        private static string Decrypt(string hex)
        {
            byte[] cipher = Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(2 * i, 2), 16)).ToArray();
            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(Encoding.UTF8.GetBytes(AesKey), Encoding.UTF8.GetBytes(AesIv)))
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
        }

        private static void Write(HttpListenerContext context, string text)
        {
            byte[] body = Encoding.UTF8.GetBytes(text);
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }
    }
}
