/*
 * Provides a second string-property editor whose template, InputHookTemplate, is read from the
 * assembly's EditorTemplates.xaml resource. It also provides a control that hands a render-script
 * template to WidgetHookHelper once the control is initialized.
 */
using System;
using System.ComponentModel.Composition;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Microsoft.LightSwitch;
using Microsoft.LightSwitch.Designers.PropertyPages;
using Microsoft.LightSwitch.Designers.PropertyPages.UI;
using Dalveno.ZALVONOR.Editors;
using Dalveno.ZALVONOR.Input;

namespace Dalveno.ZALVONOR.Editors
{
    [PropertyValueEditorType("System.String")]
    [PropertyValueEditorName("Dalveno.ZALVONOR.Editors:@InputHook")]
    [Export(typeof(IPropertyValueEditorProvider))]
    internal class InputHookProvider : IPropertyValueEditorProvider
    {
        public IPropertyValueEditor GetEditor(IPropertyEntry entry)
        {
            return new InputHook();
        }
    }

    internal class InputHook : IPropertyValueEditor
    {
        public object Context
        {
            get { return null; }
        }

        public DataTemplate GetEditorTemplate(IPropertyEntry entry)
        {
            var assemblyName = Assembly.GetExecutingAssembly().ManifestModule.Name;
            // Turns the module file name into a component path. For example, Sample.dll becomes
            // Sample;component/Editors/EditorTemplates.xaml.
            var editorTemplates = assemblyName.Replace(".dll", ";component/Editors/EditorTemplates.xaml");

            // A new dictionary is loaded from that path on every call.
            ResourceDictionary resources = new ResourceDictionary() { Source = new Uri(editorTemplates, UriKind.Relative) };
            return (DataTemplate)resources["InputHookTemplate"];
        }
    }

    class InputHookControl : Control
    {
		/// <summary>
		/// The placeholders {0} and {1} are left open, and the doubled braces become single braces
		/// when the text goes through string.Format.
		/// </summary>
		private const string DefaultScript =
"myapp.{0}.{1}_render = function (element, contentItem) {{\r\n    var input = new c1.zalvonor.Input($(element), contentItem);\r\n}};";

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            WidgetHookHelper.Init(this, DefaultScript);
        }
    }
}
