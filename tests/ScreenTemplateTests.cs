/*
 * Runs each screen template through the designer's factory lookup and checks what it writes into a
 * ScreenTemplateHost: the content-item tree, control property values, views, screen methods, data
 * sources and JavaScript code-behind lines. Each test builds a host, usually with Orders, and
 * passes it to Generate, which creates the template and runs it on that host. The test then reads
 * the results back through the helpers Items, Item, Code and DisplayNames. Theories reuse one list
 * of template names to check shared behaviour: no primary data source, a C# code-behind language,
 * parameter order and name collisions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management;
using Example;
using Microsoft.LightSwitch.Designers.ScreenTemplates.Model;
using Microsoft.LightSwitch.Model.Storage;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each screen template run through its factory, found among the parts' exports as the example
    /// host finds it, on a screen of Orders (Order: Product, Amount).
    /// </summary>
    public class ScreenTemplateTests
    {
        /// <summary>
        /// Key under which templates record the screen type in the root item's control property
        /// values; both the Browse check and the no-data-source theory read it.
        /// </summary>
        const string ScreenType = "Microsoft.LightSwitch.MobileWeb:Screen/Properties[ScreenType]";
        /// <summary>
        /// Key whose value names the widget of a collection custom control; the chart, calendar and
        /// gallery tests tell their controls apart by it.
        /// </summary>
        const string Widget = "Dalveno.LightSwitch:CollectionCustomControl/Properties[Widget]";

        /// <summary>
        /// Builds a host for the named screen over the Orders collection of Order entities with
        /// fields Product and Amount. Any extra strings go to the host as parameters; the tests
        /// pass Region and DalvenoGrid1 here.
        /// </summary>
        static ScreenTemplateHost Orders(string screen, params string[] parameters)
        {
            return new ScreenTemplateHost(screen, "Orders", "Order", new[] { "Product", "Amount" }, parameters);
        }

        /// <summary>
        /// Looks up the factory by its full template name, creates a new template and runs it
        /// against host. It returns that same host, so a test can build and generate in one
        /// expression.
        /// </summary>
        static ScreenTemplateHost Generate(string templateName, ScreenTemplateHost host)
        {
            Designer.FindTemplateFactory(templateName).CreateScreenTemplate().Generate(host);
            return host;
        }

        /// <summary>
        /// Flattens the tree in pre-order: the item itself, then the subtree of each child item,
        /// then the subtree of each command item. For example, a list with one grid child and
        /// commands Previous and Next yields the list, the grid, the grid's descendants, then
        /// Previous and Next.
        /// </summary>
        static IEnumerable<ContentItem> Items(ContentItem item)
        {
            return new[] { item }.Concat(item.ChildContentItems.Concat(item.CommandItems).SelectMany(Items));
        }

        static ContentItem Item(ScreenTemplateHost host, string name)
        {
            // Single throws when no item or more than one item has the name, so every lookup also
            // asserts that the name is unique across the whole tree, commands included.
            return Items(host.RootContentItem).Single(i => i.Name == name);
        }

        static string Code(ScreenTemplateHost host)
        {
            // Joining with newlines lets one Contains check search all code-behind entries at
            // once, including text that spans two entries.
            return string.Join("\n", host.CodeBehind);
        }

        static IEnumerable<string> DisplayNames(IEnumerable<ContentItem> items)
        {
            // Each item must carry exactly one DisplayName attribute or Single throws. Item order
            // is kept, so comparisons check order as well.
            return items.Select(i => i.Attributes.OfType<DisplayName>().Single().Value);
        }

        [Fact]
        public void EditableFlexGridScreen()
        {
            var host = Generate("Dalveno.ZALVONOR.FlexGrid:EditableFlexGridScreen", Orders("EditOrders"));

            // Single also asserts that the layout has exactly one child, the list.
            var list = host.ScreenLayoutContentItem.ChildContentItems.Single();
            Assert.Equal("OrderList", list.Name);
            // Display names and screen method names are both compared in order, which pairs
            // Previous with PreviousPage, Next with NextPage, and so on.
            Assert.Equal(new[] { "Previous", "Next", "Add", "Delete" }, DisplayNames(list.CommandItems));
            Assert.Equal(new[] { "PreviousPage", "NextPage", "AddNew", "DeleteSelected" }, host.ScreenMethods);
            var grid = Item(host, "FlexGrid1");
            Assert.Equal("Dalveno.ZALVONOR.FlexGrid:CollectionCustomControl", host.Views[grid]);
            // Control property values are stored as strings, so the read-only flag is compared
            // with "False" rather than a bool.
            Assert.Equal("False", host.ControlPropertyValues[grid]["Dalveno.ZALVONOR.FlexGrid:CollectionCustomControl/Properties[isReadOnly]"]);
            // The cast throws if the primary data source is not a collection property; the
            // editable grid must set a page size of 15.
            Assert.Equal(15, ((ScreenCollectionProperty)host.PrimaryDataSourceProperty).PageSize);
            Assert.Contains("myapp.EditOrders.FlexGrid1_render = function (element, contentItem) {", Code(host));
            Assert.Contains("screen.Orders.deleteSelected();", Code(host));
        }

        [Fact]
        public void PagingFlexGridScreen()
        {
            var host = Generate("Dalveno.ZALVONOR.FlexGrid:PagingFlexGridScreen", Orders("BrowseOrders"));

            // The paging screen marks itself as a Browse screen through the root item's screen
            // type property.
            Assert.Equal("Browse", host.ControlPropertyValues[host.RootContentItem][ScreenType]);
            Assert.Equal(new[] { "Previous", "Next" }, DisplayNames(Item(host, "OrderList").CommandItems));
            Assert.Equal("True", host.ControlPropertyValues[Item(host, "FlexGrid1")]["Dalveno.ZALVONOR.FlexGrid:CollectionCustomControl/Properties[isReadOnly]"]);
            Assert.Contains("screen.Orders.CollectionView.moveToNextPage();", Code(host));
            // The read-only variant must generate no add-new code at all.
            Assert.DoesNotContain("AddNew", Code(host));
        }

        [Fact]
        public void C1ScreenLauncher()
        {
            // The launcher runs on a host that has only a screen name. Its tiles item is a local
            // collection rather than one bound to a data source.
            var host = Generate("Dalveno.LightSwitch:C1ScreenLauncher", new ScreenTemplateHost("Home"));

            var tiles = Item(host, "ScreenContent1");
            Assert.Equal(ContentItemKind.LocalCollection, tiles.Kind);
            Assert.Equal("None", host.ControlPropertyValues[tiles]["Microsoft.LightSwitch.MobileWeb:RootControl/Properties[AttachedLabelPosition]"]);
            Assert.Contains("myapp.Home.created = function (screen) {", Code(host));
        }

        [Fact]
        public void ChartScreen()
        {
            var host = Generate("Dalveno.LightSwitch:ChartScreen", Orders("OrdersChart"));

            Assert.Equal(ContentItemKind.Group, Item(host, "OrderList").Kind);
            Assert.Equal("wijbarchart", host.ControlPropertyValues[Item(host, "DalvenoChart1")][Widget]);
            // The first code-behind entry must begin with the script reference line, followed
            // directly by the widget banner comment.
            Assert.StartsWith("/// <reference path=\"../Scripts/dalveno.lightswitch.js\" />\n// Dalveno LightSwitch widgets 4.0.20192.71", host.CodeBehind[0]);
            Assert.Contains("myapp.OrdersChart.DalvenoChart1_render = function (element, contentItem) {", Code(host));
        }

        [Fact]
        public void EditableGridScreen()
        {
            var host = Generate("Dalveno.LightSwitch:EditableGridScreen", Orders("EditOrders"));

            var addNew = Item(host, "OrderList").CommandItems[0];
            Assert.Equal("Add", DisplayNames(new[] { addNew }).Single());
            // The first property source binds the Add command's Tap property to the AddNew screen
            // method; its string form shows both sides of the binding.
            Assert.Equal("Microsoft.LightSwitch.MobileWeb:RootControl/Properties[Tap] = EditOrders/Methods[AddNew]()", addNew.PropertySources[0].ToString());
            Assert.Equal(new[] { "AddNew", "DeleteSelected" }, host.ScreenMethods);
            Assert.Contains("myapp.EditOrders.DalvenoGrid1_render", Code(host));
            Assert.Contains("screen.Orders.addNew();", Code(host));
        }

        [Fact]
        public void EventsCalendarScreen()
        {
            var host = Generate("Dalveno.LightSwitch:EventsCalendarScreen", Orders("OrdersCalendar"));

            // The calendar turns paging off on the primary collection instead of setting a page
            // size.
            Assert.True(((ScreenCollectionProperty)host.PrimaryDataSourceProperty).DisablePaging);
            Assert.Equal("wijevcal", host.ControlPropertyValues[Item(host, "DalvenoCalendar1")][Widget]);
            Assert.Contains("myapp.OrdersCalendar.DalvenoCalendar1_render", Code(host));
        }

        [Fact]
        public void GalleryScreen()
        {
            var host = Generate("Dalveno.LightSwitch:GalleryScreen", Orders("OrdersGallery"));

            Assert.Equal("wijgallery", host.ControlPropertyValues[Item(host, "DalvenoGallery1")][Widget]);
            Assert.Contains("myapp.OrdersGallery.DalvenoGallery1_render", Code(host));
        }

        [Fact]
        public void OlapScreen()
        {
            var host = Generate("Dalveno.LightSwitch:OlapScreen", Orders("AnalyzeOrders"));

            Assert.Equal(1, ((ScreenCollectionProperty)host.PrimaryDataSourceProperty).PageSize);
            Assert.True(Item(host, "ChartTab").IsHidden);
            Assert.Equal("jsongrid", host.ControlPropertyValues[Item(host, "OlapGrid1")]["Dalveno.LightSwitch:ScreenCustomControl/Properties[Widget]"]);
            // The settings button opens the Settings dialog through showDialog. That dialog is the
            // only child of the dialog pages item and holds the Orders1 item and the Update
            // command.
            Assert.Equal("AnalyzeOrders/Methods[showDialog](dialogName: \"Settings\")", Item(host, "GridSettings").PropertySources[0].Source.ToString());
            var settings = host.ScreenDialogPagesContentItem.ChildContentItems.Single();
            Assert.Equal(new[] { "Orders1", "Update" }, settings.ChildContentItems.Select(i => i.Name));
            // Screen properties are checked in order: the Orders collection first, then the four
            // properties the template adds.
            Assert.Equal(new[] { "Orders", "RowField", "ColumnField", "ValueField", "ShowTotals" }, host.Screen.Properties.Select(p => p.Name));
            Assert.Equal(new[] { "Update" }, host.ScreenMethods);
            Assert.Contains("screen.findContentItem(\"Orders1\")", Code(host));
        }

        [Fact]
        public void PagingGridScreen()
        {
            var host = Generate("Dalveno.LightSwitch:PagingGridScreen", Orders("BrowseOrders"));

            Assert.Equal(new[] { "Previous", "Next" }, DisplayNames(Item(host, "OrderList").CommandItems));
            Assert.Equal(new[] { "PreviousPage", "NextPage" }, host.ScreenMethods);
            // The plain grid pages through screen.Orders.Grid, whereas the flex grid uses
            // CollectionView.
            Assert.Contains("screen.Orders.Grid.moveToNextPage();", Code(host));
        }

        [Fact]
        public void PieChartScreen()
        {
            var host = Generate("Dalveno.LightSwitch:PieChartScreen", Orders("OrdersPieChart"));

            // Unlike the bar chart screen, whose list is a Group, the pie chart puts the list in a
            // Tab.
            Assert.Equal(ContentItemKind.Tab, Item(host, "OrderList").Kind);
            Assert.Equal("wijpiechart", host.ControlPropertyValues[Item(host, "DalvenoChart1")][Widget]);
            Assert.Contains("myapp.OrdersPieChart.DalvenoChart1_render", Code(host));
        }

        [Fact]
        public void ScrollingGridScreen()
        {
            var host = Generate("Dalveno.LightSwitch:ScrollingGridScreen", Orders("BrowseOrders"));

            var grid = Item(host, "DalvenoGrid1");
            Assert.Empty(Item(host, "OrderList").CommandItems);
            // The grid has exactly one child, and that child's children are the entity's fields in
            // declared order.
            Assert.Equal(new[] { "Product", "Amount" }, grid.ChildContentItems.Single().ChildContentItems.Select(i => i.Name));
            Assert.Contains("myapp.BrowseOrders.DalvenoGrid1_render", Code(host));
        }

        /// <summary>
        /// Wraps each template name in a one-element array, the shape MemberData needs for a
        /// single-parameter theory. The launcher is not in this list; only the code-behind theory
        /// adds it, through InlineData.
        /// </summary>
        public static IEnumerable<object[]> TemplatesOnData()
        {
            return new[]
            {
                "Dalveno.ZALVONOR.FlexGrid:EditableFlexGridScreen", "Dalveno.ZALVONOR.FlexGrid:PagingFlexGridScreen",
                "Dalveno.LightSwitch:ChartScreen", "Dalveno.LightSwitch:EditableGridScreen", "Dalveno.LightSwitch:EventsCalendarScreen",
                "Dalveno.LightSwitch:GalleryScreen", "Dalveno.LightSwitch:OlapScreen", "Dalveno.LightSwitch:PagingGridScreen",
                "Dalveno.LightSwitch:PieChartScreen", "Dalveno.LightSwitch:ScrollingGridScreen",
            }.Select(t => new object[] { t });
        }

        [Theory]
        [MemberData(nameof(TemplatesOnData))]
        public void WithoutPrimaryDataSourceOnlyTheScreenTypeIsSet(string templateName)
        {
            // With only a screen name and no collection, a template must leave everything except
            // the screen type untouched.
            var host = Generate(templateName, new ScreenTemplateHost("Screen1"));

            // Single on the dictionary means that only one item, the root, received any property
            // values.
            Assert.Single(host.ControlPropertyValues);
            Assert.Contains(ScreenType, host.ControlPropertyValues[host.RootContentItem].Keys);
            Assert.Empty(host.ScreenLayoutContentItem.ChildContentItems);
            Assert.Empty(host.ScreenMethods);
            Assert.Empty(host.CodeBehind);
        }

        [Theory]
        [MemberData(nameof(TemplatesOnData))]
        [InlineData("Dalveno.LightSwitch:C1ScreenLauncher")]
        public void ScreenInAnotherLanguageGetsNoCodeBehind(string templateName)
        {
            var host = Orders("Screen1");
            // With C# as the code-behind language, the template must still build the layout but
            // emit no JavaScript lines.
            host.ScreenCodeBehindLanguage = CodeLanguage.CSharp;
            Generate(templateName, host);

            Assert.NotEmpty(host.ScreenLayoutContentItem.ChildContentItems);
            Assert.Empty(host.CodeBehind);
        }

        [Theory]
        [MemberData(nameof(TemplatesOnData))]
        public void QueryParametersArePlacedBeforeTheGrid(string templateName)
        {
            var host = Generate(templateName, Orders("Screen1", "Region"));

            // The parameter item is found through its data source's name rather than its own name,
            // and Single requires it to be unique.
            var parameter = Items(host.RootContentItem).Single(i => host.DataSources.ContainsKey(i) && host.DataSources[i].Name == "Region");
            var siblings = Items(host.RootContentItem).Single(i => i.ChildContentItems.Contains(parameter)).ChildContentItems;
            // The grid is the first sibling that has a view. The index comparison then proves that
            // the parameter comes earlier in the same child list.
            var grid = siblings.First(i => host.Views.ContainsKey(i));
            Assert.True(siblings.IndexOf(parameter) < siblings.IndexOf(grid));
        }

        [Theory]
        [InlineData("Dalveno.ZALVONOR.FlexGrid:EditableFlexGridScreen")]
        [InlineData("Dalveno.ZALVONOR.FlexGrid:PagingFlexGridScreen")]
        [InlineData("Dalveno.LightSwitch:EditableGridScreen")]
        [InlineData("Dalveno.LightSwitch:EventsCalendarScreen")]
        [InlineData("Dalveno.LightSwitch:GalleryScreen")]
        [InlineData("Dalveno.LightSwitch:PagingGridScreen")]
        [InlineData("Dalveno.LightSwitch:ScrollingGridScreen")]
        public void TheListThatHoldsTheGridIsAGroup(string templateName)
        {
            var host = Generate(templateName, Orders("Screen1"));

            Assert.Equal(ContentItemKind.Group, Item(host, "OrderList").Kind);
        }

        [Theory]
        [InlineData("Dalveno.LightSwitch:OlapScreen")]
        [InlineData("Dalveno.LightSwitch:PieChartScreen")]
        public void TemplatesThatShowACollectionAskForOne(string templateName)
        {
            // Casts to the metadata interface to read which root data source the template asks
            // for; the OLAP and pie chart templates must request a collection.
            var template = (IScreenTemplateMetadata)Designer.FindTemplateFactory(templateName).CreateScreenTemplate();

            Assert.Equal(RootDataSourceType.Collection, template.RootDataSource);
        }

        [Fact]
        public void NameAlreadyTakenGetsTheNextNumber()
        {
            // DalvenoGrid1 is passed as a parameter, which takes that name. The grid must then get
            // the next number, 2, in both its item name and its render function.
            var host = Generate("Dalveno.LightSwitch:ScrollingGridScreen", Orders("BrowseOrders", "DalvenoGrid1"));

            // Views must hold exactly one key, the grid.
            Assert.Equal("DalvenoGrid2", host.Views.Keys.Single().Name);
            Assert.Contains("myapp.BrowseOrders.DalvenoGrid2_render", Code(host));
        }
    }
}
