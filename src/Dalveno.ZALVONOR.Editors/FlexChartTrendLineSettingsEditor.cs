/*
 * Supplies the editor for trend line settings kept in a string property. The MEF-exported provider
 * creates a FlexChartTrendLineSettingsEditor. Its template key matches
 * FlexChartTrendLineSettingsPropertyEditor, an empty class that edits a TrendLineSettingsModel
 * through ComplexPropertyEditor. The model holds a fit type, a term count and a sample count,
 * serialized under the DataMember names.
 */
using Microsoft.LightSwitch.Designers.PropertyPages;
using Microsoft.LightSwitch.Designers.PropertyPages.UI;
using System;
using System.ComponentModel.Composition;
using System.Runtime.Serialization;
using System.Windows;
using System.ComponentModel;

namespace Dalveno.ZALVONOR.Editors
{
    [Export(typeof(IPropertyValueEditorProvider))]
    [PropertyValueEditorName("Dalveno.ZALVONOR.Editors:@FlexChartTrendLineSettingsEditor")]
    [PropertyValueEditorType("System.String")]
    class FlexChartTrendLineSettingsEditorProvider : IPropertyValueEditorProvider
    {
        public IPropertyValueEditor GetEditor(IPropertyEntry entry)
        {
            return new FlexChartTrendLineSettingsEditor();
        }
    }

    class FlexChartTrendLineSettingsEditor : IPropertyValueEditor
    {
        public object Context
        {
            get { return null; }
        }

        public DataTemplate GetEditorTemplate(IPropertyEntry entry)
        {
            return DataTemplateHelper.GetDataTemplate("FlexChartTrendLineSettingsPropertyEditor", "Dalveno.ZALVONOR.Editors", this.GetType().Assembly.GetName().Name);
        }
    }

    public class FlexChartTrendLineSettingsPropertyEditor : ComplexPropertyEditor<TrendLineSettingsModel>
    {

    }

    [DataContract]
    public class TrendLineSettingsModel
    {
        /// <summary>
        /// The property type is a plain string, and the twelve SupportedValue attributes list the
        /// accepted fit names.
        /// </summary>
        [SupportedValue("MaxX")]
        [SupportedValue("MaxY")]
        [SupportedValue("AverageX")]
        [SupportedValue("AverageY")]
        [Description("Gets or sets the fit type of the trendline.")]
        [DisplayName("Fit Type:")]
        [SupportedValue("MinY")]
        [SupportedValue("Linear")]
        [SupportedValue("Exponential")]
        [SupportedValue("MinX")]
        [DataMember(Name = "fitType")]
        [SupportedValue("Power")]
        [SupportedValue("Polynomial")]
        [SupportedValue("Logarithmic")]
        [SupportedValue("Fourier")]
        public string FitType { get; set; }
        /// <summary>
        /// Per its description, Order applies to the Polynomial and Fourier fits. It is a plain
        /// int, so it always has a value.
        /// </summary>
        [DisplayName("Order:")]
        [DataMember(Name = "order")]
        [Description("Gets or sets the number of terms in a polynomial or fourier equation, Set this value to an integer greater than 1.")]
        public int Order { get; set; }
        [DisplayName("Sample Count:")]
        [Description("Gets or sets the sample count for function calculation.")]
        [DataMember(Name = "sampleCount")]
        public int SampleCount { get; set; }

        /// <summary>
        /// The defaults give a linear fit. An Order of 2 is the smallest integer the description
        /// allows, since it must be greater than 1, and 100 samples are used for the function
        /// calculation.
        /// </summary>
        public TrendLineSettingsModel()
        {
            FitType = "Linear";
            Order = 2;
            SampleCount = 100;
        }
    }
}
