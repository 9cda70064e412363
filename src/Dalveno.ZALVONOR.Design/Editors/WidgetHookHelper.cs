/*
 * Hooks a custom-control property editor in the LightSwitch screen designer so that its render
 * link opens or creates the screen's JavaScript file and inserts a render function stub. Init
 * finds the sibling property editors, picks out the render link and the license entry by
 * property-name suffix, and replaces the link's command with an AddCodeCommand. When the license
 * entry's EditCommand reports Expired, that command only shows a message box. Otherwise it runs
 * AddScriptToProject, which uses the Visual Studio automation model and GetLightSwitchVersion to
 * choose the folder and file layout.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Input;
using Microsoft.LightSwitch.Designers.PropertyPages.UI;
using Microsoft.LightSwitch.Designers.ScreenDesigner.Definition.DesignerModels;
using Microsoft.LightSwitch.Designers.PropertyPages.ViewModel;
using Microsoft.LightSwitch;
using Microsoft.LightSwitch.Designers.ScreenDesigner.Definition.PropertyPages;
using Microsoft.LightSwitch.Designers;
using EnvDTE;
using Microsoft.VisualStudio.Shell;
using System.IO;
using System.Xml;
using C1.Util.Licensing;
using Dalveno.ZALVONOR.ScreenTemplates;

namespace Dalveno.ZALVONOR.Editors
{
    public static class WidgetHookHelper
    {
        /// <summary>
        /// These two reference lines are the header of every newly created script file, written
        /// with ScriptReference first.
        /// </summary>
        public const string ScriptPreamble = "/// <reference path=\"../Scripts/dalveno.zalvonor.js\" />";
        public const string ScriptReference = "/// <reference path=\"../GeneratedArtifacts/viewModel.js\" />";
        private const string RenderPropertyName = "CustomControlRender";
        private const string LicensePropertyName = ":C1LicenseProperty";
        /// <summary>
        /// Header of the generated render function; braces are doubled for string.Format, so screen
        /// Home and control Chart1 give myapp.Home.Chart1_render = function (element, contentItem)
        /// {.
        /// </summary>
        private const string ScriptRender = "myapp.{0}.{1}_render = function (element, contentItem) {{";

        /// <summary>
        /// defaultScript is a format string that takes the screen name as {0} and the control name
        /// as {1}; any literal braces in it must be doubled.
        /// </summary>
        public static void Init(System.Windows.Controls.Control control, string defaultScript)
        {
            var entry = control.DataContext as IBindablePropertyEntry;
            // Controls not bound to a bindable property entry are left untouched.
            if (entry == null)
                return;
            // The entry's value is expected to be a content-item-specific value, which supplies
            // both the screen name and the control name used below.
            var pvm = entry.Entry.PropertyValue as IContentItemControlSpecificPropertyValue;
            ContentPresenter renderElement = null;
            IBindablePropertyEntry licenseEntry = null;
            var screenName = pvm.DesignerViewModel.ToString();
            var controlName = pvm.ContentItem.Name;
            // The control's grandparent is expected to be the StackPanel holding the sibling
            // editors, each a ContentPresenter whose content is a bindable entry.
            var parent = VisualTreeHelper.GetParent(control);
            var parentStack = VisualTreeHelper.GetParent(parent) as StackPanel;
            foreach (ContentPresenter view in parentStack.Children)
            {
                var p = view.Content as IBindablePropertyEntry;
                var name = p.Entry.PropertyName;
                // Names are matched by suffix, so any qualifying prefix is ignored; if several
                // entries match, the last one wins.
                if (name.EndsWith(RenderPropertyName))
                {
                    renderElement = view;
                }
                else if (name.EndsWith(LicensePropertyName))
                {
                    licenseEntry = view.Content as IBindablePropertyEntry;
                }
            }

            // The local function can be assigned before its declaration; putOnHold replaces it
            // only when the license check reports Expired.
            Action customizeCommand = AddScriptToProject;
            Action putOnHold = () =>
            {
                System.Windows.MessageBox.Show("Trial period has expired.",
                                       "Studio for LightSwitch HTML", MessageBoxButton.OK,
                                       MessageBoxImage.Hand);
                return;
            };
            if (licenseEntry != null)
            {
                var editCommand = licenseEntry.EditorContext as LicenseActivator.EditCommand;
                // A missing license entry, or a context that is not an EditCommand, leaves the
                // script command in place.
                if (editCommand != null && editCommand.Status == C1.Util.Licensing.LicenseStatus.Expired)
                {
                    customizeCommand = putOnHold;
                }
            }

            if (renderElement != null)
            {
                // The render editor's tree is expected to be a grid, then a StackPanel, then a
                // Label wrapping a Hyperlink; if the second level is not a StackPanel, the link is
                // left as it was.
                var grid = VisualTreeHelper.GetChild(renderElement, 0);
                var panel = VisualTreeHelper.GetChild(grid, 0);
                if (panel is StackPanel)
                {
                    var label = (panel as StackPanel).Children[0] as Label;
                    var link = (Hyperlink)label.Content;
                    link.Command = new AddCodeCommand(customizeCommand);
                }
            }

            void AddScriptToProject()
            {
                // The active document must belong to a project, because that project's file
                // supplies the LightSwitch version.
                var dte = (DTE)Package.GetGlobalService(typeof(DTE));
                var project = dte.ActiveDocument.ProjectItem.ContainingProject;
                var lsversion = GetLightSwitchVersion(project.FullName);

                var folderName = "Screens";
                var codeExt = ".js";
                var designExt = ".lsml";

                // v3.0 keeps screen code as <screen>.js under UserCode. Any other value, including
                // the empty string returned for a missing element, nests a .js file under the
                // active screen item.
                if (lsversion == "v3.0")
                {
                    folderName = "UserCode";
                    codeExt = ".js";
                    designExt = ".js";
                }

                var folder = project.ProjectItems.Cast<ProjectItem>().FirstOrDefault(i => string.Equals(i.Name, folderName, StringComparison.OrdinalIgnoreCase));
                if (folder == null)
                {
                    folder = project.ProjectItems.AddFolder(folderName, Constants.vsProjectItemKindPhysicalFolder);
                }

                // Existing files are never overwritten; a new file receives only the two header
                // lines.
                Action<string> createFile = file =>
                {
                    if (!File.Exists(file))
                    {
                        var sw = File.CreateText(file);
                        sw.WriteLine(ScriptReference);
                        sw.WriteLine(string.Format(ScriptPreamble, VersionInfo.AssemblyVersion));
                        sw.Close();
                    }
                };

                ProjectItem scriptFile;

                if (lsversion == "v3.0")
                {
                    var folderItems = folder.ProjectItems;

                    // The UserCode file is matched by name without regard to case; when it is
                    // absent, it is created in the project directory and then added to the
                    // project.
                    scriptFile = folderItems.Cast<ProjectItem>().FirstOrDefault(i => string.Equals(i.Name, screenName + designExt, StringComparison.OrdinalIgnoreCase));
                    if (scriptFile == null)
                    {
                        var projectDirectory = Path.GetDirectoryName(project.FullName);
                        var fileName = Path.Combine(projectDirectory, folderName, screenName + codeExt);
                        createFile(fileName);

                        scriptFile = folderItems.AddFromFile(fileName);
                    }
                }
                else
                {
                    scriptFile = dte.ActiveDocument.ProjectItem;

                    // When the screen item has no nested items, the new file is named after its
                    // first file path plus .js, for example Home.lsml becomes Home.lsml.js, and it
                    // is linked by DependentUpon. Otherwise the first nested item is reused, since
                    // EnvDTE collections are 1-based.
                    if (scriptFile.ProjectItems.Count == 0)
                    {
                        var fileName = scriptFile.FileNames[0] + codeExt;
                        createFile(fileName);

                        scriptFile = scriptFile.ProjectItems.AddFromFile(fileName);
                        scriptFile.Properties.Item("DependentUpon").Value = screenName + designExt;
                    }
                    else
                    {
                        scriptFile = scriptFile.ProjectItems.Item(1);
                    }
                }

                var scriptWindow = scriptFile.Open(Constants.vsViewKindPrimary);
                scriptWindow.Visible = true;

                var td = (TextDocument)scriptWindow.DocumentData[""];
                var renderCode = string.Format(ScriptRender, screenName, controlName);
                // MarkText searches from the top for the exact render header, and the default
                // script is appended only when that header is absent, so repeated clicks add no
                // duplicates.
                if (!td.MarkText(renderCode, (int)vsFindOptions.vsFindOptionsFromStart))
                {
                    var code = Environment.NewLine + string.Format(defaultScript, screenName, controlName) + Environment.NewLine;
                    // A replace count of 0 at the end point inserts instead of replacing, and
                    // autoformat indents the inserted code.
                    td.EndPoint.CreateEditPoint().ReplaceText(0, code, (int)vsEPReplaceTextOptions.vsEPReplaceTextAutoformat);
                }
            }
        }

        /// <summary>
        /// Finds a LightSwitchVersion element anywhere in the project file, whatever its XML
        /// namespace, and returns an empty string when none exists; the null resolver keeps
        /// external resources from being fetched.
        /// </summary>
        static string GetLightSwitchVersion(string projectFilePath)
        {
            var doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(projectFilePath);

            var node = doc.SelectSingleNode("//*[local-name()='LightSwitchVersion']");
            if (node != null)
            {
                return node.InnerText;
            }

            return "";
        }


    }

    /// <summary>
    /// Wraps one Action as a command that can always run; CanExecuteChanged is never raised.
    /// </summary>
    class AddCodeCommand : ICommand
    {
        private Action _action;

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
