/*
 * Builds the add-in's Revit ribbon at startup. CreateRibbonFixedTab adds one fixed tab with two
 * push buttons, and switches the tab name, panel name, tooltip and icons to a starred variant when
 * the new-messages check returns true. CreateRibbon loads an XML file and walks RibbonTab, then
 * RibbonPanel, then item elements. It dispatches each item by its element name to the push,
 * pulldown, split or stacked builders, and every one of these builds its PushButtonData through
 * GetPushButtonData. The image setters skip paths whose file does not exist. Tooltips on XML push
 * buttons are rebuilt through reflection on the underlying Autodesk.Windows item so that a video
 * can be shown.
 */
using Autodesk.Revit.UI;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace REStartup
{
    public static class RibbonHelper
    {
        /// <summary>
        /// 在功能区创建固定的标签页
        /// 使用RibbonPanel.AddItem方法将项目添加到功能区面板,
        /// 使用RibbonPanel.AddStackedItems方法可将多个项目填充到窄面板
        /// </summary>
        /// <param name="application"></param>
        ///  
        public static void CreateRibbonFixedTab(UIControlledApplication application)
        {
            try
            {
                // The check is queried once, and its result chooses both the starred names and the
                // main button's resources, so the two always match.
                bool isNewMessagesToUser = RESocket.IsNewMessagesToUser();
                string Tab = "插件宝";
                string Panel = "插件宝";
                if (isNewMessagesToUser)
                {
                    Tab = "插件宝*";
                    Panel = "插件宝*";
                }
                // Any exception while creating the tab, panel or buttons is caught below and shown
                // with REts.TsNt. Buttons not yet added at that point are then missing.
                application.CreateRibbonTab(Tab);
                RibbonPanel ribbonPanel = application.CreateRibbonPanel(Tab, Panel);
                string name = "revitExternalevrenor";
                string text = "插件宝";
                string assemblyName = REpublicStr._MainDll;
                string className = "RevitExternal.MainClass";
                // On click, Revit loads the assembly at the REpublicStr._MainDll path and runs the
                // named class. The name must be unique within the panel.
                PushButtonData pushButtonData = new PushButtonData(name, text, assemblyName, className);
                #region  
                if (isNewMessagesToUser)
                {
                    pushButtonData.ToolTip = "*有新的消息，一个开发人员可以上传，用户可以快速使用插件的平台";
                    SetImage(pushButtonData, REpublicStr._MainDllImageNewMessage);
                    SetLargeImage(pushButtonData, REpublicStr._MainDllLargeImageNewMessage);
                    SetToolTipImage(pushButtonData, REpublicStr._MainDllToolTipImageGifNewMessage);
                }
                else
                {
                    pushButtonData.ToolTip = "一个开发人员可以上传，用户可以快速使用插件的平台";
                    SetImage(pushButtonData, REpublicStr._MainDllImage);
                    SetLargeImage(pushButtonData, REpublicStr._MainDllLargeImage);
                    SetToolTipImage(pushButtonData, REpublicStr._MainDllToolTipImageGifImage);
                }
                #endregion
                string name1 = "revitExternalMyCollection";
                string text1 = "已收藏";
                string assemblyName1 = REpublicStr._MainDll;
                string className1 = "RevitExternal.MyCollection";
                PushButtonData pushButtonData1 = new PushButtonData(name1, text1, assemblyName1, className1);
                pushButtonData1.ToolTip = "已经收藏的程序";
                SetImage(pushButtonData1, REpublicStr._MainDllMyCollectionImage);
                SetLargeImage(pushButtonData1, REpublicStr._MainDllMyCollectionLargeImage);
                SetToolTipImage(pushButtonData1, REpublicStr._MainDllToolTipMyCollectionImageGifImage);
                // The collection button is added before the main button, so it comes first in the
                // panel.
                ribbonPanel.AddItem(pushButtonData1);
                ribbonPanel.AddItem(pushButtonData);
            }
            catch (Exception ex)
            {
                REts.TsNt(ex);
            }

        }
        #region 创建新的面板 ribbon
        /// <summary>
        /// 创建新的面板 ribbon
        /// </summary>
        /// <param name="application"></param>
        /// <param name="ribbonXmlPath"></param>
        public static void CreateRibbon(UIControlledApplication application, string ribbonXmlPath)
        {
            // A missing XML file leaves the ribbon unchanged and raises no error.
            if (!System.IO.File.Exists(ribbonXmlPath))
                return;

            XElement ribbonXml = XElement.Load(ribbonXmlPath);

            // Descendants matches RibbonTab elements at any depth, not only direct children of the
            // root.
            var tabEntries = from tab in ribbonXml.Descendants("RibbonTab") select tab;

            foreach (XElement tab in tabEntries)
            {
                CreateRibbonTab(application, tab);
            }
        }
        #endregion
        /// <summary>
        /// Each tab element creates a Revit tab named by its Name attribute. Panels are likewise
        /// found at any depth below it.
        /// </summary>
        private static void CreateRibbonTab(UIControlledApplication application, XElement tab)
        {
            string tabName = GetAttributeValue(tab, "Name");
            application.CreateRibbonTab(tabName);

            var panelEntries = from panel in tab.Descendants("RibbonPanel")
                               select panel;

            foreach (XElement panel in panelEntries)
            {
                CreateRibbonPanel(application, tabName, panel);
            }
        }
        private static void CreateRibbonPanel(UIControlledApplication application, string tabName, XElement panel)
        {
            string panelName = GetAttributeValue(panel, "Name");
            RibbonPanel ribbonPanel = application.CreateRibbonPanel(tabName, panelName);

            // Only direct children become items. Elements with names that CreateRibbonItem does
            // not recognise are ignored.
            var itemEntries = from item in panel.Elements()
                              select item;

            foreach (XElement item in itemEntries)
            {
                CreateRibbonItem(ribbonPanel, item);
            }
        }
        private static void CreateRibbonItem(RibbonPanel ribbonPanel, XElement item)
        {
            // XName compares with a string through implicit conversion, so element names must be
            // written without an XML namespace.
            if (item.Name == "PulldownButton")
            {
                ribbonPanel.AddPullDownButton(item);
            }
            else if (item.Name == "SplitButton")
            {
                ribbonPanel.AddSplitButton(item);
            }
            else if (item.Name == "StackedItems")
            {
                ribbonPanel.AddStackedItems(item);
            }
            else if (item.Name == "PushButton")
            {
                var pb = ribbonPanel.AddItem(GetPushButtonData(item));
                // A failure to rebuild the tooltip is swallowed, so the button stays with the
                // plain tooltip already set from its PushButtonData.
                try
                {
                    SetRibbonItemToolTip(pb, item);
                }
                catch { }
            }
        }


        /// <summary>
        /// 提取数据 新建实例
        /// </summary>
        /// <param name="xButton"></param>
        /// <returns></returns>
        private static PushButtonData GetPushButtonData(XElement xButton)
        {
            // Name and Text come from attributes, and everything else comes from child elements.
            // An absent child yields null. For example, a missing LargeImage passes null to
            // SetLargeImage, where File.Exists(null) is false, so no image is set.
            string name = GetAttributeValue(xButton, "Name");
            string text = GetAttributeValue(xButton, "Text");
            string assemblyName = GetChildNodeValue(xButton, "AssemblyName");
            string className = GetChildNodeValue(xButton, "ClassName");

            PushButtonData pushButtonData =
                new PushButtonData(name, text, assemblyName, className);

            pushButtonData.ToolTip = GetChildNodeValue(xButton, "ToolTip");
            pushButtonData.LongDescription = GetChildNodeValue(xButton, "LongDescription");
            SetLargeImage(pushButtonData, GetChildNodeValue(xButton, "LargeImage"));
            SetImage(pushButtonData, GetChildNodeValue(xButton, "Image"));
            SetToolTipImage(pushButtonData, GetChildNodeValue(xButton, "ToolTipImage"));
            SetContextualHelp(pushButtonData, GetChildNodeValue(xButton, "HelperUrl"));

            return pushButtonData;
        }

        #region 提示信息
        /// <summary> 设置工具提示
        /// <para>Title = 按钮文字</para>
        /// <para>Content = ToolTip</para>
        /// <para>ExpandedContent = LongDescription</para>
        /// <para>ToolTipImage 对应的 swf 文件存在时显示视频，否则显示图片</para>
        /// </summary>
        /// <param name="item"></param>
        /// <param name="XmlItem"></param>
        private static void SetRibbonItemToolTip(RibbonItem item, XElement XmlItem)
        {
            Autodesk.Windows.RibbonItem target = GetRibbonItem(item);
            if (target == null) return;
            Autodesk.Windows.RibbonToolTip rt = new Autodesk.Windows.RibbonToolTip();
            rt.Title = item.ItemText;
            rt.Content = item.ToolTip;
            rt.ExpandedContent = item.LongDescription;

            // The XML value is treated as relative to REpublicStr._ImagesPath here.
            string path = REpublicStr._ImagesPath + GetChildNodeValue(XmlItem, "ToolTipImage");
            // "jpg" is replaced in the file name only, e.g. "a/jpg/b.jpg" becomes "a/jpg/b.swf".
            path = Path.Combine(Path.GetDirectoryName(path), Path.GetFileName(path).Replace("jpg", "swf"));
            // When the swf file exists, the video is shown and the static image is cleared.
            // Because the next line reads item.ToolTipImage after this clearing, ExpandedImage
            // becomes null.
            if (System.IO.File.Exists(path))
            {
                rt.ExpandedVideo = new Uri(path);
                item.ToolTipImage = null;
            }
            // Without a video, the image loaded earlier from the PushButtonData carries over.
            rt.ExpandedImage = item.ToolTipImage;
            // This replaces the tooltip that Revit built for the item.
            target.ToolTip = rt;
        }
        /// <summary>通过反射获取底层功能区项</summary>
        private static Autodesk.Windows.RibbonItem GetRibbonItem(RibbonItem item)
        {
            // getRibbonItem is a non-public instance method on Revit's RibbonItem. If GetMethod
            // finds no such method, the Invoke on its null result throws, and the catch in
            // CreateRibbonItem absorbs that.
            Type type = item.GetType();
            MethodInfo getRibbonItem = type.GetMethod(
            "getRibbonItem", BindingFlags.NonPublic | BindingFlags.Instance);
            return getRibbonItem.Invoke(item, null) as Autodesk.Windows.RibbonItem;
        }
        #endregion 提示信息

        /// <summary>
        /// 增加叠层对象：使用RibbonPanel.AddItem方法将项目添加到功能区面板 使用RibbonPanel.AddStackedItems方法可将多个项目填充到窄面板
        /// </summary>
        /// <param name="ribbonPanel"></param>
        /// <param name="xButtonDatas"></param>
        private static void AddStackedItems(this RibbonPanel ribbonPanel, XElement xButtonDatas)
        {
            // Expects two or three child buttons. Indexes 0 and 1 are read before the count check,
            // so fewer than two children throws. Exactly two children build a two-high stack, and
            // any other count reads index 2 and builds three. For example, four children use only
            // the first three.
            var pushButtonDataList = xButtonDatas.Elements().ToList();
            var pushButtonData1 = GetPushButtonData(pushButtonDataList[0]);
            var pushButtonData2 = GetPushButtonData(pushButtonDataList[1]);
            if (pushButtonDataList.Count() == 2)
            {
                ribbonPanel.AddStackedItems(pushButtonData1, pushButtonData2);
            }
            else
            {
                var pushButtonData3 = GetPushButtonData(pushButtonDataList[2]);
                ribbonPanel.AddStackedItems(pushButtonData1, pushButtonData2, pushButtonData3);
            }
        }
        /// <summary>
        /// 创建下拉按钮
        /// </summary>
        /// <param name="ribbonPanel"></param>
        /// <param name="xButtonDatas"></param>
        private static void AddPullDownButton(this RibbonPanel ribbonPanel, XElement xButtonDatas)
        {
            string name = GetAttributeValue(xButtonDatas, "Name");
            string text = GetAttributeValue(xButtonDatas, "Text");
            PulldownButtonData pullDownButtonData = new PulldownButtonData(name, text);
            // AddItem returns the base RibbonItem, which is cast to PulldownButton. Each child
            // element then becomes one entry in its dropdown.
            PulldownButton pulldownButton = ribbonPanel.AddItem(pullDownButtonData) as PulldownButton;
            AddPushButtonDatas(pulldownButton, xButtonDatas);
        }
        /// <summary>
        /// 创建下拉切换按钮
        /// </summary>
        /// <param name="ribbonPanel"></param>
        /// <param name="xButtonDatas"></param>
        private static void AddSplitButton(this RibbonPanel ribbonPanel, XElement xButtonDatas)
        {
            string name = GetAttributeValue(xButtonDatas, "Name");
            string text = GetAttributeValue(xButtonDatas, "Text");
            SplitButtonData splitButtonData = new SplitButtonData(name, text);
            // SplitButton derives from PulldownButton, so the same child-adding helper accepts it.
            SplitButton splitButton = ribbonPanel.AddItem(splitButtonData) as SplitButton;
            AddPushButtonDatas(splitButton, xButtonDatas);
        }
        /// <summary>
        /// 创建下拉切换按钮新建多个实例
        /// </summary>
        /// <param name="pulldownButton"></param>
        /// <param name="xButtonDatas"></param>
        private static void AddPushButtonDatas(PulldownButton pulldownButton, XElement xButtonDatas)
        {
            // Every direct child is treated as push button data, with no check on its element
            // name.
            var xButtonDataList = xButtonDatas.Elements();
            foreach (var xButtonData in xButtonDataList)
            {
                pulldownButton.AddPushButton(GetPushButtonData(xButtonData));
            }
        }
        #region 设置图片 按钮按钮提示
        /// <summary> 设置按钮的上下文帮助（网址）。 </summary>
        private static void SetContextualHelp(PushButtonData data, string path)
        {
            // Absent XML values leave the property unset.
            if (!string.IsNullOrEmpty(path))
                data.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, path));
        }
        private static void SetToolTipImage(PushButtonData data, string path)
        {
            // File.Exists is false for null, empty or missing paths, so absent images leave the
            // property unset. new Uri expects an absolute path here.
            if (System.IO.File.Exists(path))
                data.ToolTipImage = new BitmapImage(new Uri(path));
        }
        private static void SetLargeImage(PushButtonData data, string path)
        {
            if (System.IO.File.Exists(path))
                data.LargeImage = new BitmapImage(new Uri(path));
        }
        private static void SetImage(PushButtonData data, string path)
        {
            if (System.IO.File.Exists(path))
                data.Image = new BitmapImage(new Uri(path));
        }
        #endregion
        private static string GetAttributeValue(this XElement element, string attributeName)
        {
            // Returns null when the attribute is absent.
            return element.Attribute(attributeName)?.Value;
        }
        private static string GetChildNodeValue(this XElement element, string nodeName)
        {
            // Returns the text of the first direct child with that name, or null when there is
            // none.
            return element.Elements().FirstOrDefault(x => x.Name == nodeName)?.Value;
        }

        /// <summary>
        /// Shows the object's ToString in a Revit TaskDialog with a fixed title.
        /// </summary>
        static void Ts(object obj)
        {
            Autodesk.Revit.UI.TaskDialog.Show("提示", obj.ToString());
        }



    }
}
