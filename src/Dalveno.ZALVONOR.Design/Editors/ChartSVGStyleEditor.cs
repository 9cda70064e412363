/*
 * Supplies the designer's editor for a chart SVG style property by asking DataTemplateHelper for
 * the ChartSVGStylePropertyEditor template, keyed also by namespace and this assembly's short
 * name; the editor keeps no state and supplies no context object.
 */
namespace Dalveno.ZALVONOR.Editors
{
    using System.Windows;

    using Microsoft.LightSwitch.Designers.PropertyPages;
    using Microsoft.LightSwitch.Designers.PropertyPages.UI;

    internal class ChartSVGStyleEditor : IPropertyValueEditor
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
            return DataTemplateHelper.GetDataTemplate("ChartSVGStylePropertyEditor", "Dalveno.ZALVONOR.Editors", GetType().Assembly.GetName().Name);
        }
    }
}
