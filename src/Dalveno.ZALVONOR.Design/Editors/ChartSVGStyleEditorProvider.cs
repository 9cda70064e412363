/*
 * Exposes through a MEF export a provider that the LightSwitch property pages can discover for
 * String properties under the ChartSVGStyleEditor name; each GetEditor call ignores the entry and
 * returns a fresh ChartSVGStyleEditor.
 */
namespace Dalveno.ZALVONOR.Editors
{
    using System;
    using System.ComponentModel.Composition;

    using Microsoft.LightSwitch.Designers.PropertyPages;
    using Microsoft.LightSwitch.Designers.PropertyPages.UI;

    [PropertyValueEditorTypeAttribute("System.String")]
    [Export(typeof (IPropertyValueEditorProvider))]
    [PropertyValueEditorName("Dalveno.ZALVONOR.Editors:@ChartSVGStyleEditor")]
    internal class ChartSVGStyleEditorProvider : IPropertyValueEditorProvider
    {
        public IPropertyValueEditor GetEditor(IPropertyEntry entry)
        {
            return new ChartSVGStyleEditor();
        }
    }
}
