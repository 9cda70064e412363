/*
 * Provides two stateless editors, one for a single gauge range and one for a collection of ranges,
 * which differ only in the data template key they request from DataTemplateHelper; neither
 * supplies a context object.
 */
namespace Dalveno.ZALVONOR.Editors
{
    using System.Windows;

    using Microsoft.LightSwitch.Designers.PropertyPages;
    using Microsoft.LightSwitch.Designers.PropertyPages.UI;

    internal class GaugeRangeEditor : IPropertyValueEditor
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
            return DataTemplateHelper.GetDataTemplate("GaugeRangePropertyEditor", "Dalveno.ZALVONOR.Editors", GetType().Assembly.GetName().Name);
        }
    }

    /// <summary>
    /// Served by GaugeRangeCollectionEditorProvider; its template key names the collection editor
    /// rather than the single-range one.
    /// </summary>
    internal class GaugeRangeCollectionEditor : IPropertyValueEditor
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
            return DataTemplateHelper.GetDataTemplate("GaugeRangeCollectionPropertyEditor", "Dalveno.ZALVONOR.Editors", GetType().Assembly.GetName().Name);
        }
    }
}
