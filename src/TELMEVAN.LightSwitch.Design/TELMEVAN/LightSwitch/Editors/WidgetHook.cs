/*
 * Wires the add-code hyperlink of a LightSwitch screen designer property page to Visual Studio
 * automation. WidgetHookProvider is exported through MEF for string properties bound to the
 * WidgetHook editor name. WidgetHook hands out a XAML template whose WidgetHookControl, once
 * initialized, finds its sibling property editors: the render code editor, the widget choice and
 * the licence activator. The control then points the render editor's hyperlink at an
 * AddCodeCommand. That command either reports an expired trial or runs AddCode, which finds or
 * creates the screen's JavaScript file, opens it and appends a widget snippet unless a render
 * handler for the control already exists.
 */
using Microsoft.LightSwitch.Designers.PropertyPages;
using Microsoft.LightSwitch.Designers.PropertyPages.UI;
using System;
using System.Linq;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Xml;
using Microsoft.LightSwitch.Designers.PropertyPages.ViewModel;
using Microsoft.LightSwitch.Designers.ScreenDesigner.Definition.PropertyPages;
using TELMEVAN.LightSwitch.Resources;
using EnvDTE;
using Microsoft.VisualStudio.Shell;
using Microsoft.LightSwitch.Designers.ScreenDesigner.Definition.DesignerModels;
using Microsoft.LightSwitch.Designers.ScreenDesigner.Definition;
using System.IO;
using Dalveno.ZALVONOR.Editors;

namespace TELMEVAN.LightSwitch.Editors
{
    internal class WidgetHook : IPropertyValueEditor
    {
        public object Context
        { 
            get { return null; }
        }

        /// <summary>
        /// Loads the resource dictionary afresh on each call and returns its WidgetHookTemplate
        /// entry; a missing key yields null, while a value of another type throws on the cast.
        /// </summary>
        public DataTemplate GetEditorTemplate(IPropertyEntry entry)
        {
            var dictionary = new ResourceDictionary
            {
                Source = new Uri("TELMEVAN.LightSwitch.Design;component/Editors/EditorTemplates.xaml", UriKind.Relative)
            };
            return (DataTemplate)dictionary["WidgetHookTemplate"];
        }
    }   

    /// <summary>
    /// MEF picks this provider for String properties whose editor name is the WidgetHook id; each
    /// request gets a new WidgetHook, which holds no state.
    /// </summary>
    [Export(typeof(IPropertyValueEditorProvider))]
    [PropertyValueEditorType("System.String")]
    [PropertyValueEditorName("TELMEVAN.LightSwitch:@WidgetHook")]
    internal class WidgetHookProvider : IPropertyValueEditorProvider
    {
        public IPropertyValueEditor GetEditor(IPropertyEntry entry)
        {
            return new WidgetHook();
        }
    }

