/*
 * Defines a screen template that builds a chart screen over a collection data source. Generate
 * marks the screen as Browse and, only when a primary data source is chosen, adds a group with one
 * item per query parameter and then a chart item. The chart uses the custom collection control
 * with its Widget property preset. After expanding and resolving, the group is renamed from the
 * first child's data type. JavaScript screens then receive code-behind from the ChartScreen
 * template, filled with the screen and chart item names.
 */
namespace Dalveno.LightSwitch.ScreenTemplates {
    using System;
    using System.Linq;
    using System.Management;
    using Microsoft.LightSwitch.Designers.ScreenDesigner.Definition.DesignerModels;
    using Microsoft.LightSwitch.Designers.ScreenTemplates.Model;
    using Microsoft.LightSwitch.Model;
    using Microsoft.LightSwitch.Model.Storage;
    using Dalveno.LightSwitch.Resources;

    /// <summary>
    /// This class provides the default implementation for a template that creates screens used for viewing a list of data query results.
    /// </summary>
    class ChartScreen : IScreenTemplate, IScreenTemplateMetadata {
        internal const string TemplateId = "Dalveno.LightSwitch:ChartScreen";

        public void Generate(IScreenTemplateHost host) {
            // set screen type and always add host query parameters
            Common.SetScreenType(host, "Browse");

            // With no primary data source the screen gets only its type and an empty layout.
            if (host.PrimaryDataSourceProperty != null) {
                var rootContentItem = host.ScreenLayoutContentItem;
                var listContainer = host.AddContentItem(rootContentItem, "List", ContentItemKind.Group);
                if (host.PrimaryDataSourceParameterProperties != null) {
                    // Parameter items are added first, ahead of the chart item, and each is named
                    // after its parameter.
                    foreach (ScreenPropertyBase parameter in host.PrimaryDataSourceParameterProperties) {
                        host.AddContentItem(listContainer, parameter.Name, parameter);
                    }
                }

                ContentItem chartItem = host.AddContentItem(listContainer, host.MakeUniqueLegalNameForContentItem("DalvenoChart"), host.PrimaryDataSourceProperty);

                host.SetContentItemView(chartItem, "Dalveno.LightSwitch:CollectionCustomControl");
                // This Widget value is the one WidgetHookControl later reads to choose the render
                // snippet for the chart.
                host.SetControlPropertyValue(chartItem, "Dalveno.LightSwitch:CollectionCustomControl", "Widget", "wijbarchart");

                // Expanding the chartItem helps determine the correct DataType and
                // name the list for this screen based on the query
                host.ExpandContentItem(chartItem);
                // Resolution must follow expansion, because the renaming below reads the chart
                // item's expanded children.
                host.ResolveContentItems();

                // First() throws if expansion produced no children. For example, a first child
                // with DataType "Customer" names the group "CustomerList".
                listContainer.Name = ((ContentItem)chartItem.ChildContentItems.First()).DataType + "List";

                if (host.ScreenCodeBehindLanguage == CodeLanguage.JScript) {
                    string snippetTemplate = CodeTemplates.ChartScreen;
                    host.AddScreenCodeBehind(Common.GetPreamble());
                    // The template's {0} is the screen name and {1} is the chart item's unique
                    // name, matching the arguments of the Edit Code path's render search.
                    host.AddScreenCodeBehind(string.Format(snippetTemplate, host.ScreenName, chartItem.Name));
                    host.AddScreenCodeBehind(string.Empty);
                }
            }
        }

        public string Description {
            get {
                return "A screen used to visualize a list of items in a bar, line, or scatter chart.";
            }
        }

        public string DisplayName {
            get { return "Dalveno Chart Screen"; }
        }

        public Uri PreviewImage {
            get {
                return new Uri(@"/Dalveno.LightSwitch.Design;component/Resources/ScreenTemplateImages/ChartScreenLarge.png", UriKind.Relative);
            }
        }

        public RootDataSourceType RootDataSource {
            // The template needs a collection data source, and its query parameters become the
            // parameter items added in Generate.
            get { return RootDataSourceType.CollectionScreenParameters; }
        }

        public string ScreenNameFormat {
            get { return "{0}Chart"; }
        }

        public Uri SmallIcon {
            get {
                return new Uri(@"/Dalveno.LightSwitch.Design;component/Resources/ScreenTemplateImages/ChartScreenSmall.png", UriKind.Relative);
            }
        }

        public bool SupportsChildCollections {
            get { return false; }
        }

        public string TemplateName {
            get { return TemplateId; }
        }
    }
}
