/*
 * Fills a multi-select combo box with the property names of the data type behind the screen item
 * being edited, and seeds its text from that item's binding. Both steps reach the item through the
 * IPropertyEntry kept in Tag.
 */
using Microsoft.LightSwitch.Designers.PropertyPages;
using Microsoft.LightSwitch.Designers.ScreenDesigner.Definition.PropertyPages;
using System.Linq;
using System.Collections.Generic;

namespace Dalveno.ZALVONOR.Editors
{

    public class MultiFieldsSelectEditor : MultiSelectComboBox
    {
        /// <summary>
        /// Null when Tag holds no entry, and otherwise the entry's value cast to the content item
        /// interface.
        /// </summary>
        private IContentItemControlSpecificPropertyValue specific
        {
            get
            {
                IPropertyEntry entry = (IPropertyEntry)Tag;
                if (entry != null)
                {
                    return (IContentItemControlSpecificPropertyValue)entry.PropertyValue;
                }
                return null;
            }
        }

        /// <summary>
        /// Initialized the text value with screen item when loaded at first time.
        /// </summary>
        protected override void OnInitialized(System.EventArgs e)
        {
            base.OnInitialized(e);
            // Only an unset Text is filled, so a saved choice is kept. The last dot-separated
            // segment of the binding is used, so "Screen.Orders.Total" gives "Total".
            if (Text == null && specific != null)
            {
                string[] bindingStrings = specific.ContentItem.BindingString.Split('.');
                if (bindingStrings.Length > 0)
                {
                    Text = bindingStrings[bindingStrings.Length - 1];
                }
            }
        }

        protected override IList<string> GetItemSource()
        {
            if (specific != null)
            {
                // Properties whose type id is the RowVersion type are left out, and the other
                // names keep the order in which Properties returns them.
                return specific.ContentItem.ParentViewModel.DataType.Properties.Where(p => p.PropertyType.Id != "Microsoft.LightSwitch:RowVersion").Select(p => p.Name).ToList();
            }
            return null;
        }
    }
}
