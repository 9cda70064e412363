using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Management;
using Microsoft.LightSwitch;
using Microsoft.LightSwitch.DesignTime;
using Microsoft.LightSwitch.Designers.ScreenTemplates.Model;
using Microsoft.LightSwitch.Model;
using Microsoft.LightSwitch.Model.Storage;
using Dalveno.LightSwitch.Resources;

namespace Dalveno.LightSwitch.ScreenTemplates
{
    /// <summary>
    /// This template can be used to create "Dalveno Grid Screen (Editing)" screens.
    /// </summary>
    [Export(typeof(IScreenTemplateFactory))]
    [TemplateAttribute("Dalveno.LightSwitch:EditableGridScreen")]
    [TargetPlatform("MobileWeb")]
    internal class EditableGridScreenFactory : IScreenTemplateFactory
    {
        /// <summary>
        /// MEF discovers this factory through the IScreenTemplateFactory export and calls it for
        /// each new template instance.
        /// </summary>
        IScreenTemplate IScreenTemplateFactory.CreateScreenTemplate()
        {
            return new EditableGridScreen();
        }
    }

    /// <summary>
    /// Provides the implementation for "Dalveno Grid Screen (Editing)" screens.
    /// </summary>
    internal class EditableGridScreen : IScreenTemplate, IScreenTemplateMetadata
    {
        /// <summary>
        /// Must match the TemplateAttribute string on the factory, since TemplateName returns this
        /// value.
        /// </summary>
        internal const string TemplateId = "Dalveno.LightSwitch:EditableGridScreen";

        /// <summary>
        /// Called when the template should generate the screen.
        /// </summary>
        /// <param name="host">
        /// Hosting environment that provides all of the information
        /// that is necessary to generate the screen.
        /// </param>
        public void Generate(IScreenTemplateHost host)
        {
            // Set the screen type.
            Common.SetScreenType(host, "Edit");

            // Proceed only if there is a data source.
            if (host.PrimaryDataSourceProperty != null)
            {
                // Add a list to contain the other content items.
                // Get the default screen layout and add the list to it.
                var screen = host.ScreenLayoutContentItem;
                // The "List" name is temporary; it is renamed after the grid item's children are
                // resolved below.
                var list = host.AddContentItem(
                    screen,
                    "List",
                    ContentItemKind.Group);
                
                // Add "Add new" button.
                var addNew = new ContentItem
                {
                    Attributes = { new DisplayName() { Value = "Add" } },
                    Kind = ContentItemKind.Command,
                    Name = "AddNew"
                };
                // The tap handler binds the button to the screen method of the same name,
                // "AddNew", added just below; the two names must stay equal.
                var addNewTapHandler = Common.CreateTapHandler(host, "AddNew");
                // HiddenIfDisabled = False keeps the button visible, greyed out, when the command
                // cannot run.
                var addNewVisible = Common.CreateControlPropertySource(
                    host,
                    "Microsoft.LightSwitch.MobileWeb:RootCommand/Properties[HiddenIfDisabled]",
                    "Microsoft.LightSwitch:Boolean",
                    "False");
                // "msls-add" is the icon class shown on the command button.
                var addNewIcon = Common.CreateControlPropertySource(
                    host,
                    "Microsoft.LightSwitch.MobileWeb:RootCommand/Properties[Icon]",
                    "Microsoft.LightSwitch:String",
                    "msls-add");
                addNew.PropertySources.Add(addNewTapHandler);
                addNew.PropertySources.Add(addNewVisible);
                addNew.PropertySources.Add(addNewIcon);
                // Commands go onto the list's command bar, not into its content items.
                list.CommandItems.Add(addNew);
                // Add method implementation.
                host.AddScreenMethod("AddNew");

                // Add "Delete selected items" button.
                var deleteSelected = new ContentItem
                {
                    Attributes = { new DisplayName() { Value = "Delete" } },
                    Kind = ContentItemKind.Command,
                    Name = "DeleteSelected"
                };
                // Bound to the "DeleteSelected" screen method added below; the names must stay
                // equal.
                var deleteSelectedTapHandler = Common.CreateTapHandler(host, "DeleteSelected");
                var deleteSelectedVisible = Common.CreateControlPropertySource(
                    host,
                    "Microsoft.LightSwitch.MobileWeb:RootCommand/Properties[HiddenIfDisabled]",
                    "Microsoft.LightSwitch:Boolean",
                    "False");
                var deleteSelectedIcon = Common.CreateControlPropertySource(
                    host,
                    "Microsoft.LightSwitch.MobileWeb:RootCommand/Properties[Icon]",
                    "Microsoft.LightSwitch:String",
                    "msls-trash");
                deleteSelected.PropertySources.Add(deleteSelectedTapHandler);
                deleteSelected.PropertySources.Add(deleteSelectedVisible);
                deleteSelected.PropertySources.Add(deleteSelectedIcon);
                list.CommandItems.Add(deleteSelected);
                // Add method implementation.
                host.AddScreenMethod("DeleteSelected");

                // Add the required parameters, if there are any.
                if (host.PrimaryDataSourceParameterProperties != null)
                {
                    // Parameters are added after the commands but before the grid, so they appear
                    // above it in the layout.
                    foreach (var parameter in host.PrimaryDataSourceParameterProperties)
                    {
                        host.AddContentItem(list, parameter.Name, parameter);
                    }
                }

                // Create a custom control, add it to the layout and set its data source to 
                // the query. Expand the custom control to allow you to specify
                // supplementary pieces of data to be added to the layout. 
                var gridItem = host.AddContentItem(
                                list,
                                host.MakeUniqueLegalNameForContentItem("DalvenoGrid"),
                                host.PrimaryDataSourceProperty);
                // No Widget property is set here, unlike the calendar and gallery; the grid is
                // driven by the code-behind written below.
                host.SetContentItemView(gridItem, "Dalveno.LightSwitch:CollectionCustomControl");
                host.ExpandContentItem(gridItem);                
                // Resolving fills ChildContentItems; without it First() below has nothing to read
                // and throws.
                host.ResolveContentItems();
                // The list takes its name from the first child's data type, so First() needs at
                // least one child after expansion.
                list.Name = ((ContentItem)gridItem.ChildContentItems.First()).DataType + "List"; // e.g.: "CustomersList"

                // add the initialization code to the screen JS file, if it uses JavaScript.
                if (host.ScreenCodeBehindLanguage == CodeLanguage.JScript)
                {
                    // This template takes three slots: {0} screen name, {1} grid control name, {2}
                    // data source property name.
                    string addCode = CodeTemplates.EditableGridScreen;
                    host.AddScreenCodeBehind(Common.GetPreamble());
                    // The data source name is passed so the script can reach the collection behind
                    // the grid, e.g. "Customers".
                    host.AddScreenCodeBehind(string.Format(addCode, host.ScreenName, gridItem.Name, host.PrimaryDataSourceProperty.Name));
                    // The empty entry ends the appended block with a blank line.
                    host.AddScreenCodeBehind(string.Empty);
                }
            }
        }

