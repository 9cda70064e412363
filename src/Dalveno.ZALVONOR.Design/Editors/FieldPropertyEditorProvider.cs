/*
 * Makes FieldPropertyEditor available to the LightSwitch property pages: the MEF export and
 * attributes register it for String properties under its editor name, and every GetEditor call
 * returns a new instance.
 */
namespace Dalveno.ZALVONOR.Editors
{
    using System;
    using System.ComponentModel.Composition;
    using Microsoft.LightSwitch.Designers.PropertyPages.UI;
    using Microsoft.LightSwitch.Designers.PropertyPages;

    [PropertyValueEditorTypeAttribute("System.String")]
    [Export(typeof (IPropertyValueEditorProvider))]
    [PropertyValueEditorName("Dalveno.ZALVONOR.Editors:@FieldPropertyEditor")]
    internal class FieldPropertyEditorProvider : IPropertyValueEditorProvider
    {
        public IPropertyValueEditor GetEditor(IPropertyEntry entry)
        {
            return new FieldPropertyEditor();
        }
    }
}
