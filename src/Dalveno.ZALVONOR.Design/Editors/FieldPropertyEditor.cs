/*
 * Loads the field property editor template from a XAML resource dictionary inside this assembly,
 * building a new dictionary each time an editor template is requested.
 */
namespace Dalveno.ZALVONOR.Editors
{
    using System;
    using System.Windows;

    using Microsoft.LightSwitch.Designers.PropertyPages;
    using Microsoft.LightSwitch.Designers.PropertyPages.UI;
    using System.Reflection;

    internal class FieldPropertyEditor : IPropertyValueEditor
    {
        public object Context
        {
            get
            {
                return null;
            }
        }

        public DataTemplate GetEditorTemplate(IPropertyEntry entry)
        {
            var assemblyName = Assembly.GetExecutingAssembly().ManifestModule.Name;
            // Turns a module name such as Foo.dll into the relative pack form
            // Foo;component/Editors/EditorTemplates.xaml.
            var templatesUri = assemblyName.Replace(".dll", ";component/Editors/EditorTemplates.xaml");
            var templates = new ResourceDictionary() { Source = new Uri(templatesUri, UriKind.Relative) };
            return (DataTemplate)templates["FieldPropertyTemplate"];
        }
    }
}
