/*
 * Adds font size, font family and horizontal alignment to the SVG style model as named JSON data
 * members with designer labels.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Dalveno.ZALVONOR.Editors
{
    [DataContract]
    public class StyleModel : SVGStyleModel
    {
        /// <summary>
        /// The font fields start as empty strings and alignment starts as center, so a new instance
        /// serializes these three keys with those values.
        /// </summary>
        public StyleModel()
        {
            this.FontSize = "";
            this.FontFamily = "";
            this.HorizontalAlignment = "center";
        }

        [DataMember(Name = "fontSize")]
        [DisplayName("Font Size:")]
        [Description("Gets or sets the font size.")]
        public string FontSize { get; set; }

        [DataMember(Name = "fontFamily")]
        [DisplayName("Font Family:")]
        [Description("Gets or sets the font family.")]
        public string FontFamily { get; set; }

        /// <summary>
        /// SupportedValue lists left, center and right as the choices; the setter itself accepts
        /// any string.
        /// </summary>
        [DataMember(Name = "halign")]
        [DisplayName("Horizontal Alignment:")]
        [Description("Gets or sets the horizontal alignment.")]
        [SupportedValue("left")]
        [SupportedValue("center")]
        [SupportedValue("right")]
        public string HorizontalAlignment { get; set; }
    }
}
