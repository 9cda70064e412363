/*
 * Takes over the hyperlink of a sibling property editor in the LightSwitch screen designer's
 * property pages. On initialization the control walks up the visual tree to the enclosing
 * StackPanel and finds the render, widget and license entries by name suffix. It then builds a
 * command that uses the Visual Studio automation model to open the screen's JavaScript file,
 * creating it if needed, and appends a widget-specific render snippet unless one is already there.
 * If the license entry's editor reports an expired status, the hyperlink shows a message box
 * instead. The LightSwitch version in the project file decides the folder, the file extensions and
 * how the file is linked.
 */
namespace Dalveno.LightSwitch.Editors {
    using System;
    using System.Linq;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;
    using System.Xml;
    using C1.LightSwitch;
    using Microsoft.LightSwitch.Designers.ScreenDesigner.Definition.PropertyPages;
    using Microsoft.LightSwitch.Designers.PropertyPages.ViewModel;
    using Microsoft.LightSwitch.Designers.ScreenDesigner.Definition.DesignerModels;
    using EnvDTE;
    using Microsoft.VisualStudio.Shell;
    using Dalveno.LightSwitch.Resources;
    using Dalveno.LightSwitch.ScreenTemplates;
    using Dalveno.ZALVONOR.Editors;

    /// <summary>
    /// A control that extends the custom control render property editor with an 
    /// "Edit Code" hyperlink. The hyperlink overrides the ability to edit custom 
    /// controls by other means.
    /// </summary>
    public class WidgetHookControl : Control {
        /// <summary>
        /// Names are matched only by suffix. These constants must stay the trailing part of the
        /// full property names, and the leading colon keeps a name such as "MyWidget" from
        /// matching.
        /// </summary>
        const string RenderPropertyName = "CustomControlRender";
        const string WidgetPropertyName = ":Widget";
        const string LicensePropertyName = ":C1LicenseProperty";
        /// <summary>
        /// Set during OnInitialized to the presenter of the render property's editor. If no sibling
        /// matches it stays null and no hyperlink is rewired.
        /// </summary>
        ContentPresenter editCode;

