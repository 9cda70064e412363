/*
 * Declares an enum backed by long holding two fixed constants; the long base type is required
 * because Value is too large for an int.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Microsoft.LightSwitch;
using Microsoft.LightSwitch.Designers.PropertyPages.UI;
using Microsoft.LightSwitch.Designers.PropertyPages.ViewModel;
using Microsoft.LightSwitch.Designers.ScreenDesigner.Definition.PropertyPages;
using Microsoft.LightSwitch.Designers.ScreenDesigner.Definition.DesignerModels;
using C1.Util.Licensing;

public enum C1License : long
{
	Value = 626405184000000000L,
	
	Trial = 30
}
