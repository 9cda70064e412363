using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Management;
using Microsoft.LightSwitch.Designers.ScreenTemplates.Model;
using Microsoft.LightSwitch.Model;
using Microsoft.LightSwitch.Model.Storage;

namespace Dalveno.ZALVONOR.FlexGrid.ScreenTemplates
{
    /// <summary>
    /// Provides the functionality for the paging FlexGrid screen template.
    /// </summary>
    internal class PagingFlexGridScreen : IScreenTemplate, IScreenTemplateMetadata
    {
        public void Generate(IScreenTemplateHost host)
        {
            // Mark the screen as a browse screen.
            Dalveno.ZALVONOR.ScreenTemplates.Common.SetScreenType(host, "Browse");
            // Add all the content only when there is a primary data source.
            if (host.PrimaryDataSourceProperty != null)
            {
                // This assumes the first screen property is a collection. A non-collection makes
                // the "as" cast null, and the assignment then throws. The page size of 15 is what
                // the Next and Previous commands move through.
                if (host.Screen.Properties.Count > 0)
                {
                    (host.Screen.Properties.First() as ScreenCollectionProperty).PageSize = 15;
                    (host.Screen.Properties.First() as ScreenCollectionProperty).DisablePaging = false;
                }

                // Put the list commands on a new area inside the screen layout.
                ContentItem screenLayoutContentItem = host.ScreenLayoutContentItem;
                // Commands, parameters and the grid go into this area in the order they are added.
                ContentItem listCommandArea = host.AddContentItem(screenLayoutContentItem, "List", ContentItemKind.Group);

                // Add list commands.
                ControlPropertySource previousIcon = Dalveno.ZALVONOR.ScreenTemplates.Common.CreateControlPropertySource(host, "Microsoft.LightSwitch.MobileWeb:RootCommand/Properties[Icon]", "Microsoft.LightSwitch:String", "msls-back");
                // "PreviousPage" and "NextPage" must match both the script's _execute names and
                // the bindPagerState options.
                Dalveno.ZALVONOR.ScreenTemplates.Common.AddCommand(host, listCommandArea, Dalveno.ZALVONOR.FlexGrid.Resources.FlexGridDesign.PagingFlexGridScreen_Previous, "PreviousPage", false, previousIcon);

                ControlPropertySource nextIcon = Dalveno.ZALVONOR.ScreenTemplates.Common.CreateControlPropertySource(host, "Microsoft.LightSwitch.MobileWeb:RootCommand/Properties[Icon]", "Microsoft.LightSwitch:String", "msls-move");
                Dalveno.ZALVONOR.ScreenTemplates.Common.AddCommand(host, listCommandArea, Dalveno.ZALVONOR.FlexGrid.Resources.FlexGridDesign.PagingFlexGridScreen_Next, "NextPage", false, nextIcon);

                // Add the screen query parameters if any. 
                var screenQueryParameters = host.PrimaryDataSourceParameterProperties;
                // Query parameters become editable items that are shown before the grid.
                if (screenQueryParameters != null)
                {
                    foreach (var queryParamProperty in screenQueryParameters)
                    {
                        host.AddContentItem(listCommandArea, queryParamProperty.Name, queryParamProperty);
                    }
                }

                
                ContentItem list = host.AddContentItem(listCommandArea, host.MakeUniqueLegalNameForContentItem("FlexGrid"), host.PrimaryDataSourceProperty);
                // set the custom control instead of the default FlexGrid
                host.SetContentItemView(list, "Dalveno.ZALVONOR.FlexGrid:CollectionCustomControl");
                
                // "True" makes the browse grid read-only. The editing template sets "False" here.
                host.SetControlPropertyValue(list, "Dalveno.ZALVONOR.FlexGrid:CollectionCustomControl", "isReadOnly", "True");

                // Expanding creates the child items. ResolveContentItems must follow before the
                // first child is read.
                host.ExpandContentItem(list);

                // Resolve content items.
                host.ResolveContentItems();

                // Name the list command area after the data type of the list's first child.
                listCommandArea.Name = (list.ChildContentItems.First() as ContentItem).DataType + "List";

                // Make sure that the list command area and list stretch to fill all vertical space.
                host.SetControlPropertyValue(listCommandArea, "Microsoft.LightSwitch.MobileWeb:RootControl", "WidthSizingMode", "StretchToContainer");
                host.SetControlPropertyValue(listCommandArea, "Microsoft.LightSwitch.MobileWeb:RootControl", "HeightSizingMode", "StretchToContainer");

                // Script is emitted only when the screen code-behind language is JavaScript.
                if (host.ScreenCodeBehindLanguage == CodeLanguage.JScript)
                {
                  string snippetFormat = "\r\n\r\n" + GetSnippetFormat() + "\r\n";
                  host.AddScreenCodeBehind(@"/// <reference path=""../Scripts/dalveno.zalvonor.js"" />");
                  // {0} is the screen name, {1} the list name and {2} the collection property.
                  // They must match the names the runtime resolves on myapp.
                  host.AddScreenCodeBehind(string.Format(snippetFormat, host.ScreenName, list.Name, host.PrimaryDataSourceProperty.Name));
                  host.AddScreenCodeBehind(string.Empty);
                }
            }
        }

