/*
 * Two one-way WPF converters for the editor bindings: one turns a content item into the list of
 * field names a user can pick, and the other shows a placeholder for an unset string.
 */
namespace Dalveno.ZALVONOR.Editors
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Data;
    using Microsoft.LightSwitch.Model;

    [ValueConversion(typeof(IContentItemDefinition), typeof(IEnumerable<string>))]
    internal class FieldPropertyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var nameList = new List<string>();
            // <Not Set>
            nameList.Add(string.Empty);

            // A direct cast, so a non-null value of any other type throws; null skips straight to
            // returning the list with only its empty entry.
            var property = (IContentItemDefinition)value;
            if (property != null)
            {
                // Only collection-typed items yield names, one per property of the element type;
                // for example a sequence of an entity with Id and Name gives "", "Id", "Name".
                var dataType = property.DataType as ISequenceType;
                if (dataType != null)
                {
                    foreach (var item in dataType.ElementType.Properties)
                    {
                        nameList.Add(item.Name);
                    }
                }
            }

            return nameList;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    [ValueConversion(typeof(string), typeof(string))]
    internal class NullOrEmptyStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null and the empty string both display as "<Not Set>"; any other value, string or
            // not, passes through unchanged.
            if (value == null || value is string && string.IsNullOrEmpty((string)value))
                return "<Not Set>";

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
