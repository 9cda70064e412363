/*
 * Registers with MEF a property value editor provider for string properties under the editor name
 * in its attributes. The LightSwitch designer calls GetEditor for a property entry and gets back a
 * LicenseActivator bound to that entry.
 */
namespace C1.LightSwitch {
    using System;
    using System.ComponentModel.Composition;  
    using System.Windows;
    using System.Windows.Controls;
    using Microsoft.LightSwitch.DesignTime;
    using Microsoft.LightSwitch.Designers.PropertyPages;
    using Microsoft.LightSwitch.Designers.PropertyPages.UI;
    using Microsoft.LightSwitch.Designers.PropertyPages.ViewModel;
    using Microsoft.LightSwitch.Model;
    using Dalveno.ZALVONOR.Editors;

    [Export(typeof(IPropertyValueEditorProvider))]
    [PropertyValueEditorName("Dalveno.LightSwitch:@LicenseActivator")]
    [PropertyValueEditorType("System.String")]
    internal class LicenseActivatorProvider : IPropertyValueEditorProvider {
        /// <summary>
        /// Each call builds a new editor, so editors for different entries share no state.
        /// </summary>
        public IPropertyValueEditor GetEditor(IPropertyEntry entry) {
            return new LicenseActivator(entry);
        }
    }
}
