/*
 * Supplies the editor for a chart style property by asking DataTemplateHelper for the
 * ChartStylePropertyEditor template, keyed also by namespace and this assembly's short name; it
 * keeps no state and supplies no context object.
 */
namespace Dalveno.ZALVONOR.Editors
{
    using System.Windows;

    using Microsoft.LightSwitch.Designers.PropertyPages;
    using Microsoft.LightSwitch.Designers.PropertyPages.UI;

    internal class ChartStyleEditor : IPropertyValueEditor
    {
        public object Context
        {
            get
            {
                return null;
            }
        }

        public DataTemplate GetEditorTemplate(IPropertyEntry entry)
        {
            return DataTemplateHelper.GetDataTemplate("ChartStylePropertyEditor", "Dalveno.ZALVONOR.Editors", GetType().Assembly.GetName().Name);
        }
    }
}
