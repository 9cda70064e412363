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
    /// This template can be used to create "Dalveno Gallery Screen" screens.
    /// </summary>
    [Export(typeof(IScreenTemplateFactory))]
    [TemplateAttribute("Dalveno.LightSwitch:GalleryScreen")]
    [TargetPlatform("MobileWeb")]
    internal class GalleryScreenFactory : IScreenTemplateFactory
    {
        /// <summary>
        /// MEF discovers this factory through the IScreenTemplateFactory export and calls it for
        /// each new template instance.
        /// </summary>
        IScreenTemplate IScreenTemplateFactory.CreateScreenTemplate()
        {
            return new GalleryScreen();
        }
    }

    /// <summary>
    /// Provides the implementation for "Dalveno Gallery Screen" screens.
    /// </summary>
    internal class GalleryScreen : IScreenTemplate, IScreenTemplateMetadata
    {
        /// <summary>
        /// Must match the TemplateAttribute string on the factory, since TemplateName returns this
        /// value.
        /// </summary>
        internal const string TemplateId = "Dalveno.LightSwitch:GalleryScreen";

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
            Common.SetScreenType(host, "Browse");

            // Proceed only if there is a data source.
            if (host.PrimaryDataSourceProperty != null)
            {
                // Add a list to contain the other content items.
                // Get the default screen layout and add the list to it.
                var screen = host.ScreenLayoutContentItem;
                // The "List" name is temporary; it is renamed after the gallery item's children
                // are resolved below.
                var list = host.AddContentItem(
                    screen,
                    "List",
                    ContentItemKind.Group);

                // Add the required parameters, if there are any.
                if (host.PrimaryDataSourceParameterProperties != null)
                {
                    // Parameters go into the list before the gallery item, so they appear above it
                    // in the layout.
                    foreach (var parameter in host.PrimaryDataSourceParameterProperties)
                    {
                        host.AddContentItem(list, parameter.Name, parameter);
                    }
                }

                // Create a custom control, add it to the layout and
                // expand it.
                var gridItem = host.AddContentItem(
                                list,
                                host.MakeUniqueLegalNameForContentItem("DalvenoGallery"),
                                host.PrimaryDataSourceProperty);
                // The view must be set before the Widget property, because that property belongs
                // to this custom control.
                host.SetContentItemView(gridItem, "Dalveno.LightSwitch:CollectionCustomControl");
                // "wijgallery" selects the widget the custom control renders; it must match the
                // code template written below.
                host.SetControlPropertyValue(gridItem, "Dalveno.LightSwitch:CollectionCustomControl", "Widget", "wijgallery");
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
                    // The template's {0} is the screen name and {1} the gallery control name.
                    string addCode = CodeTemplates.wijgallery;
                    host.AddScreenCodeBehind(Common.GetPreamble());
                    // gridItem.Name may carry a numeric suffix from
                    // MakeUniqueLegalNameForContentItem, so it is passed rather than the literal
                    // "DalvenoGallery".
                    host.AddScreenCodeBehind(string.Format(addCode, host.ScreenName, gridItem.Name));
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
                return "A screen used to visualize a collection of images using thumbnails and animated transitions.";
            }
        }

        /// <summary>
        /// The display name of the screen template.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return "Dalveno Gallery Screen";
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
                    "/Dalveno.LightSwitch.Design;component/Resources/ScreenTemplateImages/GalleryScreenLarge.png",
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
                // {0} takes the data source name, so "Photos" yields "PhotosGallery".
                return "{0}Gallery";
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
                    "/Dalveno.LightSwitch.Design;component/Resources/ScreenTemplateImages/GalleryScreenSmall.png",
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