        /// <summary>
        /// Hook the hyperlink.
        /// </summary>
        protected override void OnInitialized(EventArgs e) {
            base.OnInitialized(e);

            // A direct cast: a data context of another type throws, while a null data context
            // skips all hooking.
            var dc = (IBindablePropertyEntry)DataContext;
            if (dc != null) {
                var propertyValue = (IContentItemControlSpecificPropertyValue)dc.Entry.PropertyValue;
                IBindablePropertyEntry widgetEntry = null;
                IBindablePropertyEntry licenseEntry = null;
                // The view model's string form is used as the screen name in file names, in
                // DependentUpon and as the first format argument of every template.
                var screenName = propertyValue.DesignerViewModel.ToString();
                var controlName = propertyValue.ContentItem.Name;

                // unfortunately the editors are composite controls made up of stock controls,
                // and the propertyvalue editors are not given any reference to composing
                // control. I need to walk the visual tree to understand what is being
                // edited. Also this control strongly depends on property pages implementation
                // to remain in place and work. ugh.

                var p = VisualTreeHelper.GetParent(this);
                var sp = VisualTreeHelper.GetParent(p) as StackPanel;
                // Each panel child is cast to ContentPresenter, and its Content must be a bindable
                // entry, because its property name is read straight away.
                foreach (ContentPresenter child in sp.Children)
                {
                    var entry = child.Content as IBindablePropertyEntry;
                    var name = entry.Entry.PropertyName;

                    // If several entries end with the same suffix, the last one in panel order
                    // wins.
                    if (name.EndsWith(RenderPropertyName))
                    {
                        editCode = child;
                    }
                    else if (name.EndsWith(WidgetPropertyName))
                    {
                        widgetEntry = entry;
                    }
                    else if (name.EndsWith(LicensePropertyName))
                    {
                        licenseEntry = entry;
                    }
                }

                // license expired command
                var expiredCmd = new AddCodeCommand(() => MessageBox.Show(
                    "Trial period has expired.",
                    "Studio for LightSwitch HTML",
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand));

                // main command
                var cmd = new AddCodeCommand(delegate() {
                    // get dte
                    var dte = (DTE)Package.GetGlobalService(typeof(DTE));

                    // get the LS version to help determine file format to use
                    var project = dte.ActiveDocument.ProjectItem.ContainingProject;
                    // The project file is read again on every click, so a version change takes
                    // effect without rebuilding the control.
                    var lsVersion = WidgetHookControl.GetLightSwitchVersion(project.FullName);

                    // These are the defaults for the older layout, where the script sits beside
                    // the screen's .lsml file and depends on it. For example, if the active
                    // document's file is Home.lsml, the script is Home.lsml.js and depends on
                    // Home.lsml.
                    var screensFolder = "Screens";
                    var jsExtension =  ".js";
                    var jsScreenExtension =  ".lsml";
                    // Only the exact string "v3.0" selects the UserCode layout. Any other value,
                    // including a missing version element, keeps the older layout.
                    if (lsVersion == "v3.0") {
                        screensFolder = "UserCode";
                        jsExtension =  ".js";
                        jsScreenExtension =  ".js";
                    }

                    // The folder is found case-insensitively among the project's top-level items
                    // and is created before either branch runs.
                    ProjectItem screensFolderItem = project.ProjectItems.Cast<ProjectItem>().FirstOrDefault(i => string.Equals(i.Name, screensFolder, StringComparison.OrdinalIgnoreCase));
                        if (screensFolderItem == null) {
                            screensFolderItem = project.ProjectItems.AddFolder(screensFolder, EnvDTE.Constants.vsProjectItemKindPhysicalFolder);
                    }

                    // find the js file in the current lslm/js file, retaining the link to the lsml
                    // file. nb: In LightSwitch v3.0, there are no more .lsml files.
                    ProjectItem projectItem = null;
                    // Older layout: the script is a project item nested under the active
                    // document's item.
                    if (lsVersion != "v3.0") {
                        var item = dte.ActiveDocument.ProjectItem;

                        if (item.ProjectItems.Count == 0) {
                            // no js file, create one
                            var jsFile = item.FileNames[0] + jsExtension;
                            // An existing file on disk is never overwritten; it is only added to
                            // the project. A new file starts with the reference line and then the
                            // versioned preamble.
                            if (!File.Exists(jsFile)) {
                                StreamWriter writer = File.CreateText(jsFile);
                                writer.WriteLine(CodeTemplates.reference);
                                writer.WriteLine(Common.GetPreamble());
                                writer.Close();
                            }

                            // DependentUpon keeps the added script grouped under the screen's
                            // .lsml item in Solution Explorer.
                            item = item.ProjectItems.AddFromFile(jsFile);
                            item.Properties.Item("DependentUpon").Value = screenName + jsScreenExtension;
                        } else {
                            // EnvDTE collections are 1-based, so this takes the first nested item
                            // as the script, whatever its name.
                            item = item.ProjectItems.Item(1);
                        }

                        projectItem = item;
                    } else {
                        var folderItems = screensFolderItem.ProjectItems;
                        // UserCode layout: the script is looked up case-insensitively by the name
                        // screenName + ".js", for example "Home.js".
                        var item = folderItems.Cast<ProjectItem>().FirstOrDefault(i => string.Equals(i.Name, screenName + jsScreenExtension, StringComparison.OrdinalIgnoreCase));

                        if (item == null) {
                            // no js file, create one

                            var projectDirectory = Path.GetDirectoryName(project.FullName);
                            // The path is built from the project directory and the folder name, so
                            // the folder on disk must sit directly under the project directory.
                            var jsFile = Path.Combine(projectDirectory, screensFolder, screenName + jsExtension);
                            if (!File.Exists(jsFile)) {
                                StreamWriter writer = File.CreateText(jsFile);
                                writer.WriteLine(CodeTemplates.reference);
                                writer.WriteLine(Common.GetPreamble());
                                writer.Close();
                            }

                            // In this layout the file is added to the folder alone, with no
                            // DependentUpon link.
                            item = folderItems.AddFromFile(jsFile);
                        }

                        projectItem = item;
                    }

                    // open the file
                    var window = projectItem.Open(EnvDTE.Constants.vsViewKindPrimary);
                    // Making the window visible brings the script editor in front of the user
                    // before the text is changed.
                    window.Visible = true;

                    // use the file's editor control to manipulate the text
                    var textDocument = (TextDocument)window.DocumentData[""];

                    // if the load function exists already can cause problems
                    // so see it if it's already there and skip adding it if it is.
                    var renderFunction = string.Format(CodeTemplates.render, screenName, controlName);
                    // The search text is the render template filled with the screen and control
                    // names. A second click for the same control therefore finds it and adds
                    // nothing, while other controls still get their own function.
                    var found = textDocument.MarkText(renderFunction, (int)vsFindOptions.vsFindOptionsFromStart);

                    if (!found) {
                        // add the function to the end of the file
                        var widget = (string)widgetEntry.Entry.PropertyValue.Value;
                        var snippetTemplate = GetSnippetFormat(widget);
                        // Like the render search text, the snippet takes {0} = screen name and {1}
                        // = control name, and blank lines separate it from the code around it.
                        var snippet = "\r\n\r\n" + string.Format(snippetTemplate, screenName, controlName) + "\r\n\r\n";
                        var point = textDocument.EndPoint.CreateEditPoint();

                        // A count of 0 removes nothing, so this inserts the snippet at the end of
                        // the document and lets the editor autoformat it.
                        point.ReplaceText(0, snippet, (int)vsEPReplaceTextOptions.vsEPReplaceTextAutoformat);
                    }
                });

                // The license status is read only once, at initialization, so the command chosen
                // here stays in place until the control is initialized again.
                if (licenseEntry != null) {
                    // A null editor context leaves the main command in place, while a non-null
                    // context of another type makes this direct cast throw.
                    var editLicense = (LicenseActivator.EditCommand)licenseEntry.EditorContext;
                    if (editLicense != null && editLicense.Status == C1.Util.Licensing.LicenseStatus.Expired) {
                        cmd = expiredCmd;
                    }
                }

                // update hyperlink
                if (editCode != null) {
                    // The editor's visual tree is expected to be presenter, then panel, then a
                    // StackPanel whose first child is a Label holding the Hyperlink.
                    var panel = VisualTreeHelper.GetChild(editCode, 0);
                    var child = VisualTreeHelper.GetChild(panel, 0);
                    // If the tree has any other shape at this level, the hyperlink keeps its
                    // previous behavior.
                    if (child is StackPanel) {
                        var label = (child as StackPanel).Children[0] as Label;
                        var hyperlink = label.Content as Hyperlink;
                        // Setting Command replaces what the hyperlink did before, which is how
                        // this control overrides the other ways of editing the custom control.
                        hyperlink.Command = cmd;
                    }
                }
            }
        }

