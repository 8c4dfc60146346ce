using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace REStartup.Tests
{
    /// <summary>
    /// What every test runs in: a working folder of its own, under which the add-in's main folder
    /// D:/… lies on Linux, and a thread that closes each WinForms message box (REts.TsNt) as a user would.
    /// </summary>
    public static class TestEnvironment
    {
        public static readonly string BinDir = AppDomain.CurrentDomain.BaseDirectory;

        static TestEnvironment()
        {
            string work = Path.Combine(Path.GetTempPath(), "restartup-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(work);
            Environment.CurrentDirectory = work;
            new Thread(CloseMessageBoxes) { IsBackground = true }.Start();
        }

        public static string MainDir { get { return REpublicStr._MainLocalDir; } }

        /// <summary>Empties the main folder.</summary>
        public static void Reset()
        {
            if (Directory.Exists(MainDir)) Directory.Delete(MainDir, true);
            Directory.CreateDirectory(MainDir);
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
                catch (InvalidOperationException) { }
            }
        }
    }
}
