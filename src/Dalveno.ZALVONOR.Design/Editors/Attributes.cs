using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Dalveno.ZALVONOR.Editors
{
    /// <summary>
    /// Define supported of a editor, there could be multiple SupportedValueAttribute definitons for a proeprty
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public class SupportedValueAttribute : Attribute
    {
        /// <summary>
        /// Supported value
        /// </summary>
        public readonly object value;

        /// <summary>
        /// Display value for support value, value is used by default
        /// </summary>
        public readonly string displayText;

        /// <summary>
        /// Display text is null, so the value itself is shown.
        /// </summary>
        public SupportedValueAttribute(object value)
            : this(value, null)
        {

        }

        public SupportedValueAttribute(object value, string displayText)
        {
            this.value = value;
            this.displayText = displayText;
        }
    }

    /// <summary>
    /// Whether support selecting from data source table.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class DataSourceTableSelectorAttribute : Attribute
    {
        public DataSourceTableSelectorAttribute()
        {
        }
    }
}
