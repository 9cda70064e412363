/*
 * Registers, through a MEF export, an editor provider that LightSwitch property pages find by the
 * editor name and the System.String type in its attributes. Each GetEditor call returns a new
 * LicenseActivator built from the requested property entry.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Microsoft.LightSwitch;
using Microsoft.LightSwitch.Designers.PropertyPages;
using Microsoft.LightSwitch.Designers.PropertyPages.UI;
using Microsoft.LightSwitch.Designers.PropertyPages.ViewModel;
using Microsoft.LightSwitch.Designers.ScreenDesigner.Definition.PropertyPages;
using Microsoft.LightSwitch.Designers.ScreenDesigner.Definition.DesignerModels;
using C1.Util.Licensing;
using Dalveno.ZALVONOR.Editors;

namespace C1.LightSwitch
{
	[Export(typeof(IPropertyValueEditorProvider))]
	[PropertyValueEditorName("Dalveno.LightSwitch:@LicenseActivator")]
	[PropertyValueEditorType("System.String")]
	internal class LicenseActivatorProvider : IPropertyValueEditorProvider
	{
		public IPropertyValueEditor GetEditor(IPropertyEntry entry)
		{
			return new LicenseActivator(entry);
		}
	}
}
