/*
 * Builds a LightSwitch HTML screen for analyzing a collection, using only the host passed to
 * Generate. It creates a visible grid tab and a hidden chart tab, each with a custom widget and
 * its own settings command. It then adds a Settings dialog page that holds the collection and an
 * Update command, declares the Update method and four string screen properties, and adds
 * code-behind last. The metadata declares a collection root with no child collections, which the
 * cast in Generate depends on.
 */
using System;
using Microsoft.LightSwitch.Designers.ScreenTemplates.Model;
using Microsoft.LightSwitch.Model.Storage;
using Microsoft.LightSwitch;
using Microsoft.LightSwitch.Model;
using Dalveno.LightSwitch.Resources;

namespace Dalveno.LightSwitch.ScreenTemplates
{
    internal class OlapScreen : IScreenTemplate, IScreenTemplateMetadata
    {
        /// <summary>
        /// Shared by TemplateName and the factory's Template attribute, so changing it changes
        /// both.
        /// </summary>
        internal const string TemplateId = "Dalveno.LightSwitch:OlapScreen";

        #region IScreenTemplate members

        /// <summary>
        /// The screen type is always set first; with no primary data source that is the only change
        /// made.
        /// </summary>
        public void Generate(IScreenTemplateHost host)
        {
            Common.SetScreenType(host, "Browse");

            if (host.PrimaryDataSourceProperty != null)
            {
                var screenLayout = host.ScreenLayoutContentItem;
                // The cast assumes the primary data source is a collection property, which
                // RootDataSource = Collection declares.
                var collectionProperty = (ScreenCollectionProperty)host.PrimaryDataSourceProperty;
                // Paging stays enabled and the page size is forced to 1, whatever the property
                // held before.
                collectionProperty.DisablePaging = false;
                collectionProperty.PageSize = 1;

                // The display names set here are what the tabs show, not the item names GridTab
                // and ChartTab.
                var gridTabContentItem = host.AddContentItem(screenLayout, "GridTab", ContentItemKind.Tab);
                gridTabContentItem.Attributes.Add(new Microsoft.LightSwitch.Model.Storage.DisplayName { Value = "Grid View" });

                var chartTabContentItem = host.AddContentItem(screenLayout, "ChartTab", ContentItemKind.Tab);
                chartTabContentItem.Attributes.Add(new Microsoft.LightSwitch.Model.Storage.DisplayName { Value = "Chart View" });
                // Only the chart tab starts hidden.
                chartTabContentItem.IsHidden = true;

                // Each tab gets separate command, tap handler and icon objects, with no shared
                // instance. Both handlers pass "Settings", the name given to the dialog page
                // created below.
                var gridSettingsContentItem = Common.CreateCommand("GridSettings", "Settings");
                var gridTabTapAction = Common.CreateDialogTapHandler(host, "Settings");
                var gridSettingsIcon = Common.CreateControlPropertySource(host, "Microsoft.LightSwitch.MobileWeb:RootCommand/Properties[Icon]", "Microsoft.LightSwitch:String", "msls-gear");
                gridSettingsContentItem.PropertySources.Add(gridTabTapAction);
                gridSettingsContentItem.PropertySources.Add(gridSettingsIcon);
                gridTabContentItem.CommandItems.Add(gridSettingsContentItem);

                var chartSettingsContentItem = Common.CreateCommand("ChartSettings", "Settings");
                var chartTabTapAction = Common.CreateDialogTapHandler(host, "Settings");
                var chartSettingsIcon = Common.CreateControlPropertySource(host, "Microsoft.LightSwitch.MobileWeb:RootCommand/Properties[Icon]", "Microsoft.LightSwitch:String", "msls-gear");
                chartSettingsContentItem.PropertySources.Add(chartTabTapAction);
                chartSettingsContentItem.PropertySources.Add(chartSettingsIcon);
                chartTabContentItem.CommandItems.Add(chartSettingsContentItem);

                // Parameters get content items on the grid tab only, and a null list skips this
                // step.
                if (host.PrimaryDataSourceParameterProperties != null)
                {
                    foreach (var parameter in host.PrimaryDataSourceParameterProperties)
                    {
                        host.AddContentItem(gridTabContentItem, parameter.Name, parameter);
                    }
                }

                // grid widget
                var gridContainer = host.AddContentItem(gridTabContentItem, host.MakeUniqueLegalNameForContentItem("OlapGrid"), ContentItemKind.BoxedCell);
                // Both containers use the same custom control, and the Widget value chooses what
                // it renders: jsongrid here, jsonchart below. Their names come from
                // MakeUniqueLegalNameForContentItem, so they can differ from OlapGrid and
                // OlapChart.
                host.SetContentItemView(gridContainer, "Dalveno.LightSwitch:ScreenCustomControl");
                host.SetControlPropertyValue(gridContainer, "Dalveno.LightSwitch:ScreenCustomControl", "Widget", "jsongrid");
                host.ExpandContentItem(gridContainer);

                // chart widget
                var chartContainer = host.AddContentItem(chartTabContentItem, host.MakeUniqueLegalNameForContentItem("OlapChart"), ContentItemKind.BoxedCell);
                host.SetContentItemView(chartContainer, "Dalveno.LightSwitch:ScreenCustomControl");
                host.SetControlPropertyValue(chartContainer, "Dalveno.LightSwitch:ScreenCustomControl", "Widget", "jsonchart");
                host.ExpandContentItem(chartContainer);

                // The page sits under ScreenDialogPagesContentItem rather than the layout, and its
                // name matches the settings tap handlers.
                var settingsPage = host.AddContentItem(host.ScreenDialogPagesContentItem, "Settings", ContentItemKind.Tab);

                // The unique name can differ from the property name, so code-behind uses
                // collection.Name instead.
                var collection = host.AddContentItem(settingsPage, host.MakeUniqueLegalNameForContentItem(host.PrimaryDataSourceProperty.Name), host.PrimaryDataSourceProperty);
                host.SetContentItemView(collection, "Microsoft.LightSwitch.MobileWeb:CollectionCustomControl");
                host.ExpandContentItem(collection);

                var commandsContainer = host.AddContentItem(settingsPage, "Update", ContentItemKind.HtmlAndCommandsCell);

                // The handler names Update, matching the screen method added just below.
                var updateTapAction = Common.CreateTapHandler(host, "Update");
                commandsContainer.PropertySources.Add(updateTapAction);
                commandsContainer.Attributes.Add(new Microsoft.LightSwitch.Model.Storage.DisplayName { Value = "Update Views" });
                host.SetControlPropertyValue(commandsContainer, "Microsoft.LightSwitch.MobileWeb:RootControl", "WidthSizingMode", "StretchToContainer");

                host.AddScreenMethod("Update");

                // ShowTotals is declared as a nullable string like the others, not as a boolean.
                host.AddScreenProperty("Microsoft.LightSwitch:String?", "RowField");
                host.AddScreenProperty("Microsoft.LightSwitch:String?", "ColumnField");
                host.AddScreenProperty("Microsoft.LightSwitch:String?", "ValueField");
                host.AddScreenProperty("Microsoft.LightSwitch:String?", "ShowTotals");

                // Runs once, after every item, the method and the properties exist, and before any
                // code-behind is added.
                host.ResolveContentItems();

                string defaultCodeBehind;
                // Only JScript screens get code-behind, added in order: preamble, formatted
                // template, empty string.
                if (host.ScreenCodeBehindLanguage == System.Management.CodeLanguage.JScript)
                {
                    defaultCodeBehind = CodeTemplates.OlapScreen;
                    host.AddScreenCodeBehind(Common.GetPreamble());
                    // {0} takes the screen name and {1} the collection name, e.g. AnalyzeOrders
                    // and Orders; literal braces in the template must be doubled or Format throws.
                    host.AddScreenCodeBehind(string.Format(defaultCodeBehind, host.ScreenName, collection.Name));
                    host.AddScreenCodeBehind(string.Empty);
                }
            }
        }

        #endregion

        #region IScreenTemplateMetadata members

        public string Description
        {
            get { return "A screen used to build pivot tables and charts for an entity or query."; }
        }

        public string DisplayName
        {
            get { return "Dalveno OLAP Screen"; }
        }

        public Uri PreviewImage
        {
            get { return new Uri("/Dalveno.LightSwitch.Design;component/Resources/ScreenTemplateImages/OlapScreenLarge.png", UriKind.Relative); }
        }

        public RootDataSourceType RootDataSource
        {
            get { return RootDataSourceType.Collection; }
        }

        public string ScreenNameFormat
        {
            // For Orders, string.Format gives AnalyzeOrders.
            get { return "Analyze{0}"; }
        }

        public Uri SmallIcon
        {
            get { return new Uri("/Dalveno.LightSwitch.Design;component/Resources/ScreenTemplateImages/OlapScreenSmall.png", UriKind.Relative); }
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
