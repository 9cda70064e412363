/*
 * Supplies the editor for a chart tooltip kept in a string property. The MEF-exported provider
 * creates a FlexChartToolTipEditor. Its template key matches FlexChartToolTipPropertyEditor, an
 * empty class that edits FlexChartToolTipModel through ComplexPropertyEditor.
 * FlexChartToolTipModel only changes the default content it inherits from ChartToolTipModel.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.LightSwitch.Designers.PropertyPages.UI;
using Microsoft.LightSwitch.Designers.PropertyPages;
using System.Windows;
using System.Reflection;
using Microsoft.LightSwitch.Designers.ScreenDesigner.Definition.PropertyPages;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Runtime.Serialization.Json;
using System.Runtime.Serialization;

namespace Dalveno.ZALVONOR.Editors
{
    [Export(typeof(IPropertyValueEditorProvider))]
    [PropertyValueEditorName("Dalveno.ZALVONOR.Editors:@FlexChartToolTipEditor")]
    [PropertyValueEditorType("System.String")]
    class FlexChartToolTipEditorProvider : IPropertyValueEditorProvider
    {
        public IPropertyValueEditor GetEditor(IPropertyEntry entry)
        {
            return new FlexChartToolTipEditor();
        }
    }

    class FlexChartToolTipEditor : IPropertyValueEditor
    {
        public object Context
        {
            get { return null; }
        }

        public DataTemplate GetEditorTemplate(IPropertyEntry entry)
        {
            // The template is found by key inside this assembly's "Dalveno.ZALVONOR.Editors"
            // resources. Renaming either part breaks the lookup.
            return DataTemplateHelper.GetDataTemplate("FlexChartToolTipPropertyEditor", "Dalveno.ZALVONOR.Editors", this.GetType().Assembly.GetName().Name);
        }
    }

    public class FlexChartToolTipPropertyEditor : ComplexPropertyEditor<FlexChartToolTipModel>
    {

    }
    [DataContract]
    public class FlexChartToolTipModel : ChartToolTipModel
    {
        /// <summary>
        /// The base constructor runs first, so this Content value replaces any default it set. The
        /// text puts {seriesName} in bold, then a line break, then the {x} and {y} placeholders.
        /// </summary>
        public FlexChartToolTipModel()
            : base()
        {
            Content = "<b>{seriesName}</b><br/>{x} {y}";
        }
    }
}
