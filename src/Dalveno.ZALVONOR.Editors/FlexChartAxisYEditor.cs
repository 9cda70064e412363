/*
 * Supplies the editor for a Y axis setting kept in a string property, and defines AxisModel, the
 * member set shared by both axes. The MEF-exported provider creates a FlexChartAxisYEditor. Its
 * template key, FlexChartAxisYPropertyEditor, matches the empty class that edits a plain AxisModel
 * through ComplexPropertyEditor. AxisXModel derives from AxisModel, so any change to the members,
 * defaults or IsEmpty here also changes the X axis editor. The DataMember names give the keys each
 * member is serialized under.
 */
using Microsoft.LightSwitch.Designers.PropertyPages;
using Microsoft.LightSwitch.Designers.PropertyPages.UI;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Runtime.Serialization;

namespace Dalveno.ZALVONOR.Editors
{
    [Export(typeof(IPropertyValueEditorProvider))]
    [PropertyValueEditorName("Dalveno.ZALVONOR.Editors:@FlexChartAxisYEditor")]
    [PropertyValueEditorType("System.String")]
    class FlexChartAxisYEditorProvider : IPropertyValueEditorProvider
    {
        public IPropertyValueEditor GetEditor(IPropertyEntry entry)
        {
            return new FlexChartAxisYEditor();
        }
    }

    class FlexChartAxisYEditor : IPropertyValueEditor
    {
        public object Context
        {
            get { return null; }
        }

        /// <summary>
        /// The assembly name is read from this type at run time, while the key and namespace are
        /// fixed strings.
        /// </summary>
        public DataTemplate GetEditorTemplate(IPropertyEntry entry)
        {
            return DataTemplateHelper.GetDataTemplate("FlexChartAxisYPropertyEditor", "Dalveno.ZALVONOR.Editors", this.GetType().Assembly.GetName().Name);
        }
    }

    public class FlexChartAxisYPropertyEditor : ComplexPropertyEditor<AxisModel>
    {

    }

    /// <summary>
    /// The nullable numbers stay null until the user sets them, so an unset value can be told apart
    /// from zero. For example, Max = 0 is a real limit, while null is the automatic case the Max
    /// and Min descriptions mention.
    /// </summary>
    [DataContract]
    public class AxisModel : IJsonEmptiable
    {
        [DisplayName("Format:")]
        [DataMember(Name = "format")]
        [Description("Gets or sets the format string used for axis labels.")]
        public string Format { get; set; }
        [DataMember(Name = "labelAngle")]
        [DisplayName("Label Angle:")]
        [Description("Gets or sets the rotation angle of axis labels.(The angle is measured in degrees with valid values ranging from -90 to 90.)")]
        public float? LabelAngle { get; set; }
        [DataMember(Name = "labels")]
        [Description("Gets or sets a value indicating whether axis labels are visible.")]
        [DisplayName("Labels")]
        public bool Labels { get; set; }
        [DisplayName("Log Base:")]
        [DataMember(Name = "logBase")]
        [Description("Gets or sets the logarithmic base of the axis.")]
        public float? LogBase { get; set; }
        /// <summary>
        /// The property type is a plain string, and the SupportedValue attributes list the four
        /// accepted choices.
        /// </summary>
        [SupportedValue("Inside")]
        [Description("Gets or sets the location of axis tick marks.")]
        [DataMember(Name = "majorTickMarks")]
        [SupportedValue("Cross")]
        [SupportedValue("Outside")]
        [SupportedValue("None")]
        [DisplayName("Major Tick Marks:")]
        public string MajorTickMarks { get; set; }
        [DataMember(Name = "majorUnit")]
        [DisplayName("Major Unit:")]
        [Description("Gets or sets the number of units between axis labels.")]
        public float? MajorUnit { get; set; }
        [DataMember(Name = "max")]
        [DisplayName("Max:")]
        [Description("Gets or sets the maximum value shown on the axis. If not set, the maximum is calculated automatically.")]
        public float? Max { get; set; }
        [Description("Gets or sets the minimum value shown on the axis. If not set, the minimum is calculated automatically.")]
        [DataMember(Name = "min")]
        [DisplayName("Min:")]
        public float? Min { get; set; }
        [DisplayName("Minor Grid")]
        [Description("Gets or sets a value indicating whether the axis includes minor grid lines.")]
        [DataMember(Name = "minorGrid")]
        public bool MinorGrid { get; set; }
        [DataMember(Name = "minorTickMarks")]
        [SupportedValue("Inside")]
        [SupportedValue("Outside")]
        [SupportedValue("None")]
        [Description("Gets or sets the location of minor axis tick marks.")]
        [DisplayName("Minor Tick Marks:")]
        [SupportedValue("Cross")]
        public string MinorTickMarks { get; set; }
        [DataMember(Name = "minorUnit")]
        [Description("Gets or sets the number of units between minor axis ticks.")]
        [DisplayName("Minor Unit:")]
        public float? MinorUnit { get; set; }
        [DisplayName("Origin:")]
        [DataMember(Name = "origin")]
        [Description("Gets or sets the value at which the axis crosses the perpendicular axis.")]
        public float? Origin { get; set; }
        [SupportedValue("Show")]
        [DataMember(Name = "overlappingLabels")]
        [SupportedValue("Auto")]
        [Description("Gets or sets a value indicating how to handle overlapping axis labels.")]
        [DisplayName("Overlapping Labels:")]
        public string OverlappingLabels { get; set; }
        /// <summary>
        /// Reversed is a plain bool, so it always has a value and starts false.
        /// </summary>
        [DataMember(Name = "reversed")]
        [DisplayName("Reversed")]
        [Description("Gets or sets a value indicating whether the axis is reversed (top to bottom or right to left).")]
        public bool Reversed { get; set; }
        [DataMember(Name = "title")]
        [DisplayName("Title:")]
        [Description("Gets or sets the title text shown next to the axis.")]
        public string Title { get; set; }

        /// <summary>
        /// Every member is set explicitly, including the nulls, and IsEmpty compares against
        /// exactly these values, so the two lists must change together.
        /// </summary>
        public AxisModel()
        {
            this.Format = null;
            this.LabelAngle = null;
            this.Labels = true;
            this.LogBase = null;
            this.MajorTickMarks = "None";
            this.MajorUnit = null;
            this.Max = null;
            this.Min = null;
            this.MinorGrid = false;
            this.MinorTickMarks = "None";
            this.MinorUnit = null;
            this.Origin = null;
            this.OverlappingLabels = "Auto";
            this.Reversed = false;
            this.Title = null;
        }

        /// <summary>
        /// Returns true only when all fifteen members equal their constructor defaults. A nullable
        /// member counts as default when it has no value, strings are compared by value with ==,
        /// and Labels must still be true. A new model returns true, but setting Title to "Sales" or
        /// LabelAngle to 0 makes it return false, because 0 is a value. The method is virtual so
        /// AxisXModel can add its own members to the check.
        /// </summary>
        public virtual bool IsEmpty()
        {
            return this.Format == null &&
                !this.LabelAngle.HasValue &&
                this.Labels &&
                !this.LogBase.HasValue &&
                this.MajorTickMarks == "None" &&
                !this.MajorUnit.HasValue &&
                !this.Max.HasValue &&
                !this.Min.HasValue &&
                !this.MinorGrid &&
                this.MinorTickMarks == "None" &&
                !this.MinorUnit.HasValue &&
                !this.Origin.HasValue &&
                this.OverlappingLabels == "Auto" &&
                !this.Reversed &&
                this.Title == null;
        }
    }
}
