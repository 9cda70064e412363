/*
 * Registers through a MEF export the provider for String properties that use the ChartStyleEditor
 * name; the property pages call GetEditor, which ignores the entry and returns a new
 * ChartStyleEditor every time.
 */
namespace Dalveno.ZALVONOR.Editors
{
    using System;
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;

    using Microsoft.LightSwitch.Designers.PropertyPages;
    using Microsoft.LightSwitch.Designers.PropertyPages.UI;

    [Export(typeof (IPropertyValueEditorProvider))]
    [PropertyValueEditorName("Dalveno.ZALVONOR.Editors:@ChartStyleEditor")]
    [PropertyValueEditorType("System.String")]
    internal class ChartStyleEditorProvider : IPropertyValueEditorProvider
    {
        public IPropertyValueEditor GetEditor(IPropertyEntry entry)
        {
            return new ChartStyleEditor();
        }
    }
}
