using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using REStartup.Server;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace REStartup.Tests
{
    /// <summary>
    /// What every test runs in: a working folder of its own, under which the add-in's main folder
    /// D:/… lies on Linux, the server stand-in on a copy of its sample data, to which
    /// RESTARTUP_SERVER_URL points, and a thread that closes each WinForms message box (REts.TsNt)
    /// as a user would.
    /// </summary>
    public static class TestEnvironment
    {
        public static readonly string BinDir = AppDomain.CurrentDomain.BaseDirectory;
        public static readonly string ServerData;
        private static readonly int port;
        private static HttpListener server;

        static TestEnvironment()
        {
            string work = Path.Combine(Path.GetTempPath(), "restartup-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(work);
            Environment.CurrentDirectory = work;
            ServerData = Path.Combine(work, "server");
            CopyFolder(Path.Combine(BinDir, "data"), ServerData);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = Program.Start(port, ServerData);
            Environment.SetEnvironmentVariable("RESTARTUP_SERVER_URL", "http://127.0.0.1:" + port);
            new Thread(CloseMessageBoxes) { IsBackground = true }.Start();
        }

        public static string MainDir { get { return REpublicStr._MainLocalDir; } }

        /// <summary>Empties the main folder.</summary>
        public static void Reset()
        {
            if (Directory.Exists(MainDir)) Directory.Delete(MainDir, true);
            Directory.CreateDirectory(MainDir);
        }

        /// <summary>The bucket's object under the server's data folder.</summary>
        public static string BucketObject(string key)
        {
            return Path.Combine(ServerData, "oss", "rebucket", key);
        }

        /// <summary>Runs the action with the server stopped, then starts it again.</summary>
        public static void WithServerDown(Action action)
        {
            server.Close();
            try { action(); }
            finally { server = Program.Start(port, ServerData); }
        }

        /// <summary>Runs the action and gives what it wrote to the console.</summary>
        public static string CaptureConsole(Action action)
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try { action(); }
            finally { Console.SetOut(console); }
            return output.ToString();
        }

        private static void CopyFolder(string from, string to)
        {
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string target = to + file.Substring(from.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
        }

        private static void CloseMessageBoxes()
        {
            while (true)
            {
                Thread.Sleep(200);
                try
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                        form.BeginInvoke(new Action(form.Close));
                }
                catch (Exception) { }
            }
        }
    }
}