        // find the lightswitch version to help with formatting changes
        static string GetLightSwitchVersion(string projectFilePath) {
            XmlDocument doc = new XmlDocument();
            // With no resolver, loading the project file does not fetch external DTDs or entities.
            doc.XmlResolver = null;
            doc.Load(projectFilePath);
            // local-name() matches the element whatever its XML namespace, and the first match
            // anywhere in the file is used.
            XmlNode node = doc.SelectSingleNode("//*[local-name()='LightSwitchVersion']");
            if (node != null) {
                return node.InnerText;
            }
            // An empty result sends the caller down the older, pre-v3.0 layout.
            return "";
        }

        /// <summary>
        /// The match is exact and case-sensitive. Any unlisted name, including null, falls through
        /// to the _default template rather than throwing.
        /// </summary>
        string GetSnippetFormat(string name) {
            switch (name) {
                case "wijbarchart":
                    return CodeTemplates.wijbarchart;
                case "wijlinechart":
                    return CodeTemplates.wijlinechart;
                case "wijscatterchart":
                    return CodeTemplates.wijscatterchart;
                case "wijcalendar":
                    return CodeTemplates.wijcalendar;
                case "wijevcal":
                    return CodeTemplates.wijevcal;
                case "wijgallery":
                    return CodeTemplates.wijgallery;
                case "wijgrid":
                    return CodeTemplates.wijgrid;
                case "wijlineargauge":
                    return CodeTemplates.wijlineargauge;
                case "wijradialgauge":
                    return CodeTemplates.wijradialgauge;
                case "wijpiechart":
                    return CodeTemplates.wijpiechart;
                case "wijpiechartdetails":
                    return CodeTemplates.wijpiechartdetails;
                case "wijrating":
                    return CodeTemplates.wijrating;
                case "jsongrid":
                    return CodeTemplates.jsongrid;
                case "jsonchart":
                    return CodeTemplates.jsonchart;
                case "htmldate":
                    return CodeTemplates.htmldate;
                case "htmldatetime":
                    return CodeTemplates.htmldatetime;
                case "htmlnumber":
                    return CodeTemplates.htmlnumber;
                case "htmlselect":
                    return CodeTemplates.htmlselect;
                case "htmltext":
                    return CodeTemplates.htmltext;
                default:
                    return CodeTemplates._default;
            }
        }
    }
}
