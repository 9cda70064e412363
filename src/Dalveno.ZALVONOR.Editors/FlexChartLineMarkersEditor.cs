/*
 * Supplies the editor for a list of line markers kept in a string property. The MEF-exported
 * provider creates a FlexChartLineMarkersEditor. Its template key,
 * FlexChartLineMarkersPropertyEditor, matches the empty class that edits LineMarkerModel items
 * through ComplexCollectionEditor, so each list entry is one LineMarkerModel. Unlike the axis
 * models, LineMarkerModel has no IsEmpty method.
 */
using Microsoft.LightSwitch.Designers.PropertyPages;
using Microsoft.LightSwitch.Designers.PropertyPages.UI;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using Dalveno.ZALVONOR.Editors;

namespace Dalveno.ZALVONOR.Editors
{
    [Export(typeof(IPropertyValueEditorProvider))]
    [PropertyValueEditorName("Dalveno.ZALVONOR.Editors:@FlexChartLineMarkersEditor")]
    [PropertyValueEditorType("System.String")]
    class FlexChartLineMarkersEditorProvider : IPropertyValueEditorProvider
    {
        public IPropertyValueEditor GetEditor(IPropertyEntry entry)
        {
            return new FlexChartLineMarkersEditor();
        }
    }

    class FlexChartLineMarkersEditor : IPropertyValueEditor
    {
        public object Context
        {
            get { return null; }
        }

        public DataTemplate GetEditorTemplate(IPropertyEntry entry)
        {
            return DataTemplateHelper.GetDataTemplate("FlexChartLineMarkersPropertyEditor", "Dalveno.ZALVONOR.Editors", this.GetType().Assembly.GetName().Name);
        }
    }

    /// <summary>
    /// Holds no code of its own, so all its behaviour comes from ComplexCollectionEditor with
    /// LineMarkerModel as the item type.
    /// </summary>
    public class FlexChartLineMarkersPropertyEditor : ComplexCollectionEditor<LineMarkerModel>
    {

    }

    /// <summary>
    /// Each instance is one marker, and the DataMember names give the camel-case keys its members
    /// are serialized under.
    /// </summary>
    [DataContract]
    public class LineMarkerModel
    {
        [SupportedValue("Right")]
        [SupportedValue("Bottom")]
        [DataMember(Name = "alignment")]
        [SupportedValue("Top")]
        [DisplayName("Alignment:")]
        [SupportedValue("Auto")]
        [SupportedValue("Left")]
        [Description("Gets or sets the alignment of the LineMarker content.")]
        public string Alignment { get; set; }
        [DataMember(Name = "content")]
        [DisplayName("Content:")]
        [Description("Gets or sets the content function that allows you to customize the text content of the LineMarker.")]
        public string Content { get; set; }
        /// <summary>
        /// Per their descriptions, DragContent and DragLines matter only when Interaction is
        /// "Drag", and both start false.
        /// </summary>
        [DataMember(Name = "dragContent")]
        [Description("Gets or sets a value indicating whether the content of the marker is draggable when the interaction mode is \"Drag\".")]
        [DisplayName("Drag Content")]
        public bool DragContent { get; set; }
        [DisplayName("Drag Lines")]
        [DataMember(Name = "dragLines")]
        [Description("Gets or sets a value indicating whether the lines are linked when the horizontal or vertical line is dragged when the interaction mode is \"Drag\".")]
        public bool DragLines { get; set; }
        /// <summary>
        /// Unlike the positions, this is a plain float, so it always has a value and a new marker
        /// carries 15 rather than an unset state.
        /// </summary>
        [DisplayName("Drag Threshold:")]
        [Description("Gets or sets the maximum distance from the horizontal or vertical line that the marker can be dragged.")]
        [DataMember(Name = "dragThreshold")]
        public float DragThreshold { get; set; }
        /// <summary>
        /// Null means no position has been chosen. A set value is described as lying strictly
        /// between 0 and 1, relative to the plot area.
        /// </summary>
        [DisplayName("Horizontal Position:")]
        [Description("Gets or sets the horizontal position of the LineMarker relative to the plot area.Its value range is (0, 1).")]
        [DataMember(Name = "horizontalPosition")]
        public float? HorizontalPosition { get; set; }
        [SupportedValue("None")]
        [SupportedValue("Drag")]
        [SupportedValue("Move")]
        [Description("Gets or sets the interaction mode of the LineMarker.")]
        [DisplayName("Interaction:")]
        [DataMember(Name = "interaction")]
        public string Interaction { get; set; }
        [DisplayName("Is Visible")]
        [DataMember(Name = "isVisible")]
        [Description("Gets or sets the visibility of the LineMarker.")]
        public bool IsVisible { get; set; }
        [DataMember(Name = "lines")]
        [SupportedValue("Both")]
        [Description("Gets or sets the visibility of the LineMarker lines.")]
        [DisplayName("Lines:")]
        [SupportedValue("None")]
        [SupportedValue("Vertical")]
        [SupportedValue("Horizontal")]
        public string Lines { get; set; }
        /// <summary>
        /// Null leaves the series unset, while a number such as 0 picks a series by index, so 0 is
        /// a real choice and differs from null.
        /// </summary>
        [Description("Gets or sets the index of the series in the chart in which the LineMarker appears.")]
        [DataMember(Name = "seriesIndex")]
        [DisplayName("Series Index:")]
        public int? SeriesIndex { get; set; }
        [DisplayName("Vertical Position:")]
        [Description("Gets or sets the vertical position of the LineMarker relative to the plot area. Its value range is (0, 1).")]
        [DataMember(Name = "verticalPosition")]
        public float? VerticalPosition { get; set; }

        /// <summary>
        /// A new marker is visible, with no lines, no interaction, no drag behaviour, Auto
        /// alignment and a drag threshold of 15. Its content, positions and series index start
        /// unset.
        /// </summary>
        public LineMarkerModel()
        {
            this.Alignment = "Auto";
            this.Content = null;
            this.DragContent = false;
            this.DragLines = false;
            this.DragThreshold = 15;
            this.HorizontalPosition = null;
            this.Interaction = "None";
            this.IsVisible = true;
            this.Lines = "None";
            this.SeriesIndex = null;
            this.VerticalPosition = null;
        }
    }
}
