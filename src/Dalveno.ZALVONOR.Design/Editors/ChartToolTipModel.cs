using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Runtime.Serialization;

namespace Dalveno.ZALVONOR.Editors
{
    /// <summary>
    /// Model class of chart tooltip property, the class define properties that can be viewed and updated in the developer tool.
    /// </summary>
    [DataContract]
    public class ChartToolTipModel
    {
        /// <summary>
        /// Gets or sets the tooltip content.
        /// </summary>
        [DataMember(Name = "content")]
        [Description("Gets or sets the tooltip content.")]
        [DisplayName("Content:")]
        public string Content { get; set; }

        /// <summary>
        /// Gets or sets the distance between the tooltip and the target element.
        /// </summary>
        [DataMember(Name = "gap")]
        [Description("Gets or sets the distance between the tooltip and the target element.")]
        [DisplayName("Gap:")]
        public int Gap { get; set; }

        /// <summary>
        /// Gets or sets the delay, in milliseconds, before hiding the tooltip after the mouse leaves the target element.
        /// </summary>
        [DataMember(Name = "hideDelay")]
        [Description("Gets or sets the delay, in milliseconds, before hiding the tooltip after the mouse leaves the target element.")]
        [DisplayName("Hide Delay:")]
        public int HideDelay { get; set; }

        /// <summary>
        /// Gets or sets whether the tooltip contents should be displayed as plain text or as HTML.
        /// </summary>
        [DataMember(Name = "isContentHtml")]
        [Description("Gets or sets whether the tooltip contents should be displayed as plain text or as HTML.")]
        [DisplayName("Content is Html")]
        public bool IsContentHtml { get; set; }

        /// <summary>
        /// Gets or sets the delay, in milliseconds, before showing the tooltip after the mouse enters the target element.
        /// </summary>
        [DataMember(Name = "showDelay")]
        [Description("Gets or sets the delay, in milliseconds, before showing the tooltip after the mouse enters the target element.")]
        [DisplayName("Show Delay:")]
        public int ShowDelay { get; set; }

        /// <summary>
        /// Gets or sets the maximum distance from the element to display the tooltip.
        /// </summary>
        [DataMember(Name = "threshold")]
        [Description("Gets or sets the maximum distance from the element to display the tooltip.")]
        [DisplayName("Threshold:")]
        public int threshold { get; set; }

        /// <summary>
        /// Defaults apply to a new T, such as an item added in a collection editor. The content is
        /// HTML with {seriesName}, {x} and {y} placeholders, which matches IsContentHtml being
        /// true.
        /// </summary>
        public ChartToolTipModel() {
            this.Content = "<b>{seriesName}</b><br/>{x} {y}";
            this.Gap = 6;
            // Zero means no delay, in milliseconds, for hiding and for showing.
            this.HideDelay = 0;
            this.IsContentHtml = true;
            this.ShowDelay = 0;
            this.threshold = 15;
        }
    }
}