    public class WidgetHookControl : Control
    {
        /// <summary>
        /// These suffixes are matched with EndsWith against each sibling's full property name, so
        /// only the end of the name has to agree.
        /// </summary>
        const string RenderPropertyName = "CustomControlRender";
        const string WidgetPropertyName = ":Widget";
        const string LicensePropertyName = ":C1LicenseProperty";
        /// <summary>
        /// Presenter of the render code editor found by the sibling scan; stays null when no
        /// sibling name ends with the render suffix.
        /// </summary>
        private ContentPresenter editCode;

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // The DataContext is the property entry this control edits; a DataContext of any other
            // type throws on this cast.
            var bpe = (IBindablePropertyEntry)this.DataContext;
            if (bpe != null)
            { 
                var pv = (IContentItemControlSpecificPropertyValue)bpe.Entry.PropertyValue;
                IBindablePropertyEntry widgetEntry = null;
                IBindablePropertyEntry licenseEntry = null;

                // Both names are captured by AddCode and passed to the render and snippet
                // templates as {0} and {1}.
                var screenName = pv.DesignerViewModel.ToString();
                var controlName = pv.ContentItem.Name;       
                // Two levels up from this control is the StackPanel that holds one
                // ContentPresenter per property editor of the page, and the scan below walks it.
                DependencyObject parent = VisualTreeHelper.GetParent(this);
                StackPanel sp = VisualTreeHelper.GetParent(parent) as StackPanel;

                // A later sibling matching the same suffix replaces an earlier one; entries
                // matching none of the suffixes are ignored.
                foreach (ContentPresenter child in sp.Children)
                {
                    var childEntry = child.Content as IBindablePropertyEntry;
                    var name = childEntry.Entry.PropertyName;
                    if (name.EndsWith(RenderPropertyName))
                    {
                        editCode = child;
                    }
                    else if (name.EndsWith(WidgetPropertyName))
                    {
                        widgetEntry = childEntry;
                    }
                    else if (name.EndsWith(LicensePropertyName))
                    {
                        licenseEntry = childEntry;
                    }
                }

                // Replaces AddCode when the licence is expired, so clicking the link only shows
                // the error box.
                var activateCommand = new AddCodeCommand(() =>
                {
                    MessageBox.Show("Trial period has expired.", "Studio for LightSwitch HTML", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                });
                var addCodeCommand = new AddCodeCommand(AddCode);
                if (licenseEntry != null)
                {
                    // The licence editor's context is the LicenseActivator command that exposes
                    // Status; a null context keeps the normal AddCode command.
                    var licenseControl = (LicenseActivator.EditCommand)licenseEntry.EditorContext;
                    if (licenseControl?.Status == C1.Util.Licensing.LicenseStatus.Expired)
                    {
                        addCodeCommand = activateCommand;
                    }
                }

                if (editCode != null)
                {
                    // The render editor's visuals are expected as presenter, child, StackPanel,
                    // then a Label whose content is the Hyperlink; if the second level is not a
                    // StackPanel, the link keeps its own command.
                    var uc = VisualTreeHelper.GetChild(editCode, 0);
                    var sp1 = VisualTreeHelper.GetChild(uc, 0);
                    if (sp1 is StackPanel)
                    {
                        var label = ((StackPanel)sp1).Children[0] as Label;
                        var hyperlink = label.Content as Hyperlink;
                        hyperlink.Command = addCodeCommand;
                    }
                }

                // Runs only when the hyperlink is clicked, after initialization, using the
                // captured screenName, controlName and widgetEntry.
                void AddCode()
                {
                    var dte = (DTE)Package.GetGlobalService(typeof(EnvDTE.DTE));
                    var activeProject = dte.ActiveDocument.ProjectItem.ContainingProject;
                    // Any LightSwitchVersion other than v3.0, including a missing element read as
                    // an empty string, takes the v2 layout.
                    var version = GetLightSwitchVersion(activeProject.FullName);
                    // v 2.0 ( default )
                    var folderName = "Screens";
                    var subItemExt = ".js";
                    var screenItemExt = ".lsml";
                    if (version == "v3.0")
                    {
                        folderName = "UserCode";
                        subItemExt = ".js";
                        screenItemExt = ".js";
                    }

                    // The folder is looked up by name, so a missing one comes back as null, where
                    // the collection's Item throws.
                    var screens = activeProject.ProjectItems.Cast<ProjectItem>().FirstOrDefault(i => string.Equals(i.Name, folderName, StringComparison.OrdinalIgnoreCase));
                    if (screens == null)
                        screens = activeProject.ProjectItems.AddFolder(folderName);

                    ProjectItem screenItem;

                    // In the v2 layout the script is nested under the active screen document: its
                    // first nested item is reused, otherwise FileNames[0] plus .js is added and
                    // made DependentUpon screenName.lsml, e.g. Home.lsml for a screen named Home.
                    if (version != "v3.0")
                    {
                        screenItem = dte.ActiveDocument.ProjectItem;
                        if (screenItem.ProjectItems.Count == 0)
                        {
                            var fileName = screenItem.FileNames[0] + subItemExt;
                            // A file already on disk is added as is, so its content is kept; only
                            // a new file gets the reference line and the versioned preamble.
                            if (!File.Exists(fileName))
                            {
                                using (var file = File.CreateText(fileName))
                                {
                                    file.WriteLine(CodeTemplates.reference);
                                    file.WriteLine(ScreenTemplates.Common.GetPreamble());
                                }
                            }
                            screenItem = screenItem.ProjectItems.AddFromFile(fileName);
                            screenItem.Properties.Item("DependentUpon").Value = screenName + screenItemExt;
                        }
                        else
                        {
                            // DTE collections are 1-based, so this takes the first nested item as
                            // the script.
                            screenItem = screenItem.ProjectItems.Item(1);
                        }
                    }
                    else
                    {
                        // In the v3.0 layout each screen has one screenName.js directly in
                        // UserCode, matched case-insensitively; a missing one is created under the
                        // project directory and added to that folder.
                        var subItems = screens.ProjectItems;
                        screenItem = subItems.Cast<ProjectItem>().FirstOrDefault(i => string.Equals(i.Name, screenName + screenItemExt, StringComparison.OrdinalIgnoreCase));
                        if (screenItem == null)
                        {
                            string activeProjectPath = Path.GetDirectoryName(activeProject.FullName);
                            string filePath = Path.Combine(activeProjectPath, folderName, screenName + subItemExt);
                            if (!File.Exists(filePath))
                            {
                                using (var file = File.CreateText(filePath))
                                {
                                    file.WriteLine(CodeTemplates.reference);
                                    file.WriteLine(ScreenTemplates.Common.GetPreamble());
                                }
                            }

                            screenItem = subItems.AddFromFile(filePath);
                        }
                    }


                    var window = screenItem.Open(Constants.vsViewKindPrimary);
                    window.Visible = true;
                    var textDoc = (TextDocument)window.DocumentData[""];

                    // try to find existing handler
                    string elementToFind = string.Format(CodeTemplates.render, screenName, controlName);
                    // MarkText searches the whole document from its start for the formatted render
                    // signature; a hit means a handler exists and nothing is inserted, so repeated
                    // clicks add no duplicate code.
                    if (!textDoc.MarkText(elementToFind, (int)vsFindOptions.vsFindOptionsFromStart))
                    {
                        // The selected widget name chooses the snippet, which takes screenName as
                        // {0} and controlName as {1}.
                        var widget = (string)widgetEntry.Entry.PropertyValue.Value;
                        var snippetFormat = GetSnippetFormat(widget);
                        var snippetText = "\r\n\r\n" + string.Format(snippetFormat, screenName, controlName) + "\r\n\r\n";

                        // Inserts the snippet at the document's end point, framed by blank lines,
                        // and lets the editor autoformat it.
                        textDoc.EndPoint.CreateEditPoint().ReplaceText(0, snippetText, (int)vsEPReplaceTextOptions.vsEPReplaceTextAutoformat);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the project file as plain XML; local-name() finds the element whatever namespace
        /// the file declares, and the first match anywhere in the file wins.
        /// </summary>
        private static string GetLightSwitchVersion(string projectFilePath)
        {
            XmlDocument projectFile = new XmlDocument();
            // With no resolver, external DTDs or entities named in the project file are not
            // fetched during Load.
            projectFile.XmlResolver = null;
            projectFile.Load(projectFilePath);
            XmlNode node = projectFile.SelectSingleNode("//*[local-name()='LightSwitchVersion']");
            if (node != null)
            {
                return node.InnerText;
            }
            return "";
        }

        /// <summary>
        /// Matches the widget name case-sensitively; any other value, null included, falls back to
        /// the default template.
        /// </summary>
        private string GetSnippetFormat(string name)
        {
            switch (name)
            {
                case "d3bubblechart":
                    return CodeTemplates.d3bubblechart;
                case "d3ganttchart":
                    return CodeTemplates.d3ganttchart;
                case "d3heatmap":
                    return CodeTemplates.d3heatmap;
                case "d3timeline":
                    return CodeTemplates.d3timeline;
                case "d3treemap":
                    return CodeTemplates.d3treemap;
            }
            return CodeTemplates._default;
        }


    }

    /// <summary>
    /// Minimal ICommand that is always executable and simply runs the action it was given.
    /// </summary>
    public class AddCodeCommand : System.Windows.Input.ICommand
    {
        Action _action;
        public AddCodeCommand(Action action)
        {
            _action = action;
        }
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            _action();
        }
    }
}
