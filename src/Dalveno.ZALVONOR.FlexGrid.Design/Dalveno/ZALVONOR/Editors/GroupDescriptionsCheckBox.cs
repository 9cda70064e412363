/*
 * A check box that keeps one field in a GroupDescriptionsComboBox, held in its Tag, in step with
 * its checked state. The field is named by the string Content. Checking includes the field,
 * unchecking excludes it, and both events are marked handled.
 */
namespace Dalveno.ZALVONOR.Editors
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    internal class GroupDescriptionsCheckBox : CheckBox
    {
        private GroupDescriptionsComboBox List
        {
            get
            {
                return (GroupDescriptionsComboBox) this.Tag;
            }
        }

        private string Title
        {
            get
            {
                return (string) this.Content;
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Tag and Content must already be set here, since both casts run now; when the field
            // is present, setting IsChecked raises OnChecked, so IncludeField is called for a
            // field already in the list.
            this.IsChecked = this.List.ContainsField(this.Title);
        }

        protected override void OnChecked(RoutedEventArgs e)
        {
            this.List.IncludeField(this.Title);
            e.Handled = true;
            base.OnChecked(e);
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            this.List.ExcludeField(this.Title);
            e.Handled = true;
            base.OnUnchecked(e);
        }
    }
}
