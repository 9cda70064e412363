/*
 * Defines a screen template for a launcher screen that has no data source. The designer reads the
 * metadata properties for naming and images, then calls Generate with a host. Generate marks the
 * screen as Browse, adds a group holding a uniquely named local collection with its label hidden,
 * and expands and resolves the items. For JavaScript screens it then appends code-behind built
 * from the ScreenLauncher template.
 */
namespace Dalveno.LightSwitch.ScreenTemplates {
    using System;
    using System.Management;
    using Microsoft.LightSwitch.Designers.ScreenTemplates.Model;
    using Microsoft.LightSwitch.Model;
    using Microsoft.LightSwitch.Model.Storage;
    using Dalveno.LightSwitch.Resources;

    /// <summary>
    /// A template that creates a screen where users can launch into the other screens in the app.
    /// </summary>
    class C1ScreenLauncher : IScreenTemplate, IScreenTemplateMetadata {
        /// <summary>
        /// The factory's Template attribute uses this same constant, so TemplateName and the
        /// factory registration always agree.
        /// </summary>
        internal const string TemplateId = "Dalveno.LightSwitch:C1ScreenLauncher";

        public void Generate(IScreenTemplateHost host) {
            // set screen type
            Common.SetScreenType(host, "Browse");

            var rootContentItem = host.ScreenLayoutContentItem;
            var contentGroup = host.AddContentItem(rootContentItem, "Group", ContentItemKind.Group);
            // MakeUniqueLegalNameForContentItem keeps the collection name from clashing if
            // "ScreenContent" is already used on the screen.
            var tileListItem = host.AddContentItem(contentGroup, host.MakeUniqueLegalNameForContentItem("ScreenContent"), ContentItemKind.LocalCollection);
            host.SetControlPropertyValue(tileListItem, "Microsoft.LightSwitch.MobileWeb:RootControl", "AttachedLabelPosition", "None");
            host.ExpandContentItem(tileListItem);
            // Items are resolved only after expansion, so the expanded children are bound before
            // any code-behind is added.
            host.ResolveContentItems();

            // Screens in other code-behind languages get the layout but no generated code.
            if (host.ScreenCodeBehindLanguage == CodeLanguage.JScript) {
                string snippetTemplate = CodeTemplates.ScreenLauncher;
                host.AddScreenCodeBehind(Common.GetPreamble());
                // The template's {0} receives the screen name, and the preamble is added first so
                // it heads the file.
                host.AddScreenCodeBehind(string.Format(snippetTemplate, host.ScreenName));
                host.AddScreenCodeBehind(string.Empty);
            }
        }

        public string Description {
            get { return "A screen that displays a set of tiles for launching the other screens contained within the project."; }
        }

        public string DisplayName {
            get { return "VelteNor Screen Launcher"; }
        }

        public Uri PreviewImage {
            get {
                return new Uri(@"/Dalveno.LightSwitch.Design;component/Resources/ScreenTemplateImages/C1ScreenLauncherLarge.png", UriKind.Relative);
            }
        }

        public RootDataSourceType RootDataSource {
            get { return RootDataSourceType.None; }
        }

        public string ScreenNameFormat {
            // The format has no placeholder, so every launcher screen is proposed with the name
            // "Home".
            get { return "Home"; }
        }

        public Uri SmallIcon {
            get {
                return new Uri(@"/Dalveno.LightSwitch.Design;component/Resources/ScreenTemplateImages/C1ScreenLauncherSmall.png", UriKind.Relative);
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
