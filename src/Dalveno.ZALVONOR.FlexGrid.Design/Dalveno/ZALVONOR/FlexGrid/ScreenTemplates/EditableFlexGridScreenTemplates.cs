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
    /// Provides the functionality for the editable FlexGrid screen template.
    /// </summary>
    internal class EditableFlexGridScreen : IScreenTemplate, IScreenTemplateMetadata
    {
        public void Generate(IScreenTemplateHost host)
        {
            // Mark the screen as an edit screen.
            Dalveno.ZALVONOR.ScreenTemplates.Common.SetScreenType(host, "Edit");
            // Add all the content only when there is a primary data source.
            if (host.PrimaryDataSourceProperty != null)
            {
                // This assumes the first screen property is the collection. If it is not, "as"
                // yields null and the assignment throws.
                if (host.Screen.Properties.Count > 0)
                {
                    (host.Screen.Properties.First() as ScreenCollectionProperty).PageSize = 15;
                    (host.Screen.Properties.First() as ScreenCollectionProperty).DisablePaging = false;
                }

                // Put the list commands on a new area inside the screen layout.
                ContentItem screenLayoutContentItem = host.ScreenLayoutContentItem;
                // Commands, parameters and the grid are all placed under this one group, so their
                // order here is the order shown on screen.
                ContentItem listCommandArea = host.AddContentItem(screenLayoutContentItem, "List", ContentItemKind.Group);

                // Add list commands.
                ControlPropertySource previousIcon = Dalveno.ZALVONOR.ScreenTemplates.Common.CreateControlPropertySource(host, "Microsoft.LightSwitch.MobileWeb:RootCommand/Properties[Icon]", "Microsoft.LightSwitch:String", "msls-back");
                // The command method names must match the _execute and _canExecute functions in
                // the generated script, because only the script supplies their behavior.
                Dalveno.ZALVONOR.ScreenTemplates.Common.AddCommand(host, listCommandArea, Dalveno.ZALVONOR.FlexGrid.Resources.FlexGridDesign.EditableFlexGridScreen_Previous, "PreviousPage", false, previousIcon);

                ControlPropertySource nextIcon = Dalveno.ZALVONOR.ScreenTemplates.Common.CreateControlPropertySource(host, "Microsoft.LightSwitch.MobileWeb:RootCommand/Properties[Icon]", "Microsoft.LightSwitch:String", "msls-move");
                Dalveno.ZALVONOR.ScreenTemplates.Common.AddCommand(host, listCommandArea, Dalveno.ZALVONOR.FlexGrid.Resources.FlexGridDesign.EditableFlexGridScreen_Next, "NextPage", false, nextIcon);

                ControlPropertySource addIcon = Dalveno.ZALVONOR.ScreenTemplates.Common.CreateControlPropertySource(host, "Microsoft.LightSwitch.MobileWeb:RootCommand/Properties[Icon]", "Microsoft.LightSwitch:String", "msls-add");
                Dalveno.ZALVONOR.ScreenTemplates.Common.AddCommand(host, listCommandArea, Dalveno.ZALVONOR.FlexGrid.Resources.FlexGridDesign.EditableFlexGridScreen_Add, "AddNew", false, addIcon);

                ControlPropertySource deleteIcon = Dalveno.ZALVONOR.ScreenTemplates.Common.CreateControlPropertySource(host, "Microsoft.LightSwitch.MobileWeb:RootCommand/Properties[Icon]", "Microsoft.LightSwitch:String", "msls-trash");
                Dalveno.ZALVONOR.ScreenTemplates.Common.AddCommand(host, listCommandArea, Dalveno.ZALVONOR.FlexGrid.Resources.FlexGridDesign.EditableFlexGridScreen_Delete, "DeleteSelected", false, deleteIcon);

                // Add the screen query parameters if any. 
                var screenQueryParameters = host.PrimaryDataSourceParameterProperties;
                // Each query parameter gets an editable content item above the grid, so the user
                // can change the query.
                if (screenQueryParameters != null)
                {
                    foreach (var queryParamProperty in screenQueryParameters)
                    {
                        host.AddContentItem(listCommandArea, queryParamProperty.Name, queryParamProperty);
                    }
                }

                // MakeUniqueLegalNameForContentItem avoids a name clash. The result, for example
                // "FlexGrid1", becomes {1} in the render function name.
                ContentItem list = host.AddContentItem(listCommandArea, host.MakeUniqueLegalNameForContentItem("FlexGrid"), host.PrimaryDataSourceProperty);
                // set the custom control instead of the default FlexGrid
                host.SetContentItemView(list, "Dalveno.ZALVONOR.FlexGrid:CollectionCustomControl");
                
                // "False" allows editing in the grid. The paging template sets "True" in the same
                // place.
                host.SetControlPropertyValue(list, "Dalveno.ZALVONOR.FlexGrid:CollectionCustomControl", "isReadOnly", "False");

                // Expanding the list creates the column child items that the naming step below
                // reads.
                host.ExpandContentItem(list);

                // Resolve content items.
                host.ResolveContentItems();

                // Name the list command area after the data type of the list's first child.
                listCommandArea.Name = (list.ChildContentItems.First() as ContentItem).DataType + "List";

                // Make sure that the list command area and list stretch to fill all vertical space.
                host.SetControlPropertyValue(listCommandArea, "Microsoft.LightSwitch.MobileWeb:RootControl", "WidthSizingMode", "StretchToContainer");
                host.SetControlPropertyValue(listCommandArea, "Microsoft.LightSwitch.MobileWeb:RootControl", "HeightSizingMode", "StretchToContainer");

                // Code-behind is emitted only for JavaScript screens. For any other language the
                // grid has no render code.
                if (host.ScreenCodeBehindLanguage == CodeLanguage.JScript)
                {
                  // string.Format is applied to the whole snippet, so any literal brace added to
                  // it must be doubled.
                  string snippetFormat = "\r\n\r\n" + GetSnippetFormat() + "\r\n";
                  host.AddScreenCodeBehind(@"/// <reference path=""../Scripts/dalveno.zalvonor.js"" />");
                  // {0} is the screen name, {1} the list content item and {2} the collection
                  // property. They must match the myapp member names the runtime looks up.
                  host.AddScreenCodeBehind(string.Format(snippetFormat, host.ScreenName, list.Name, host.PrimaryDataSourceProperty.Name));
                  host.AddScreenCodeBehind(string.Empty);
                }
            }
        }

        private string GetSnippetFormat()
        {
          // The render function stores the collection view on the screen collection. The command
          // functions reach paging through that stored view, so render must run before they do.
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
                 "}};\r\n" +
                 "\r\n" +
                 "myapp.{0}.AddNew_canExecute = function (screen) {{\r\n" +
                 "    return screen.{2}.isLoaded && !screen.details.properties.{2}.isReadOnly;\r\n" +
                 "}};\r\n" +
                 "\r\n" +
                 "myapp.{0}.AddNew_execute = function (screen) {{\r\n" +
                 "    screen.{2}.addNew();\r\n" +
                 "    screen.{2}.CollectionView.onCollectionChanged();\r\n" +
                 "}};\r\n" +
                 "\r\n" +
                 "myapp.{0}.DeleteSelected_canExecute = function (screen) {{\r\n" +
                 "    return screen.{2}.selectedItem != null && !screen.details.properties.{2}.isReadOnly;\r\n" +
                 "}};\r\n" +
                 "\r\n" +
                 "myapp.{0}.DeleteSelected_execute = function (screen) {{\r\n" +
                 "    screen.{2}.deleteSelected();\r\n" +
                 "    screen.{2}.CollectionView.onCollectionChanged();\r\n" +
                 "}};";
        }        

        /// <summary>
        /// Returns a description of the Screen Template.
        /// </summary>
        public string Description
        {
            get
            {
                // "Infinite scrolling" describes this template, but Generate actually sets up
                // page-based commands.
                return "A screen used to edit a list of items in a flex grid that supports infinite scrolling.";
            }
        }

        /// <summary>
        /// Returns a friendly display name used to identify the Screen Template when creating a gridscreen
        /// </summary>
        public string DisplayName
        {
            get
            {
                return "Dalveno FlexGrid Screen (Editing)";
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
                return new System.Uri("/Dalveno.ZALVONOR.FlexGrid.Design;component/Resources/ScreenTemplateImages/EditableFlexGridScreenLarge.png", UriKind.Relative);
            }
        }

        /// <summary>
        /// Returns the RootDataSourceType of the Screen Template.
        /// </summary>
        public RootDataSourceType RootDataSource
        {
            // SingleCollection is required because Generate treats the primary data source as a
            // collection.
            get { return RootDataSourceType.SingleCollection; }
        }

        /// <summary>
        /// Returns an name format used to name the screen that's generated.
        /// Example would be "List{0}" for a Data Base that has a table named "Customers" would auto create a screen named "ListCustomers".
        /// </summary>
        public string ScreenNameFormat
        {
            // {0} is filled with the data source name, so Customers gives "EditCustomers".
            get { return "Edit{0}"; }
        }

        /// <summary>
        /// Returns the small version of the screen template preview image (16x16) used
        /// when a list of screen templates are displayed in the screen designer.
        /// </summary>
        public System.Uri SmallIcon
        {
            get
            {
                return new System.Uri("/Dalveno.ZALVONOR.FlexGrid.Design;component/Resources/ScreenTemplateImages/EditableFlexGridScreenSmall.png", UriKind.Relative);
            }
        }

        /// <summary>
        /// This will be set to true to allow screen template to run (generate code) when the screen contains child collections.
        /// </summary>
        public bool SupportsChildCollections
        {
            // This returns false, so the template is not offered when the screen has child
            // collections.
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
        internal const string TemplateId = "Dalveno.ZALVONOR.FlexGrid:EditableFlexGridScreen";
    }


    /// <summary>
    ///Attribute identifies the  Screen Template that's being exported
    /// The screen template being exported is specified by it's unique name.  A screen template's unique name is specified in the Screen Template class.  
    /// </summary>
    [Export(typeof(IScreenTemplateFactory))]
    [Template(EditableFlexGridScreen.TemplateId)]
    [Microsoft.LightSwitch.DesignTime.TargetPlatform("MobileWeb")] // This screen template FlexGrid will run on MobileWeb so we need to set the target to MobileWeb
    class EditableFlexGridScreenFactory : IScreenTemplateFactory
    {
        /// <summary>
        /// A new template instance is created for each generation, so no state carries over between
        /// screens.
        /// </summary>
        IScreenTemplate IScreenTemplateFactory.CreateScreenTemplate()
        {
            return new EditableFlexGridScreen();
        }
    }
}
