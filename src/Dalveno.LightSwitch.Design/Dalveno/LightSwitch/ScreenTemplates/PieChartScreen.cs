/*
 * Builds a LightSwitch HTML screen that shows a collection as a pie chart. Generate adds a List
 * tab holding the data source parameters and the collection bound to a custom widget control.
 * After resolving items, it renames the tab from the collection's element type and, for JScript
 * screens, adds code-behind. The metadata requires a collection root and no child collections.
 */
using System;
using System.Linq;
using Microsoft.LightSwitch.Designers.ScreenTemplates.Model;
using Microsoft.LightSwitch.Model.Storage;
using Microsoft.LightSwitch;
using Microsoft.LightSwitch.Model;
using Dalveno.LightSwitch.Resources;

namespace Dalveno.LightSwitch.ScreenTemplates
{
    internal class PieChartScreen : IScreenTemplate, IScreenTemplateMetadata
    {
        internal const string TemplateId = "Dalveno.LightSwitch:PieChartScreen";

        #region IScreenTemplate members

        public void Generate(IScreenTemplateHost host)
        {
            // With no primary data source, setting the screen type is the only change made.
            Common.SetScreenType(host, "Browse");

            if (host.PrimaryDataSourceProperty != null)
            {
                var screenLayout = host.ScreenLayoutContentItem;

                var list = host.AddContentItem(screenLayout, "List", ContentItemKind.Tab);
                if (host.PrimaryDataSourceParameterProperties != null)
                {
                    foreach (var parameter in host.PrimaryDataSourceParameterProperties)
                    {
                        host.AddContentItem(list, parameter.Name, parameter);
                    }
                }

                // add the collection with the 'PieChart' view control
                var container = host.AddContentItem(list, host.MakeUniqueLegalNameForContentItem("DalvenoChart"), host.PrimaryDataSourceProperty);
                // The container is bound to the primary data source itself, and the Widget value
                // wijpiechart chooses what the custom control renders.
                host.SetContentItemView(container, "Dalveno.LightSwitch:CollectionCustomControl");
                host.SetControlPropertyValue(container, "Dalveno.LightSwitch:CollectionCustomControl", "Widget", "wijpiechart");
                host.ExpandContentItem(container);

                // This must come before the rename below, which reads the container's first child;
                // First throws InvalidOperationException if there is none. A first child of
                // DataType Customer renames the tab to CustomerList.
                host.ResolveContentItems();

                // Update the list name from the default ("<DataSourcePathName_Children>") to the element type + List.
                list.Name = ((ContentItem)container.ChildContentItems.First()).DataType + "List";

                string defaultCodeBehind;
                // Only JScript screens get code-behind: preamble, then the template with {0} as
                // the screen name and {1} as the container's unique name, then an empty string.
                if (host.ScreenCodeBehindLanguage == System.Management.CodeLanguage.JScript)
                {
                    defaultCodeBehind = CodeTemplates.wijpiechart;
                    host.AddScreenCodeBehind(Common.GetPreamble());
                    host.AddScreenCodeBehind(string.Format(defaultCodeBehind, host.ScreenName, container.Name));
                    host.AddScreenCodeBehind(string.Empty);
                }
            }
        }

        #endregion

        #region IScreenTemplateMetadata members

        public string Description
        {
            get { return "A screen used to visualize a list of items in a pie chart."; }
        }

        public string DisplayName
        {
            get { return "Dalveno Pie Chart Screen"; }
        }

        public Uri PreviewImage
        {
            get { return new Uri("/Dalveno.LightSwitch.Design;component/Resources/ScreenTemplateImages/PieChartScreenLarge.png", UriKind.Relative); }
        }

        public RootDataSourceType RootDataSource
        {
            get { return RootDataSourceType.Collection; }
        }

        public string ScreenNameFormat
        {
            // For Orders, string.Format gives OrdersPieChart.
            get { return "{0}PieChart"; }
        }

        public Uri SmallIcon
        {
            get { return new Uri("/Dalveno.LightSwitch.Design;component/Resources/ScreenTemplateImages/PieChartScreenSmall.png", UriKind.Relative); }
        }

        public bool SupportsChildCollections
        {
            get { return false; }
        }

        public string TemplateName
        {
            get { return TemplateId; }
        }

        #endregion
    }
}
