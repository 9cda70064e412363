/*
 * Registers through MEF the editor for String properties carrying the LicenseActivator id and
 * builds a new LicenseActivator from each property entry; WidgetHookControl later reads that
 * editor's context as a LicenseActivator.EditCommand to check for an expired licence.
 */
using System.ComponentModel.Composition;
using Microsoft.LightSwitch.Designers.PropertyPages;
using Microsoft.LightSwitch.Designers.PropertyPages.UI;
using Microsoft.LightSwitch.Designers.ScreenDesigner.Definition;
using Microsoft.LightSwitch.Designers.ScreenDesigner.Definition.PropertyPages;
using System;
using Dalveno.ZALVONOR.Editors;

namespace TELMEVAN.LightSwitch
{
    [Export(typeof(IPropertyValueEditorProvider))]
    [PropertyValueEditorType("System.String")]
    [PropertyValueEditorName("TELMEVAN.LightSwitch:@LicenseActivator")]
    internal class LicenseActivatorProvider : IPropertyValueEditorProvider
    {
        public IPropertyValueEditor GetEditor(IPropertyEntry entry)
        {
            return new LicenseActivator(entry);
        }
    }
}
