// Stand-in for the Revit API (RevitAPI, RevitAPIUI and AdWindows): Revit is a host program that
// can't be had here, so this holds only the types and members that REStartup uses. The ribbon
// keeps what is added to it; a TaskDialog writes its texts to the console and answers at once.
// Image properties are typed object: WPF's ImageSource is not on Mono.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.Attributes
{
    /// <summary>
    /// Keeps the ribbon in plain lists: panels carry their tab's name and are found by it, each
    /// panel keeps the items its RibbonItemData objects build, and a pulldown keeps the push
    /// buttons added to it.
    /// </summary>
    public enum TransactionMode { Manual }

    public enum RegenerationOption { Manual }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RegenerationAttribute : Attribute
    {
        public RegenerationAttribute(RegenerationOption option) { }
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    public class Application
    {
        public string VersionNumber { get; internal set; }
    }

    public class ControlledApplication
    {
        public string VersionNumber { get; internal set; }
    }
}

namespace Autodesk.Revit.DB
{
    public class Document { }

    public class ElementSet { }
}

namespace Autodesk.Revit.UI
{
    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public class ExternalCommandData
    {
        public UIApplication Application { get; set; }
    }

    public class UIApplication
    {
        public UIApplication(string versionNumber)
        {
            Application = new Application { VersionNumber = versionNumber };
            ActiveUIDocument = new UIDocument();
        }
        public Application Application { get; }
        public UIDocument ActiveUIDocument { get; }
    }

    public class UIDocument
    {
        public Document Document { get; } = new Document();
    }

    public class UIControlledApplication
    {
        private readonly List<RibbonPanel> panels = new List<RibbonPanel>();

        public UIControlledApplication(string versionNumber)
        {
            ControlledApplication = new ControlledApplication { VersionNumber = versionNumber };
        }
        public ControlledApplication ControlledApplication { get; }
        /// <summary>The tabs in the order they were created.</summary>
        public List<string> Tabs { get; } = new List<string>();

        /// <summary>
        /// A repeated tab name is simply added again; Revit throws an ArgumentException for a tab
        /// that already exists.
        /// </summary>
        public void CreateRibbonTab(string tabName) { Tabs.Add(tabName); }

        /// <summary>
        /// Any tab name is accepted here, even one never created; Revit throws for a missing tab or
        /// for a panel name already used in it.
        /// </summary>
        public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            var panel = new RibbonPanel(tabName, panelName);
            panels.Add(panel);
            return panel;
        }

        public List<RibbonPanel> GetRibbonPanels(string tabName)
        {
            return panels.Where(p => p.TabName == tabName).ToList();
        }
    }

    public class RibbonPanel
    {
        private readonly List<RibbonItem> items = new List<RibbonItem>();

        internal RibbonPanel(string tabName, string name) { TabName = tabName; Name = name; }
        public string TabName { get; }
        public string Name { get; }

        public RibbonItem AddItem(RibbonItemData itemData)
        {
            return AddStacked(itemData)[0];
        }

        public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2)
        {
            return AddStacked(item1, item2);
        }

        public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2, RibbonItemData item3)
        {
            return AddStacked(item1, item2, item3);
        }

        public IList<RibbonItem> GetItems() { return items; }

        private IList<RibbonItem> AddStacked(params RibbonItemData[] data)
        {
            var added = data.Select(d => d.CreateItem()).ToList();
            items.AddRange(added);
            return added;
        }
    }

    public abstract class RibbonItemData
    {
        /// <summary>
        /// The name is dropped, so no item name is checked for being unique in its panel as Revit
        /// checks it.
        /// </summary>
        protected RibbonItemData(string name, string text) { Text = text; }
        public string Text { get; }
        public string ToolTip { get; set; }
        public string LongDescription { get; set; }
        public object Image { get; set; }
        public object LargeImage { get; set; }
        public object ToolTipImage { get; set; }

        /// <summary>
        /// Does nothing here, where Revit attaches the help to the item.
        /// </summary>
        public void SetContextualHelp(ContextualHelp contextualHelp) { }

        internal abstract RibbonItem CreateItem();
    }

    public class PushButtonData : RibbonItemData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text)
        {
            AssemblyName = assemblyName;
            ClassName = className;
        }
        public string AssemblyName { get; }
        public string ClassName { get; }

        internal override RibbonItem CreateItem() { return new PushButton(this); }
    }

    public class PulldownButtonData : RibbonItemData
    {
        public PulldownButtonData(string name, string text) : base(name, text) { }

        internal override RibbonItem CreateItem() { return new PulldownButton(this); }
    }

    public class SplitButtonData : PulldownButtonData
    {
        public SplitButtonData(string name, string text) : base(name, text) { }

        internal override RibbonItem CreateItem() { return new SplitButton(this); }
    }

    public class RibbonItem
    {
        private readonly Autodesk.Windows.RibbonItem ribbonItem = new Autodesk.Windows.RibbonItem();

        internal RibbonItem(RibbonItemData data)
        {
            ItemText = data.Text;
            ToolTip = data.ToolTip;
            LongDescription = data.LongDescription;
            ToolTipImage = data.ToolTipImage;
        }
        public string ItemText { get; set; }
        public string ToolTip { get; set; }
        public string LongDescription { get; set; }
        public object ToolTipImage { get; set; }

        // Not public, as in Revit: add-ins reach the underlying ribbon item by reflection.
        internal Autodesk.Windows.RibbonItem getRibbonItem() { return ribbonItem; }
    }

    public class PushButton : RibbonItem
    {
        internal PushButton(PushButtonData data) : base(data)
        {
            AssemblyName = data.AssemblyName;
            ClassName = data.ClassName;
        }
        public string AssemblyName { get; }
        public string ClassName { get; }
    }

    public class PulldownButton : RibbonItem
    {
        private readonly List<PushButton> buttons = new List<PushButton>();

        internal PulldownButton(PulldownButtonData data) : base(data) { }

        public PushButton AddPushButton(PushButtonData buttonData)
        {
            var button = new PushButton(buttonData);
            buttons.Add(button);
            return button;
        }

        public IList<PushButton> GetItems() { return buttons; }
    }

    public class SplitButton : PulldownButton
    {
        internal SplitButton(SplitButtonData data) : base(data) { }
    }

    public enum ContextualHelpType { Url }

    public class ContextualHelp
    {
        public ContextualHelp(ContextualHelpType helpType, string helpPath) { }
    }

    [Flags]
    public enum TaskDialogCommonButtons { None = 0, Ok = 1, Yes = 2, No = 4, Close = 32 }

    public enum TaskDialogResult { None = 0, Ok = 1, Yes = 6, No = 7, Close = 8 }

    public enum TaskDialogIcon { TaskDialogIconNone, TaskDialogIconWarning }

    public class TaskDialog
    {
        public TaskDialog(string title) { Title = title; }
        public string Title { get; set; }
        public string MainInstruction { get; set; }
        public string MainContent { get; set; }
        public string ExpandedContent { get; set; }
        public string VerificationText { get; set; }
        public TaskDialogIcon MainIcon { get; set; }
        public TaskDialogCommonButtons CommonButtons { get; set; }
        public TaskDialogResult DefaultButton { get; set; }

        /// <summary>Writes the dialog's texts and answers its default button, else the first of its buttons.</summary>
        public TaskDialogResult Show()
        {
            Console.WriteLine("TaskDialog " + Title + ": " + MainInstruction);
            if (MainContent != null) Console.WriteLine("  MainContent: " + MainContent);
            if (ExpandedContent != null) Console.WriteLine("  ExpandedContent: " + ExpandedContent);
            if (VerificationText != null) Console.WriteLine("  VerificationText: " + VerificationText);
            if (DefaultButton != TaskDialogResult.None) return DefaultButton;
            // With no DefaultButton, Yes|No answers Yes (6): the flags come in ascending order,
            // the first one set wins, and its name picks the result. With no button set, the
            // answer is None.
            var first = Enum.GetValues(typeof(TaskDialogCommonButtons)).Cast<TaskDialogCommonButtons>()
                .FirstOrDefault(b => b != TaskDialogCommonButtons.None && CommonButtons.HasFlag(b));
            return first == TaskDialogCommonButtons.None ? TaskDialogResult.None
                : (TaskDialogResult)Enum.Parse(typeof(TaskDialogResult), first.ToString());
        }

        /// <summary>Nobody ticks the box here.</summary>
        public bool WasVerificationChecked() { return false; }

        public static TaskDialogResult Show(string title, string mainInstruction)
        {
            return new TaskDialog(title) { MainInstruction = mainInstruction, CommonButtons = TaskDialogCommonButtons.Close }.Show();
        }
    }
}

namespace Autodesk.Windows
{
    public class RibbonItem
    {
        public object ToolTip { get; set; }
    }

    public class RibbonToolTip
    {
        public string Title { get; set; }
        public string Content { get; set; }
        public string ExpandedContent { get; set; }
        public Uri ExpandedVideo { get; set; }
        public object ExpandedImage { get; set; }
    }
}
