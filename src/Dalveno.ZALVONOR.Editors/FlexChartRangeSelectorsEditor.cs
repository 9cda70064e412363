/*
 * Supplies the editor for a list of range selectors kept in a string property. The MEF-exported
 * provider creates a FlexChartRangeSelectorsEditor. Its template key,
 * FlexChartRangeSelectorsPropertyEditor, matches the empty class that edits RangeSelectorModel
 * items through ComplexCollectionEditor. Each RangeSelectorModel holds a visibility flag, an
 * optional range and an X or Y orientation.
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
    [PropertyValueEditorName("Dalveno.ZALVONOR.Editors:@FlexChartRangeSelectorsEditor")]
    [PropertyValueEditorType("System.String")]
    class FlexChartRangeSelectorsEditorProvider : IPropertyValueEditorProvider
    {
        public IPropertyValueEditor GetEditor(IPropertyEntry entry)
        {
            return new FlexChartRangeSelectorsEditor();
        }
    }

    class FlexChartRangeSelectorsEditor : IPropertyValueEditor
    {
        public object Context
        {
            get { return null; }
        }

        public DataTemplate GetEditorTemplate(IPropertyEntry entry)
        {
            return DataTemplateHelper.GetDataTemplate("FlexChartRangeSelectorsPropertyEditor", "Dalveno.ZALVONOR.Editors", this.GetType().Assembly.GetName().Name);
        }
    }

    public class FlexChartRangeSelectorsPropertyEditor : ComplexCollectionEditor<RangeSelectorModel>
    {

    }

    /// <summary>
    /// The DataMember names give the keys each member is serialized under, and the model has no
    /// emptiness check.
    /// </summary>
    [DataContract]
    public class RangeSelectorModel
    {
        [DataMember(Name = "isVisible")]
        [Description("Gets or sets the visibility of the range selector.")]
        [DisplayName("Is Visible")]
        public bool IsVisible { get; set; }
        /// <summary>
        /// Min and Max stay null until set, which is the automatic case, while 0 is a real bound
        /// and differs from null.
        /// </summary>
        [DataMember(Name = "max")]
        [DisplayName("Max:")]
        [Description("Gets or sets the maximum value of the rang, If not set, the maximum is calculated automatically.")]
        public float? Max { get; set; }
        [DisplayName("Min:")]
        [DataMember(Name = "min")]
        [Description("Gets or sets the minimum value of the range, If not set, the minimum is calculated automatically.")]
        public float? Min { get; set; }
        /// <summary>
        /// Only X and Y are listed as supported values, though the property type itself takes any
        /// string.
        /// </summary>
        [Description("Gets or sets the orientation of the range selector.")]
        [SupportedValue("Y")]
        [DisplayName("Orientation:")]
        [DataMember(Name = "orientation")]
        [SupportedValue("X")]
        public string Orientation { get; set; }

        /// <summary>
        /// A new selector is visible, has no bounds and uses the X orientation.
        /// </summary>
        public RangeSelectorModel()
        {
            this.IsVisible = true;
            this.Max = null;
            this.Min = null;
            this.Orientation = "X";

        }
    }
}
