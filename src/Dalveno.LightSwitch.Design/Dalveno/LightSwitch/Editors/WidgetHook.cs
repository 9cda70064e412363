/*
 * Registers a MEF-exported editor for string properties tagged with the WidgetHook editor name.
 * Its provider gives LightSwitch a new WidgetHook for each entry, and that editor's template comes
 * from a XAML resource dictionary.
 */
namespace Dalveno.LightSwitch.Editors {
    using System;
    using System.ComponentModel.Composition;
    using System.Windows;
    using Microsoft.LightSwitch.Designers.PropertyPages;
    using Microsoft.LightSwitch.Designers.PropertyPages.UI;

    /// <summary>
    /// The editor of the widget hook property: its template holds a WidgetHookControl.
    /// </summary>
    internal class WidgetHook : IPropertyValueEditor {
        public object Context {
            get { return null; }
        }

        public DataTemplate GetEditorTemplate(IPropertyEntry entry) {
            // A new dictionary is loaded on each call, from the design assembly's
            // EditorTemplates.xaml.
            var dictionary = new ResourceDictionary {
                Source = new Uri("Dalveno.LightSwitch.Design;component/Editors/EditorTemplates.xaml", UriKind.Relative)
            };
            return (DataTemplate)dictionary["WidgetHookTemplate"];
        }
    }

    [Export(typeof(IPropertyValueEditorProvider))]
    [PropertyValueEditorType("System.String")]
    [PropertyValueEditorName("Dalveno.LightSwitch:@WidgetHook")]
    internal class WidgetHookProvider : IPropertyValueEditorProvider {
        public IPropertyValueEditor GetEditor(IPropertyEntry entry) {
            // The entry goes unused here; the WidgetHookControl in the template reads its entry
            // from DataContext.
            return new WidgetHook();
        }
    }
}
