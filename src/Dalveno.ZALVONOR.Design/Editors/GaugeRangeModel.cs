/*
 * Data-contract models for gauge ranges, plus the editor types that edit them: the single-range
 * editor works on the base model with color, name and thickness, while the collection editor works
 * on the derived model, which adds min and max.
 */
namespace Dalveno.ZALVONOR.Editors
{
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;

    [DataContract]
    public class GaugeRangeBaseModel
    {
        public GaugeRangeBaseModel()
        {
            Color = "";
            Name = "";
            Thickness = 1;
        }

        /// <summary>
        /// Members serialize under lowercase names (color, name, thickness, max, min) rather than
        /// the C# property names.
        /// </summary>
        [DisplayName("Color:")]
        [Description("Gets or sets the color used to display this range.")]
        [DataMember(Name = "color")]
        public string Color { get; set; }

        [DisplayName("Name:")]
        [Description("Gets or sets the name of this Range.")]
        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DisplayName("Thickness:")]
        [Description("Gets or sets the thickness of this range as a percentage of the parent gauge's thickness.")]
        [DataMember(Name = "thickness")]
        public float Thickness { get; set; }
    }

    [DataContract]
    public class GaugeRangeModel : GaugeRangeBaseModel
    {
        /// <summary>
        /// A new range spans 0 to 100, with the base defaults of empty color and name and a
        /// thickness of 1.
        /// </summary>
        public GaugeRangeModel()
        {
            Max = 100;
            Min = 0;
        }

        [DisplayName("Max:")]
        [Description("Gets or sets the maximum value for this range.")]
        [DataMember(Name = "max")]
        public float Max { get; set; }

        [DisplayName("Min:")]
        [Description("Gets or sets the minimum value for this range.")]
        [DataMember(Name = "min")]
        public float Min { get; set; }
    }

    public class GaugeRangePropertyEditor : Dalveno.ZALVONOR.Editors.ComplexPropertyEditor<GaugeRangeBaseModel>
    {
    }

    public class GaugeRangeCollectionPropertyEditor : Dalveno.ZALVONOR.Editors.ComplexCollectionEditor<GaugeRangeModel>
    {
    }
}
