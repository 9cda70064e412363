/*
 * Supplies the designer editor for an X axis setting kept in a string property. The MEF-exported
 * provider creates a FlexChartAxisXEditor. That editor looks up the template key
 * FlexChartAxisXPropertyEditor, which matches the empty class that edits an AxisXModel through
 * ComplexPropertyEditor. AxisXModel adds four X-only members to the shared AxisModel and extends
 * its emptiness check.
 */
using Microsoft.LightSwitch.Designers.PropertyPages;
using Microsoft.LightSwitch.Designers.PropertyPages.UI;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Runtime.Serialization;
using System.Windows;

namespace Dalveno.ZALVONOR.Editors
{
    [Export(typeof(IPropertyValueEditorProvider))]
    [PropertyValueEditorName("Dalveno.ZALVONOR.Editors:@FlexChartAxisXEditor")]
    [PropertyValueEditorType("System.String")]
    class FlexChartAxisXEditorProvider : IPropertyValueEditorProvider
    {
        /// <summary>
        /// A new editor is created on each request, and the entry is not read.
        /// </summary>
        public IPropertyValueEditor GetEditor(IPropertyEntry entry)
        {
            return new FlexChartAxisXEditor();
        }
    }

    class FlexChartAxisXEditor : IPropertyValueEditor
    {
        public object Context
        {
            get { return null; }
        }

        public DataTemplate GetEditorTemplate(IPropertyEntry entry)
        {
            return DataTemplateHelper.GetDataTemplate("FlexChartAxisXPropertyEditor", "Dalveno.ZALVONOR.Editors", this.GetType().Assembly.GetName().Name);
        }
    }

    public class FlexChartAxisXPropertyEditor : ComplexPropertyEditor<AxisXModel>
    {

    }

    [DataContract]
    public class AxisXModel : AxisModel, IJsonEmptiable
    {
        [Description("Gets or sets a value indicating whether the axis line is visible.")]
        [DataMember(Name = "axisLine")]
        [DisplayName("Axis Line")]
        public bool AxisLine { get; set; }
        [DataMember(Name = "majorGrid")]
        [DisplayName("Major Grid")]
        [Description("Gets or sets a value indicating whether the axis includes grid lines.")]
        public bool MajorGrid { get; set; }
        [DataMember(Name = "name")]
        [Description("Gets or sets the axis name.")]
        [DisplayName("Name:")]
        public string Name { get; set; }
        [SupportedValue("None")]
        [SupportedValue("Left")]
        [SupportedValue("Bottom")]
        [SupportedValue("Top")]
        [DisplayName("Position:")]
        [Description("Gets or sets the enumerated axis position.")]
        [DataMember(Name = "position")]
        [SupportedValue("Right")]
        public string Position { get; set; }

        /// <summary>
        /// The explicit base() call runs the AxisModel constructor first, so these four defaults
        /// are set on top of the shared ones.
        /// </summary>
        public AxisXModel()
            : base()
        {
            this.AxisLine = true;
            this.MajorGrid = false;
            this.Name = "axisX";
            this.Position = "Bottom";
        }

        /// <summary>
        /// Returns true only when the base members and these four all still hold their constructor
        /// defaults. For example, turning MajorGrid on or renaming the axis to "axisX2" makes it
        /// return false.
        /// </summary>
        public override bool IsEmpty()
        {
            return base.IsEmpty() && this.AxisLine && !this.MajorGrid && this.Name == "axisX" && this.Position == "Bottom";
        }
    }
}
