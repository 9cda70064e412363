/*
 * Data-contract model of SVG presentation attributes for a chart element, serialized with
 * camelCase member names; apart from fill and stroke, its defaults match the SVG initial values.
 */
namespace Dalveno.ZALVONOR.Editors
{
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;

    [DataContract]
    public class SVGStyleModel
    {
        /// <summary>
        /// Fill-rule nonzero, stroke-linecap butt, stroke-linejoin miter, stroke-miterlimit 4,
        /// stroke-dasharray none and a dash offset of 0 are the SVG defaults; opacities of 1 mean
        /// fully opaque.
        /// </summary>
        public SVGStyleModel()
        {
            Fill = "";
            FillRule = "nonzero";
            FillOpacity = 1;
            Stroke = "";
            StrokeWidth = 1f;
            StrokeLineCap = "butt";
            StrokeLineJoin = "miter";
            StrokeMiterLimit = 4f;
            StrokeDashArray = "none";
            StrokeDashOffset = 0f;
            StrokeOpacity = 1;
        }

        [DisplayName("Fill:")]
        [Description("Gets or sets a value that indicates the color to paint the interior of the given graphical element.")]
        [DataMember(Name = "fill")]
        public string Fill { get; set; }

        /// <summary>
        /// The SupportedValue attributes list the keyword values SVG accepts for fill-rule: nonzero
        /// and evenodd are the two winding rules, and inherit takes the parent's value.
        /// </summary>
        [DisplayName("Fill Rule:")]
        [Description("Gets or sets a value that indicates the algorithm that is to be used to determine what parts of the canvas are included inside the shape.")]
        [DataMember(Name = "fillRule")]
        [SupportedValue("nonzero")]
        [SupportedValue("evenodd")]
        [SupportedValue("inherit")]
        public string FillRule { get; set; }

        /// <summary>
        /// In SVG this is a fraction from 0, fully transparent, to 1, fully opaque, so the default
        /// of 1 leaves the fill fully opaque.
        /// </summary>
        [DisplayName("Fill Opacity:")]
        [Description("Gets or sets a value that specifies the opacity of the painting operation that is used to paint the interior of the current object.")]
        [DataMember(Name = "fillOpacity")]
        public float FillOpacity { get; set; }

        [DisplayName("Stroke:")]
        [Description("Gets or sets a value that indicates the color to paint along the outline of a given graphical element.")]
        [DataMember(Name = "stroke")]
        public string Stroke { get; set; }

        [DisplayName("Stroke Width:")]
        [Description("Gets or sets a value that specifies the width of the stroke on the current object.")]
        [DataMember(Name = "strokeWidth")]
        public float StrokeWidth { get; set; }

        /// <summary>
        /// The member names keep SVG's casing, so this serializes as strokeLinecap rather than
        /// strokeLineCap, and likewise strokeLinejoin, strokeMiterlimit, strokeDasharray and
        /// strokeDashoffset.
        /// </summary>
        [DisplayName("Stroke Line Cap:")]
        [Description("Gets or sets a value that specifies the shape to be used at the end of open subpaths when they are stroked.")]
        [DataMember(Name = "strokeLinecap")]
        [SupportedValue("butt")]
        [SupportedValue("round")]
        [SupportedValue("square")]
        [SupportedValue("inherit")]
        public string StrokeLineCap { get; set; }

        [DisplayName("Stroke Line Join:")]
        [Description("Gets or sets a value that specifies the shape to be used at the corners of paths or basic shapes when they are stroked.")]
        [DataMember(Name = "strokeLinejoin")]
        [SupportedValue("miter")]
        [SupportedValue("round")]
        [SupportedValue("bevel")]
        [SupportedValue("inherit")]
        public string StrokeLineJoin { get; set; }

        /// <summary>
        /// In SVG, a miter join whose length divided by the stroke width exceeds this ratio is
        /// drawn as a bevel; 4 is the SVG default.
        /// </summary>
        [DisplayName("Stroke Miter Limit:")]
        [Description("Gets or sets a value that indicates the limit on the ratio of the length of miter joins.")]
        [DataMember(Name = "strokeMiterlimit")]
        public float StrokeMiterLimit { get; set; }

        /// <summary>
        /// Held as a string because SVG takes either none or a list of lengths, such as 5,3 for
        /// five units of dash followed by three of gap.
        /// </summary>
        [DisplayName("Stroke Dash Array:")]
        [Description("Sets or retrieves one or more values that indicate the pattern of dashes and gaps used to stroke paths.")]
        [DataMember(Name = "strokeDasharray")]
        public string StrokeDashArray { get; set; }

        [DisplayName("Stroke Dash Offset:")]
        [Description("Gets or sets a value that specifies the distance into the dash pattern to start the dash.")]
        [DataMember(Name = "strokeDashoffset")]
        public float StrokeDashOffset { get; set; }

        [DisplayName("Stroke Opacity:")]
        [Description("Gets or sets a value that specifies the opacity of the painting operation that is used to stroke the current object.")]
        [DataMember(Name = "strokeOpacity")]
        public float StrokeOpacity { get; set; }
    }
}