        private string GetSnippetFormat()
        {
          // This contains only the render and paging hooks, and has no add or delete handlers.
          // Literal braces are doubled because of string.Format.
          return "myapp.{0}.{1}_render = function (element, contentItem) {{\r\n" +
                 "    var grid = new c1.zalvonor.FlexGrid($(element), contentItem);\r\n" +
                 "    var collectionView = new c1.zalvonor.LightSwitchCollectionView(contentItem);\r\n" +
                 "    grid.wjControl.itemsSource = collectionView;\r\n" +
                 "    contentItem.screen.{2}.CollectionView = collectionView;\r\n" +
                 "    c1.zalvonor.Utils.bindPagerState(contentItem.screen, collectionView, {{ next: 'NextPage', previous: 'PreviousPage' }});\r\n" +
                 "}};\r\n" +
                 "\r\n" +
                 "myapp.{0}.NextPage_canExecute = function (screen) {{\r\n" +
                 "    return screen.{2}.isLoaded;\r\n" +
                 "}};\r\n" +
                 "\r\n" +
                 "myapp.{0}.NextPage_execute = function (screen) {{\r\n" +
                 "    screen.{2}.CollectionView.moveToNextPage();\r\n" +
                 "}};\r\n" +
                 "\r\n" +
                 "myapp.{0}.PreviousPage_canExecute = function (screen) {{\r\n" +
                 "    return screen.{2}.isLoaded;\r\n" +
                 "}};\r\n" +
                 "\r\n" +
                 "myapp.{0}.PreviousPage_execute = function (screen) {{\r\n" +
                 "    screen.{2}.CollectionView.moveToPreviousPage();\r\n" +
                 "}};";
        }

        /// <summary>
        /// Returns a description of the Screen Template.
        /// </summary>
        public string Description
        {
            get
            {
                return "A screen used to display a list of items in a flex grid that supports paging commands.";
            }
        }

        /// <summary>
        /// Returns a friendly display name used to identify the Screen Template when creating a gridscreen
        /// </summary>
        public string DisplayName
        {
            get
            {
                return "Dalveno FlexGrid Screen (Paging)";
            }
        }

        /// <summary>
        /// Returns the large version of the screen template preview image (128x128) used
        /// when a list of screen templates are displayed in the screen designer.
        /// </summary>
        public System.Uri PreviewImage
        {
            get
            {
                return new System.Uri("/Dalveno.ZALVONOR.FlexGrid.Design;component/Resources/ScreenTemplateImages/PagingFlexGridScreenLarge.png", UriKind.Relative);
            }
        }

        /// <summary>
        /// Returns the RootDataSourceType of the Screen Template.
        /// </summary>
        public RootDataSourceType RootDataSource
        {
            get { return RootDataSourceType.SingleCollection; }
        }

        /// <summary>
        /// Returns an name format used to name the screen that's generated.
        /// Example would be "List{0}" for a Data Base that has a table named "Customers" would auto create a screen named "ListCustomers".
        /// </summary>
        public string ScreenNameFormat
        {
            // "Browse{0}" turns Customers into "BrowseCustomers".
            get { return "Browse{0}"; }
        }

        /// <summary>
        /// Returns the small version of the screen template preview image (16x16) used
        /// when a list of screen templates are displayed in the screen designer.
        /// </summary>
        public System.Uri SmallIcon
        {
            get
            {
                return new System.Uri("/Dalveno.ZALVONOR.FlexGrid.Design;component/Resources/ScreenTemplateImages/PagingFlexGridScreenSmall.png", UriKind.Relative);
            }
        }

        /// <summary>
        /// This will be set to true to allow screen template to run (generate code) when the screen contains child collections.
        /// </summary>
        public bool SupportsChildCollections
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the screen template's unique name
        /// </summary>
        public string TemplateName
        {
            get { return TemplateId; }
        }

        /// <summary>
        /// Must follow the this format VendorName:ScreenTemplateName
        /// </summary>
        internal const string TemplateId = "Dalveno.ZALVONOR.FlexGrid:PagingFlexGridScreen";
    }


    /// <summary>
    ///Attribute identifies the  Screen Template that's being exported
    /// The screen template being exported is specified by it's unique name.  A screen template's unique name is specified in the Screen Template class.  
    /// </summary>
    [Export(typeof(IScreenTemplateFactory))]
    [Template(PagingFlexGridScreen.TemplateId)]
    [Microsoft.LightSwitch.DesignTime.TargetPlatform("MobileWeb")] // This screen template FlexGrid will run on MobileWeb so we need to set the target to MobileWeb
    class PagingFlexGridScreenFactory : IScreenTemplateFactory
    {
        IScreenTemplate IScreenTemplateFactory.CreateScreenTemplate()
        {
            return new PagingFlexGridScreen();
        }
    }
}