        /// <summary>
        /// The description of the screen template.
        /// </summary>
        public string Description
        {
            get
            {
                return "A screen used to edit a list of items in a grid that supports infinite scrolling.";
            }
        }

        /// <summary>
        /// The display name of the screen template.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return "Dalveno Grid Screen (Editing)";
            }
        }

        /// <summary>
        /// Specifies the preview image for the screen template
        /// wizard page that appears when the end user selects
        /// the large icons template gallery view.
        /// </summary>
        public Uri PreviewImage
        {
            get
            {
                return new Uri(
                    "/Dalveno.LightSwitch.Design;component/Resources/ScreenTemplateImages/EditableGridScreenLarge.png",
                    UriKind.Relative);
            }
        }

        /// <summary>
        /// Specifies the type of the screen's root data source.
        /// </summary>
        /// <remarks>
        /// Use caution when specifying the Query and
        /// ParameterizedQuery types. For these types, the root
        /// data source of the screen will be of type CollectionScreenData.
        /// This enables the user to create an Add, Edit and Delete form
        /// for an entity with little effort.
        /// 
        /// However, specifying these types may not be appropriate if
        /// the 'shape' of data that the screen will consume is different
        /// from the shape of the data that the query returns.
        /// This common with saturated/desaturated pairs.
        /// </remarks>
        public RootDataSourceType RootDataSource
        {
            get
            {
                return RootDataSourceType.Collection;
            }
        }

        /// <summary>
        /// The name that will be given to new screens of this type,
        /// if the current user lacks permission to save screen templates.
        /// This is also used as a prefix for unique naming of screens created with
        /// this template, if the current user has permission to save screen templates.
        /// </summary>
        public string ScreenNameFormat
        {
            get
            {
                // {0} takes the data source name, so "Customers" yields "EditCustomers".
                return "Edit{0}";
            }
        }

        /// <summary>
        /// Specifies an icon for the screen template wizard page smaller than 16px by 16px.
        /// </summary>
        public Uri SmallIcon
        {
            get
            {
                return new Uri(
                    "/Dalveno.LightSwitch.Design;component/Resources/ScreenTemplateImages/EditableGridScreenSmall.png",
                    UriKind.Relative);
            }
        }

        /// <summary>
        /// Specifies whether the template supports the creation
        /// of child collection screens.
        /// </summary>
        public bool SupportsChildCollections
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The text identifier for the screen template.
        /// </summary>
        public string TemplateName
        {
            get
            {
                // Returns the same identifier the factory's TemplateAttribute uses.
                return TemplateId;
            }
        }
    }
}
