/*
 * Exports two MEF providers for String properties, one per gauge range editor name; each GetEditor
 * call ignores the entry and builds a new editor.
 */
namespace Dalveno.ZALVONOR.Editors
{
    using System;
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;
    
    using Microsoft.LightSwitch.Designers.PropertyPages;
    using Microsoft.LightSwitch.Designers.PropertyPages.UI;

    [PropertyValueEditorTypeAttribute("System.String")]
    [Export(typeof (IPropertyValueEditorProvider))]
    [PropertyValueEditorName("Dalveno.ZALVONOR.Editors:@GaugeRangeEditor")]
    internal class GaugeRangeEditorProvider : IPropertyValueEditorProvider
    {
        public IPropertyValueEditor GetEditor(IPropertyEntry entry)
        {
            return new GaugeRangeEditor();
        }
    }

    /// <summary>
    /// Same registration as the provider above, but under the GaugeRangeCollectionEditor name, so
    /// it hands out the collection editor instead.
    /// </summary>
    [PropertyValueEditorTypeAttribute("System.String")]
    [Export(typeof (IPropertyValueEditorProvider))]
    [PropertyValueEditorName("Dalveno.ZALVONOR.Editors:@GaugeRangeCollectionEditor")]
    internal class GaugeRangeCollectionEditorProvider : IPropertyValueEditorProvider
    {
        public IPropertyValueEditor GetEditor(IPropertyEntry entry)
        {
            return new GaugeRangeCollectionEditor();
        }
    }
}
