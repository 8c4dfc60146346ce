/*
 * Builds a ribbon from an XML file into a UIControlledApplication, then checks the tabs, panels
 * and button types that result.
 */
using System.IO;
using System.Linq;
using Autodesk.Revit.UI;
using Xunit;

namespace REStartup.Tests
{
    public class RibbonTests
    {
        public RibbonTests() { TestEnvironment.Reset(); }

        [Fact]
        public void CreateRibbon_MakesTheTabsAndPanelsOfTheXmlNestedOnesToo()
        {
            string xml = TestEnvironment.MainDir + "/RibbonXml.xml";
            // Tabs and panels appear both directly and inside wrapper elements (Group, Tabs), so
            // the expected names show that nested elements are searched. The Separator between the
            // buttons adds no item.
            File.WriteAllText(xml, @"<Ribbon>
  <RibbonTab Name=""T1"">
    <RibbonPanel Name=""P1""><PulldownButton Name=""pd"" Text=""Pull"" /><Separator /><SplitButton Name=""sp"" Text=""Split"" /></RibbonPanel>
    <Group><RibbonPanel Name=""P2"" /></Group>
  </RibbonTab>
  <Tabs><RibbonTab Name=""T2""><RibbonPanel Name=""P3"" /></RibbonTab></Tabs>
</Ribbon>");
            var application = new UIControlledApplication("2020");

            RibbonHelper.CreateRibbon(application, xml);
            // A missing XML file must neither throw nor add anything, since the tab list afterward
            // still holds only T1 and T2.
            RibbonHelper.CreateRibbon(application, TestEnvironment.MainDir + "/missing.xml");

            Assert.Equal(new[] { "T1", "T2" }, application.Tabs);
            Assert.Equal(new[] { "P1", "P2" }, application.GetRibbonPanels("T1").Select(p => p.Name));
            Assert.Equal(new[] { "P3" }, application.GetRibbonPanels("T2").Select(p => p.Name));
            var items = application.GetRibbonPanels("T1")[0].GetItems();
            Assert.Equal(new[] { "Pull", "Split" }, items.Select(i => i.ItemText));
            Assert.IsType<PulldownButton>(items[0]);
            Assert.IsType<SplitButton>(items[1]);
        }
    }
}
