using System.Linq;
using Microsoft.LightSwitch.Designers.PropertyPages;
using Microsoft.LightSwitch.Designers.ScreenDesigner.Definition.PropertyPages;


namespace Dalveno.ZALVONOR.Editors
{
    internal class GroupDescriptionsComboBox : MultiSelectComboBox
    {
        private IContentItemControlSpecificPropertyValue specific
        {
            get
            {
                // Tag is expected to hold the IPropertyEntry set by the editor template. A Tag of
                // any other type makes this cast throw.
                IPropertyEntry entry = (IPropertyEntry)Tag;
                return entry == null ? null : (IContentItemControlSpecificPropertyValue)entry.PropertyValue;
            }
        }


        protected override System.Collections.Generic.IList<string> GetItemSource()
        {
            // Only the first property of the content item's data type is used, and its element
            // type's fields are listed. RowVersion fields are left out because they cannot be
            // grouped on. Returning null leaves the list empty.
            if (specific != null)
                return ((IContentItemScreenDesignerPropertyValue<object>)specific).ContentItem.DataType
                            .Properties.First().PropertyType.Properties
                            .Where((p) => p.PropertyType.Id != "Microsoft.LightSwitch:RowVersion")
                            .Select((p) => p.Name).ToList();
            else
                return null;
        }

        /// <summary>
        /// A field is contained when its name is among the comma-separated names in Text.
        /// </summary>
        internal bool ContainsField(string field)
        {
            return FieldNames().Contains(field);
        }

        /// <summary>
        /// Appends the field's name after the names already in Text, unless it is there.
        /// </summary>
        internal void IncludeField(string field)
        {
            if (!ContainsField(field))
                Text = string.Join(",", FieldNames().Concat(new[] { field }));
        }

        /// <summary>
        /// Takes the field's name out of Text; the other names keep their order.
        /// </summary>
        internal void ExcludeField(string field)
        {
            Text = string.Join(",", FieldNames().Where((f) => f != field));
        }

        // Text is split as MultiSelectComboBox splits it, on commas and spaces.
        private string[] FieldNames()
        {
            return Text == null ? new string[0] : Text.Split(", ".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
