using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;
using System.Collections;

namespace Dalveno.ZALVONOR.Editors
{
    /// <summary>
    /// Control extending combo box to allow multiselect.
    /// </summary>
    /// <remarks>
    /// Inherits from a combobox to use the drop down mechanism,
    /// but uses a checkbox item template to provide the multiselect.
    /// </remarks>
    public abstract class MultiSelectComboBox : ComboBox
    {
        /// <summary>
        /// While set, UpdateValue does nothing, so resetting the check boxes cannot rewrite Text
        /// partway through.
        /// </summary>
        bool _suspendUpdate;

        public MultiSelectComboBox()
        {
            // Being editable lets Text hold the comma-joined selection, which is also the state
            // the check boxes are restored from.
            IsEditable = true;

            ItemTemplate = new DataTemplate();
            var ft = new FrameworkElementFactory(typeof(CheckBox));
            ft.SetBinding(CheckBox.ContentProperty, new Binding("Name"));
            ft.SetBinding(CheckBox.IsCheckedProperty, new Binding("Checked") { Mode = BindingMode.TwoWay });
            ItemTemplate.VisualTree = ft;
        }

        // Class describing the items for the multi-select
        class MultiSelectItem
        {
            bool _checked;
            public string Name { get; set; }
            public event CheckedChangedEventHandler CheckedChanged;
            public delegate void CheckedChangedEventHandler(object sender, EventArgs args);
            public bool Checked
            {
                get { return _checked; }
                set
                {
                    if (_checked != value)
                    {
                        _checked = value;
                        OnCheckedChanged(new EventArgs());
                    }
                }
            }
            protected virtual void OnCheckedChanged(EventArgs args)
            {
                if (CheckedChanged != null)
                    CheckedChanged(this, args);
            }
        }

        /// <summary>
        /// To be overridden to return the full set of options of the multiselect
        /// </summary>
        /// <returns></returns>
        protected abstract IList<string> GetItemSource();

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // Only populate the source once
            if (ItemsSource == null)
            {
                var itemSource = GetItemSource();
                if (itemSource != null)
                {
                    // Each item starts checked when its name already appears in the current Text.
                    ItemsSource = itemSource.Select(s => new MultiSelectItem { Name = s, Checked = isItemChecked(s)}).ToList();
                }
            }
        }

        IList<MultiSelectItem> MultiSelectItems
        {
            get
            {
                return ItemsSource as IList<MultiSelectItem>;
            }
        }

        /// <summary>
        /// Handlers move from the old item list to the new one, so a replaced list no longer
        /// updates Text.
        /// </summary>
        protected override void OnItemsSourceChanged(System.Collections.IEnumerable oldValue, System.Collections.IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            // Unhook events on old items
            if (oldValue is IList<MultiSelectItem>)
            {
                foreach (var item in oldValue as IList<MultiSelectItem>)
                {
                    item.CheckedChanged -= ItemCheckedChanged;
                }
            }
            // Hook events on new items
            if (newValue is IList<MultiSelectItem>)
            {
                foreach (var item in newValue as IList<MultiSelectItem>)
                {
                    item.CheckedChanged += ItemCheckedChanged;
                }
            }
        }

        void ItemCheckedChanged(object sender, EventArgs args)
        {
            UpdateValue();
        }

        /// <summary>
        /// Reopening the drop-down resets each check box from Text, dropping toggles that were
        /// never written back.
        /// </summary>
        protected override void OnDropDownOpened(EventArgs e)
        {
            base.OnDropDownOpened(e);

            // Clear changes made while drop down is closed.
            if (ItemsSource is IList<MultiSelectItem>)
            {
                _suspendUpdate = true;
                foreach (var item in ItemsSource as IList<MultiSelectItem>)
                {
                    item.Checked = isItemChecked(item.Name);
                }
                _suspendUpdate = false;
            }

            // The refresh is needed because the items do not raise property change notifications,
            // so the check boxes would otherwise show stale states.
            Items.Refresh();

            UpdateValue();
        }

        protected override void OnDropDownClosed(EventArgs e)
        {
            base.OnDropDownClosed(e);
            UpdateValue();
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            UpdateValue();
        }

        /// <summary>
        /// Splits on both comma and space, so "A, B" gives "A" and "B"; a name containing a space
        /// can never match.
        /// </summary>
        bool isItemChecked(string itemName)
        {
            return Text != null && Text.Split(", ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Contains(itemName);
        }

        /// <summary>
        /// Keeps the names already in Text that are still checked, in their old order, then adds
        /// newly checked names after them. For example, Text "A,B" with B unchecked and C checked
        /// becomes "A,C". Without an item list (no item source yet) Text is left as it is.
        /// </summary>
        void UpdateValue()
        {            
            if (!_suspendUpdate && MultiSelectItems != null)
            {
                var oldSelectedList = Text != null ?
                    Text.Split(", ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)
                        .Where(textItem => MultiSelectItems.Any(selectedItem => selectedItem.Name == textItem && selectedItem.Checked))
                        .ToList()
                    : new List<string>();

                var selectedItems = MultiSelectItems
                    .Where(selectedItem => selectedItem.Checked && !oldSelectedList.Contains(selectedItem.Name))
                    .Select(selectedItem => selectedItem.Name)
                    .ToList();

                oldSelectedList.AddRange(selectedItems);
                Text = String.Join(",", oldSelectedList.Distinct()); // just in case duplicates
            }
        }
    }
}
