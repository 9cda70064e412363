/*
 * Supplies a designer editor for a string property by loading its template from a XAML resource
 * dictionary in this assembly, instead of calling DataTemplateHelper as the other editors do.
 */
using Microsoft.LightSwitch.Designers.PropertyPages;
using Microsoft.LightSwitch.Designers.PropertyPages.UI;
using Microsoft.LightSwitch.Model;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace Dalveno.ZALVONOR.Editors
{
    [Export(typeof(IPropertyValueEditorProvider))]
    [PropertyValueEditorType("System.String")]
    [PropertyValueEditorName("Dalveno.ZALVONOR.Editors:@FlexChartSeriesBindingEditor")]
    class FlexChartSeriesBindingEditorProvider : IPropertyValueEditorProvider
    {
        public IPropertyValueEditor GetEditor(IPropertyEntry entry)
        {
            return new FlexChartSeriesBindingEditor();
        }
    }

    class FlexChartSeriesBindingEditor : IPropertyValueEditor
    {
        public object Context
        {
            get { return null; }
        }

        public DataTemplate GetEditorTemplate(IPropertyEntry entry)
        {
            // ManifestModule.Name is the file name, for example "Foo.dll". Replacing ".dll" turns
            // it into "Foo;component/Editors/EditorTemplates.xaml", the relative form for a
            // resource inside a named assembly.
            string assemblyName = System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name;
            string resourcePath = assemblyName.Replace(".dll", ";component/Editors/EditorTemplates.xaml");
            // A new dictionary is created on each call, so the XAML is loaded again every time a
            // template is requested.
            ResourceDictionary rd = new ResourceDictionary()
            {
                Source = new Uri(resourcePath, System.UriKind.Relative)
            };
            return (DataTemplate)rd["FlexChartSeriesBindingEditorTemplate"];
        }
    }
}
