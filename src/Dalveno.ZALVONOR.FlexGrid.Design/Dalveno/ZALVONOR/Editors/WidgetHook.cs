/*
 * Connects the designer's add-code hyperlink for a custom control to Visual Studio automation.
 * WidgetHook loads the editor's data template from a XAML resource in this assembly.
 * WidgetHookHelper.Init finds the render and license rows in the surrounding property panel and
 * builds a command that opens or creates the screen's JavaScript file and appends a render stub.
 * It then attaches that command to the hyperlink, or a trial-expired message instead.
 * GetLightSwitchVersion reads the project file to pick between two project layouts.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using System.Xml.XPath;
using System.Reflection;
using System.IO;
using Microsoft.LightSwitch;
using Microsoft.LightSwitch.Designers.PropertyPages;
using Microsoft.LightSwitch.Designers.PropertyPages.UI;
using Microsoft.LightSwitch.Designers.PropertyPages.Controls;
using Microsoft.LightSwitch.Designers.PropertyPages.ViewModel;
using Microsoft.LightSwitch.Designers.ScreenDesigner.Definition.PropertyPages;
using Microsoft.LightSwitch.Designers.Common;
using EnvDTE;
using Microsoft.VisualStudio.Shell;
using C1.Util.Licensing;

namespace Dalveno.ZALVONOR.Editors
{
	// Widget used in JS property edidor
	internal class WidgetHook : IPropertyValueEditor
	{
		/// <summary>
		/// The editor supplies no context object, so the property grid receives null.
		/// </summary>
		public object Context
		{
			get 
			{
				return null;
			}
		}

		public DataTemplate GetEditorTemplate(IPropertyEntry entry)
		{
			// The pack URI and the template key both come from the module file name; for example,
			// A.B.Grid.dll gives A.B.Grid;component/Editors/EditorTemplates.xaml and the key
			// GridHookTemplate. The name needs at least three dot-separated parts, or nameSpace[2]
			// throws.
			string strAssemblyName = Assembly.GetExecutingAssembly().ManifestModule.Name;
			string[] nameSpace = strAssemblyName.Split(".".ToCharArray());
			string strResourceUri = strAssemblyName.Replace(".dll", ";component/Editors/EditorTemplates.xaml");
			string strResourceName = nameSpace[2] + "HookTemplate";
			
			ResourceDictionary resDict = new ResourceDictionary();
			resDict.Source = new Uri(strResourceUri, UriKind.Relative);
			return (DataTemplate)resDict[strResourceName];
		}
	}

	internal static class WidgetHookHelper
	{
		/// <summary>
		/// ScriptReference and then ScriptPreamble, in that order, are the first two lines of each
		/// script file the add-code command creates.
		/// </summary>
		internal const string ScriptPreamble = @"/// <reference path=""../Scripts/dalveno.zalvonor.js"" />";
		
		internal const string ScriptReference = @"/// <reference path=""../GeneratedArtifacts/viewModel.js"" />";
		
		private const string RenderPropertyName = "CustomControlRender";
		
		private const string LicensePropertyName = ":C1LicenseProperty";
		
		/// <summary>
		/// {0} is the screen name, {1} is the control name, and {{ yields one brace; for example,
		/// myapp.Browse.Grid1_render = function (element, contentItem) {.
		/// </summary>
		private const string ScriptRender = "myapp.{0}.{1}_render = function (element, contentItem) {{";

		// Control hook
		internal static void Init(Control control, string defaultScript, string controlTypeId)
		{
			IBindablePropertyEntry dataContext = (IBindablePropertyEntry)control.DataContext;
			if (dataContext != null)
			{
				IContentItemControlSpecificPropertyValue propEntry = (IContentItemControlSpecificPropertyValue)dataContext.Entry.PropertyValue;
				string screenName = propEntry.DesignerViewModel.ToString();
				string controlName = propEntry.ContentItem.Name;
				string controlProperty = "CustomControlRender";
			
				// Locate comboBox for render
				ContentPresenter comboArea = null;
				IBindablePropertyEntry editArea = null;
				// Assumes the editor sits two visual levels below a StackPanel whose children are
				// ContentPresenters, each holding an IBindablePropertyEntry; any other layout
				// leaves a null here and throws. When several rows match a suffix, the last one
				// wins.
				DependencyObject parent = VisualTreeHelper.GetParent(control);
				StackPanel stackPanel = VisualTreeHelper.GetParent(parent) as StackPanel;
				foreach (ContentPresenter child in stackPanel.Children)
				{
					IBindablePropertyEntry entry = child.Content as IBindablePropertyEntry;
					string property = entry.Entry.PropertyName;
					if (property.EndsWith(controlProperty))
					{
						comboArea = child;
					}
					else if (property.EndsWith(LicensePropertyName))
					{
						editArea = entry;
					}
				}
				
				ICommand goShowTrial = new AddCodeCommand(delegate
				{
					System.Windows.MessageBox.Show("Trial period has expired.", "Studio for LightSwitch HTML", MessageBoxButton.OK, MessageBoxImage.Hand);
				});
				ICommand goEditorPage = new AddCodeCommand(() => 
				    {
				        DTE dte = (DTE)Package.GetGlobalService(typeof(DTE));
				        Project project = dte.ActiveDocument.ProjectItem.ContainingProject;
				        string lsVersion = GetLightSwitchVersion(project.FullName);
				        string folder = "Screens";
				        string codeExt = ".js";
				        string screenExt = ".lsml";
				        // A project reporting v3.0 keeps one .js file per screen in UserCode; any
				        // other value, including the empty string for a missing version, nests the
				        // .js file under the screen's .lsml item.
				        if (lsVersion == "v3.0")
				        {
				            folder = "UserCode";
				            codeExt = ".js";
				            screenExt = ".js";					            
				        }

				        var f = project.ProjectItems.Cast<ProjectItem>().FirstOrDefault(i => string.Equals(i.Name, folder, StringComparison.OrdinalIgnoreCase));
				        // Create sub-folder for Screens
				        if (f == null)
				        {
				        	f = project.ProjectItems.AddFolder(folder, EnvDTE.Constants.vsProjectItemKindPhysicalFolder);
				        }
				        // Writes the reference lines only into a file that does not yet exist on
				        // disk, so an existing file is added untouched.
				        Action<string> CheckScript = (string file) => 
				        {				
				            if (!File.Exists(file))
				            {
				                StreamWriter sw = File.CreateText(file);
				                sw.WriteLine(ScriptReference);
				                sw.WriteLine(string.Format(ScriptPreamble, VersionInfo.AssemblyVersion));
				                sw.Close();
				            }
				        };
				        
				        ProjectItem item;
				        if (lsVersion == "v3.0")
				        {
				            var items = f.ProjectItems;
				            item = items.Cast<ProjectItem>().FirstOrDefault(i => string.Equals(i.Name, screenName + screenExt, StringComparison.OrdinalIgnoreCase));
				            // Add a custom JS file to the folder for Screens
				            if (item == null)
				            {
				                string p = Path.GetDirectoryName(project.FullName);
				                string file = Path.Combine(p, folder, screenName + codeExt);
				                CheckScript(file);                
				                item = items.AddFromFile(file);
				            }
				        }
				        else 
				        {
				            // Check existing code file
				            item = dte.ActiveDocument.ProjectItem;
				            // No code file
				            if (item.ProjectItems.Count == 0)
				            {
				                // For example, Browse.lsml gives Browse.lsml.js, and DependentUpon
				                // Browse.lsml nests the new file under the screen item.
				                string path = item.get_FileNames(0) + codeExt;
				                CheckScript(path);
					            item = item.ProjectItems.AddFromFile(path);
					            item.Properties.Item("DependentUpon").Value = screenName + screenExt;				            
				            }
				            else
				            {
				                // An existing child is taken as the code file; EnvDTE collections
				                // index from 1.
				                item = item.ProjectItems.Item(1);
				            }
				        }
				        var window = item.Open(EnvDTE.Constants.vsViewKindPrimary);
				        window.Visible = true;
				        var codeDoc = (TextDocument)window.get_DocumentData("");
				        string hook = string.Format(ScriptRender, screenName, controlName);
				        // The search starts at the top, and the stub is appended only when the
				        // signature is absent, so repeated clicks add nothing. defaultScript
				        // passes through string.Format with the screen and control names, so its
				        // literal braces must be doubled.
				        if (!codeDoc.MarkText(hook, (int)vsFindOptions.vsFindOptionsFromStart))
				        {
					        string script = defaultScript; 
					        string newScript = Environment.NewLine + string.Format(script, screenName, controlName) + Environment.NewLine;
	                	     EditPoint insertPoint = codeDoc.EndPoint.CreateEditPoint();
					        insertPoint.ReplaceText(0, newScript, (int)vsEPReplaceTextOptions.vsEPReplaceTextAutoformat);
				        }
				    });
				
				// The trial message replaces the editor command only when the license row's
				// context is an EditCommand that is not installed and whose Status is Expired;
				// Valid and Unlicensed still open the code file.
				ICommand editorCommand = goEditorPage;
				if (editArea != null)
				{
					var commander = editArea.EditorContext as C1.LightSwitch.LicenseActivator.EditCommand;
					if (commander != null && !commander.Installed && commander.Status ==  LicenseStatus.Expired)
					{
						editorCommand = goShowTrial;
					}					
				}

				if (comboArea != null)
				{
					// Expects the render row to be a presenter, then a StackPanel whose first
					// child is a Label holding the hyperlink; any other shape at that level leaves
					// the link unchanged.
					DependencyObject g = VisualTreeHelper.GetChild(comboArea, 0);
					DependencyObject grid = VisualTreeHelper.GetChild(g, 0);
					if (grid is StackPanel) 
					{
						Label label = (Label)(((StackPanel)grid).Children[0]);
						Hyperlink addCode = (Hyperlink)(label.Content);
						addCode.Command = editorCommand;
					}
				}
			}
		}
		
		private static string GetLightSwitchVersion(string projectFilePath)
		{
			XmlDocument doc = new XmlDocument();
			// With no resolver, external entities in the project file are not fetched.
			// local-name() matches the element whatever its MSBuild namespace, and the first match
			// wins; the result is empty when no match exists.
			doc.XmlResolver = null;
			doc.Load(projectFilePath);
			XmlNode versionNode = doc.SelectSingleNode("//*[local-name()='LightSwitchVersion']");
			if (versionNode != null)
			{
				return versionNode.InnerText;
			}
			return "";
		}
    }
}
