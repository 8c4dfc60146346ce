// Stand-in for Revit's start: `mono Revit.exe <manifest> <version>` does the host's part for the
// add-ins the manifest names, starting each Application, printing the ribbon they built, running
// each Command once on an active document, then shutting the Applications down.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Autodesk.Revit
{
    /// <summary>
    /// Reads the AddIn elements of the manifest and loads each class from its Assembly path,
    /// resolved against the manifest's folder. Every Application starts on one shared
    /// UIControlledApplication before any Command runs. Each Command gets a fresh UIApplication,
    /// and the started Applications shut down in start order.
    /// </summary>
    public static class Host
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: mono Revit.exe <manifest.addin> <version>");
                return 2;
            }
            string manifest = Path.GetFullPath(args[0]);
            var addIns = XElement.Load(manifest).Elements("AddIn").ToList();
            var application = new UIControlledApplication(args[1]);
            var started = new List<IExternalApplication>();
            foreach (XElement addIn in addIns.Where(a => (string)a.Attribute("Type") == "Application"))
            {
                var externalApplication = (IExternalApplication)Create(manifest, addIn);
                Console.WriteLine("OnStartup " + addIn.Element("FullClassName").Value + ": " + externalApplication.OnStartup(application));
                started.Add(externalApplication);
            }
            PrintRibbon(application);
            foreach (XElement addIn in addIns.Where(a => (string)a.Attribute("Type") == "Command"))
            {
                var command = (IExternalCommand)Create(manifest, addIn);
                string message = "";
                var data = new ExternalCommandData { Application = new UIApplication(args[1]) };
                Console.WriteLine("Command " + addIn.Element("FullClassName").Value + ": " + command.Execute(data, ref message, new ElementSet()));
            }
            foreach (IExternalApplication externalApplication in started)
            {
                Console.WriteLine("OnShutdown " + externalApplication.GetType().FullName + ": " + externalApplication.OnShutdown(application));
            }
            return 0;
        }

        private static object Create(string manifest, XElement addIn)
        {
            string assembly = Path.Combine(Path.GetDirectoryName(manifest), addIn.Element("Assembly").Value);
            return Assembly.LoadFrom(assembly).CreateInstance(addIn.Element("FullClassName").Value, false);
        }

        private static void PrintRibbon(UIControlledApplication application)
        {
            foreach (string tab in application.Tabs)
            {
                Console.WriteLine("Tab " + tab);
                foreach (RibbonPanel panel in application.GetRibbonPanels(tab))
                {
                    Console.WriteLine("  Panel " + panel.Name);
                    foreach (RibbonItem item in panel.GetItems()) PrintItem(item, "    ");
                }
            }
        }

        private static void PrintItem(RibbonItem item, string indent)
        {
            var button = item as PushButton;
            Console.WriteLine(indent + item.GetType().Name + " " + item.ItemText
                + (button == null ? "" : " (" + button.AssemblyName + ", " + button.ClassName + ")"));
            if (item is PulldownButton pulldown)
            {
                foreach (PushButton pushButton in pulldown.GetItems()) PrintItem(pushButton, indent + "  ");
            }
        }
    }
}
