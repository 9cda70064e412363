/*
 * Describes the settings of seven input widgets as data-contract classes that the designer editor
 * fills in and serializes. InputBase holds only the InputControl name. Each subclass adds the
 * options of one widget, and its class name matches one of the names listed on InputControl, so
 * the editor can turn that string into a type by prefixing the namespace. Each DataMember name
 * sets the camelCase key written to the stored text, while DisplayName and Description give the
 * label and hint for each generated field. The constructors set the defaults a new instance starts
 * from.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Dalveno.ZALVONOR.Editors
{
    /// <summary>
    /// Base contract. The editor first reads saved text as this type only to learn InputControl,
    /// then reads the text again as the subclass that InputControl names.
    /// </summary>
    [DataContract]
    public class InputBase
    {
        /// <summary>
        /// The seven supported values are exactly the subclass names in this file. The editor
        /// resolves the type by putting the namespace in front of the value, so a value with no
        /// matching class yields no type.
        /// </summary>
        [DataMember(Name = "inputControl")]
        [DisplayName("Input Control Type:")]
        [Description("Select the Input Control.")]
        [SupportedValue("InputNumber")]
        [SupportedValue("Calendar")]
        [SupportedValue("InputTime")]
        [SupportedValue("InputMask")]
        [SupportedValue("InputDate")]
        [SupportedValue("InputColor")]
        [SupportedValue("ColorPicker")]
        public string InputControl { get; set; }

        public InputBase()
        {
            // Runs before every subclass constructor, so a newly built Calendar still reports
            // InputNumber until the editor assigns the chosen name after creating it.
            InputControl = "InputNumber";
        }
    }

    /// <summary>
    /// Options for a calendar widget. The editor offers it for Date and DateTime properties.
    /// </summary>
    [DataContract]
    public class Calendar : InputBase
    {
        /// <summary>
        /// Nullable, so an unset bound stays null instead of defaulting to DateTime.MinValue.
        /// </summary>
        [DataMember(Name = "min")]
        [DisplayName("Min:")]
        [Description("Gets or sets the earliest date that the user can select in the calendar.")]
        public DateTime? Min { get; set; }

        [DataMember(Name = "max")]
        [DisplayName("Max:")]
        [Description("Gets or sets the latest date that the user can select in the calendar.")]
        public DateTime? Max { get; set; }

        /// <summary>
        /// Stored as a number from 0 to 6 with Sunday as 0, the same order as .NET's DayOfWeek. A
        /// null value means no day has been chosen.
        /// </summary>
        [DataMember(Name = "firstDayOfWeek")]
        [DisplayName("First Day Of Week:")]
        [Description("Gets or sets a value that represents the first day of the week, the one displayed in the first column of the calendar.")]
        [SupportedValue(0, "Sun")]
        [SupportedValue(1, "Mon")]
        [SupportedValue(2, "Tue")]
        [SupportedValue(3, "Wed")]
        [SupportedValue(4, "Thu")]
        [SupportedValue(5, "Fri")]
        [SupportedValue(6, "Sat")]
        public int? FirstDayOfWeek { get; set; }

        [DataMember(Name = "displayMonth")]
        [DisplayName("Display Month:")]
        [Description("Gets or sets the month displayed in the calendar. Set it as a string in a date format: 'dd/mm/yyyy'")]
        public DateTime? DisplayMonth { get; set; }

        [DataMember(Name = "showHeader")]
        [DisplayName("Show Header")]
        [Description("Gets or sets a value indicating whether the control displays the header area with the current month and navigation buttons.")]
        public bool ShowHeader { get; set; }

        [DataMember(Name = "monthView")]
        [DisplayName("Month View")]
        [Description("Gets or sets a value indicating whether the calendar displays a month or a year.")]
        public bool MonthView { get; set; }

        [DataMember(Name = "disabled")]
        [DisplayName("Disabled")]
        [Description("Gets or sets whether the control is disabled.")]
        public bool Disabled { get; set; }

        /// <summary>
        /// Holds only a function name as text, and nothing here checks that such a function exists.
        /// </summary>
        [DataMember(Name = "itemFormatter")]
        [DisplayName("Item Formatter:")]
        [Description("Gets or sets a formatter function name to customize dates in the calendar.")]
        public string ItemFormatter { get; set; }

        public Calendar()
        {
            // The header and month view start on. Disabled starts false, and the nullable and
            // string members start null.
            ShowHeader = true;
            MonthView = true;
        }
    }

    /// <summary>
    /// Options for a colour palette widget. The editor offers it for properties whose type name
    /// matches none of the numeric or date cases.
    /// </summary>
    [DataContract]
    public class ColorPicker : InputBase
    {
        /// <summary>
        /// Kept as one comma-separated string rather than a list, so it is serialized as a single
        /// text value.
        /// </summary>
        [DataMember(Name = "palette")]
        [DisplayName("Palette:")]
        [Description("Gets or sets an array that contains the colors in the palette.")]
        public string Palette { get; set; }

        [DataMember(Name = "showColorString")]
        [DisplayName("Show Color String")]
        [Description("Gets or sets a value indicating whether the ColorPicker shows a string representation of the current color.")]
        public bool ShowColorString { get; set; }

        [DataMember(Name = "showAlphaChannel")]
        [DisplayName("Show Alpha Channel")]
        [Description("Gets or sets a value indicating whether the ColorPicker allows users to edit the color's alpha channel (transparency).")]
        public bool ShowAlphaChannel { get; set; }

        [DataMember(Name = "disabled")]
        [DisplayName("Disabled")]
        [Description("Gets or sets whether the control is disabled.")]
        public bool Disabled { get; set; }

        public ColorPicker()
        {
            ShowAlphaChannel = true;
            // Ten hex codes separated by commas with no spaces, mixing three-digit and six-digit
            // forms. ShowColorString stays false.
            Palette = "#FFF,#000,#F00,#FFC000,#FFFF00,#92D050,#00B050,#00B0F0,#0070C0,#7030A0";
        }
    }

    /// <summary>
    /// Options for a text box with a colour drop-down. The editor offers it under the same rule as
    /// ColorPicker.
    /// </summary>
    [DataContract]
    public class InputColor : InputBase
    {
        [DataMember(Name = "placeholder")]
        [DisplayName("Placeholder:")]
        [Description("Gets or sets the string shown as a hint when the control is empty.")]
        public string Placeholder { get; set; }

        [DataMember(Name = "isDroppedDown")]
        [DisplayName("Is Dropped Down")]
        [Description("Gets or sets a value indicating whether the drop down is currently visible.")]
        public bool IsDroppedDown { get; set; }

        [DataMember(Name = "showDropDownButton")]
        [DisplayName("Show DropDown Button")]
        [Description("Gets or sets a value indicating whether the control should display a drop-down button.")]
        public bool ShowDropDownButton { get; set; }

        [DataMember(Name = "showAlphaChannel")]
        [DisplayName("Show Alpha Channel")]
        [Description("Gets or sets a value indicating whether the ColorPicker allows users to edit the color's alpha channel (transparency).")]
        public bool ShowAlphaChannel { get; set; }

        [DataMember(Name = "disabled")]
        [DisplayName("Disabled")]
        [Description("Gets or sets whether the control is disabled.")]
        public bool Disabled { get; set; }

        public InputColor()
        {
            // Alpha editing and the drop-down button start on. IsDroppedDown and Disabled start
            // false, and Placeholder starts null.
            ShowAlphaChannel = true;
            ShowDropDownButton = true;
        }
    }

    /// <summary>
    /// Options for a date text box with a drop-down. The editor offers it for Date and DateTime
    /// properties.
    /// </summary>
    [DataContract]
    public class InputDate : InputBase
    {
        [DataMember(Name = "mask")]
        [DisplayName("Mask:")]
        [Description("Gets or sets a mask to use while editing.")]
        public string Mask { get; set; }

        [DataMember(Name = "placeholder")]
        [DisplayName("Placeholder:")]
        [Description("Gets or sets the string shown as a hint when the control is empty.")]
        public string Placeholder { get; set; }

        [DataMember(Name = "isDroppedDown")]
        [DisplayName("Is Dropped Down")]
        [Description("Gets or sets a value indicating whether the drop down is currently visible.")]
        public bool IsDroppedDown { get; set; }

        [DataMember(Name = "showDropDownButton")]
        [DisplayName("Show DropDown Button")]
        [Description("Gets or sets a value indicating whether the control should display a drop-down button.")]
        public bool ShowDropDownButton { get; set; }

        /// <summary>
        /// Min and Max are nullable like Calendar's bounds, so no limit is stored until one is set.
        /// </summary>
        [DataMember(Name = "min")]
        [DisplayName("Min:")]
        [Description("Gets or sets the earliest date that the user can enter.")]
        public DateTime? Min { get; set; }

        [DataMember(Name = "max")]
        [DisplayName("Max:")]
        [Description("Gets or sets the latest date that the user can enter.")]
        public DateTime? Max { get; set; }

        [DataMember(Name = "format")]
        [DisplayName("Format:")]
        [Description("Gets or sets the format used to display the selected date.")]
        public string Format { get; set; }

        [DataMember(Name = "required")]
        [DisplayName("Required")]
        [Description("Gets or sets a value indicating whether the control value must be a number or whether it can be set to null (by deleting the content of the control).")]
        public bool Required { get; set; }

        [DataMember(Name = "disabled")]
        [DisplayName("Disabled")]
        [Description("Gets or sets whether the control is disabled.")]
        public bool Disabled { get; set; }

        public InputDate()
        {
            ShowDropDownButton = true;
            Required = true;
            // Format starts as the one-letter code d, Required as true, and the drop-down button
            // as shown. Mask and Placeholder stay null.
            Format = "d";
        }
    }

    /// <summary>
    /// Options for a masked text box. The editor offers it for properties that are neither numeric
    /// nor date types.
    /// </summary>
    [DataContract]
    public class InputMask : InputBase
    {
        [DataMember(Name = "mask")]
        [DisplayName("Mask:")]
        [Description("Gets or sets the mask used to validate the input as the user types.")]
        public string Mask { get; set; }

        /// <summary>
        /// A single char, so a prompt of more than one character cannot be stored.
        /// </summary>
        [DataMember(Name = "promptChar")]
        [DisplayName("Prompt Char:")]
        [Description("Gets or sets the symbol used to show input positions in the control.")]
        public char PromptChar { get; set; }

        [DataMember(Name = "placeholder")]
        [DisplayName("Placeholder:")]
        [Description("Gets or sets the string shown as a hint when the control is empty.")]
        public string Placeholder { get; set; }

        [DataMember(Name = "disabled")]
        [DisplayName("Disabled")]
        [Description("Gets or sets whether the control is disabled.")]
        public bool Disabled { get; set; }

        public InputMask()
        {
            // Starts as an underscore. Mask and Placeholder stay null.
            PromptChar = '_';
        }
    }

    /// <summary>
    /// Options for a numeric box. It is the only choice the editor offers for Byte, SByte, Int16,
    /// Int32, Int64, Single, Double and Decimal properties, nullable or not.
    /// </summary>
    [DataContract]
    public class InputNumber : InputBase
    {
        [DataMember(Name = "inputType")]
        [DisplayName("Input Type:")]
        [Description("Gets or sets the 'type' attribute of the HTML input element hosted by the control.")]
        public string InputType { get; set; }

        /// <summary>
        /// Min, Max and Step are nullable floats, so bounds for Decimal, Double or Int64 fields are
        /// held at single precision. For example, 16777217 is stored as 16777216.
        /// </summary>
        [DataMember(Name = "min")]
        [DisplayName("Min:")]
        [Description("Gets or sets the smallest number that the user can enter.")]
        public float? Min { get; set; }

        [DataMember(Name = "max")]
        [DisplayName("Max:")]
        [Description("Gets or sets the largest number that the user can enter.")]
        public float? Max { get; set; }

        [DataMember(Name = "step")]
        [DisplayName("Step:")]
        [Description("Gets or sets the amount to add or subtract to the Value property when the user clicks the spinner buttons.")]
        public float? Step { get; set; }

        [DataMember(Name = "format")]
        [DisplayName("Format:")]
        [Description("Gets or sets the format used to display the number being edited.")]
        public string Format { get; set; }

        [DataMember(Name = "placeholder")]
        [DisplayName("Placeholder:")]
        [Description("Gets or sets the string shown as a hint when the control is empty.")]
        public string Placeholder { get; set; }

        /// <summary>
        /// Defaults to true, but its description requires a non-zero Step, and Step starts null.
        /// </summary>
        [DataMember(Name = "showSpinner")]
        [DisplayName("Show Spinner")]
        [Description("Gets or sets a value indicating whether the control displays spinner buttons to increment or decrement the value (the step property must be set to a non-zero value).")]
        public bool ShowSpinner { get; set; }

        [DataMember(Name = "required")]
        [DisplayName("Required")]
        [Description("Gets or sets a value indicating whether the control value must be a number or whether it can be set to null (by deleting the content of the control).")]
        public bool Required { get; set; }

        [DataMember(Name = "disabled")]
        [DisplayName("Disabled")]
        [Description("Gets or sets whether the control is disabled.")]
        public bool Disabled { get; set; }

        public InputNumber()
        {
            // InputType starts as tel, the spinner as on and Required as true. Min, Max, Step and
            // Format stay null.
            InputType = "tel";
            ShowSpinner = true;
            Required = true;
        }
    }

    /// <summary>
    /// Options for a time box with a drop-down list. The editor offers it only for DateTime
    /// properties.
    /// </summary>
    [DataContract]
    public class InputTime : InputBase
    {
        [DataMember(Name = "mask")]
        [DisplayName("Mask:")]
        [Description("Gets or sets a mask to use while editing.")]
        public string Mask { get; set; }

        [DataMember(Name = "placeholder")]
        [DisplayName("Placeholder:")]
        [Description("Gets or sets the string shown as a hint when the control is empty.")]
        public string Placeholder { get; set; }

        [DataMember(Name = "isDroppedDown")]
        [DisplayName("Is Dropped Down:")]
        [Description("Gets or sets a value indicating whether the drop down is currently visible.")]
        public bool IsDroppedDown { get; set; }

        [DataMember(Name = "showDropDownButton")]
        [DisplayName("Show DropDown Button")]
        [Description("Gets or sets a value indicating whether the control should display a drop-down button.")]
        public bool ShowDropDownButton { get; set; }

        [DataMember(Name = "min")]
        [DisplayName("Min:")]
        [Description("Gets or sets the earliest time that the user can enter.")]
        public DateTime? Min { get; set; }

        [DataMember(Name = "max")]
        [DisplayName("Max:")]
        [Description("Gets or sets the earliest time that the user can enter.")]
        public DateTime? Max { get; set; }

        [DataMember(Name = "format")]
        [DisplayName("Format:")]
        [Description("Gets or sets the format used to display the selected time.")]
        public string Format { get; set; }

        /// <summary>
        /// Holds whole minutes as int?, unlike the float Step of InputNumber.
        /// </summary>
        [DataMember(Name = "step")]
        [DisplayName("Step:")]
        [Description("Gets or sets the number of minutes between entries in the drop-down list.")]
        public int? Step { get; set; }

        [DataMember(Name = "isContentHtml")]
        [DisplayName("Is Content Html")]
        [Description("Gets or sets a value indicating whether the drop-down list displays items as plain text or as HTML.")]
        public bool IsContentHtml { get; set; }

        [DataMember(Name = "itemFormatter")]
        [DisplayName("Item Formatter:")]
        [Description("Gets or sets a function name used to customize the values shown in the drop-down list.")]
        public string ItemFormatter { get; set; }

        /// <summary>
        /// Nullable, so no limit is stored until one is set. The same holds for MaxDropDownWidth.
        /// </summary>
        [DataMember(Name = "maxDropDownHeight")]
        [DisplayName("Max DropDown Height:")]
        [Description("Gets or sets the maximum height of the drop-down list.")]
        public float? MaxDropDownHeight { get; set; }

        [DataMember(Name = "maxDropDownWidth")]
        [DisplayName("Max DropDown Width:")]
        [Description("Gets or sets the maximum width of the drop-down list.")]
        public float? MaxDropDownWidth { get; set; }

        [DataMember(Name = "disabled")]
        [DisplayName("Disabled")]
        [Description("Gets or sets whether the control is disabled.")]
        public bool Disabled { get; set; }

        public InputTime()
        {
            // A Step of 30 means list entries 30 minutes apart, per the Step description. Format
            // starts as the one-letter code t.
            Step = 30;
            ShowDropDownButton = true;
            Format = "t";
        }
    }
}
