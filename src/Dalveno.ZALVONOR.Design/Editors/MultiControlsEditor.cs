/*
 * Base for designer editors that pair a control-type combo box with per-control property editors.
 * CreateChildren takes the first combo box the base editor builds, hooks its selection changes and
 * records the panel's child count; OnApplyTemplate and every later non-null selection then call
 * the subclass's CreateControlEditors. It also fills the DataSourceTable drop-down from the
 * project's Data category, naming each table's data source through reflection.
 */
namespace Dalveno.ZALVONOR.Editors
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    using Microsoft.LightSwitch.Designers.PropertyPages.UI;
    using Microsoft.LightSwitch.Designers.PropertyPages;
    using System.Reflection;
    using Microsoft.LightSwitch.DesignTime.AppExplorer;
    using Microsoft.LightSwitch.Designers.ScreenDesigner.Definition.DesignerModels;
    using Microsoft.LightSwitch.Designers.ScreenDesigner.Definition.PropertyPages;

    public abstract class MultiControlsEditor<T> : ComplexPropertyEditor<T> where T : class, new()
    {
        /// <summary>
        /// Number of children in the content panel right after the base editor filled it, set in
        /// CreateChildren.
        /// </summary>
        int _originalPanelChildrenCount;
        ComboBox _controlTypeSelector;
        StackPanel _panel;

        public ComboBox ControlTypeSelector
        {
            get
            {
                return this._controlTypeSelector;
            }
            set
            {
                this._controlTypeSelector = value;
            }
        }

        public StackPanel ContentPanel
        {
            get
            {
                return this._panel;
            }
            set
            {
                this._panel = value;
            }
        }

        public int OriginalPanelChildrenCount
        {
            get
            {
                return this._originalPanelChildrenCount;
            }
            set
            {
                this._originalPanelChildrenCount = value;
            }
        }

        #region Public API

        /// <summary>
        /// Called from OnApplyTemplate with the name of the content item's data type, before any
        /// editors are built.
        /// </summary>
        protected abstract void UpdateControlType(string type);

        /// <summary>
        /// Reads the edited value through Tag as the control-specific property value, and is null
        /// when Tag is null; the cast throws if the entry holds another kind of value.
        /// </summary>
        protected IContentItemControlSpecificPropertyValue specific
        {
            get
            {
                var node = (IPropertyEntry)Tag;
                if (node != null)
                    return (IContentItemControlSpecificPropertyValue)node.PropertyValue;
                return null;
            }
        }

        #endregion // Public API

        /// <summary>
        /// Receives the selector's SelectedValue as text and is called only when that value is
        /// non-null.
        /// </summary>
        protected abstract void CreateControlEditors(string control);

        /// <summary>
        /// UpdateControlType runs first, so anything it changes on the selector is already in place
        /// when SelectedValue is read for CreateControlEditors.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (specific != null)
            {
                UpdateControlType(specific.ContentItem.DataType.Name);
            }
            // As in the selection handler, no editors are built while the selector has no value.
            if (ControlTypeSelector != null && ControlTypeSelector.SelectedValue != null)
                CreateControlEditors(ControlTypeSelector.SelectedValue.ToString());
        }

        /// <summary>
        /// Keeps the text after the last dot of the type's name; for example,
        /// System.Windows.Controls.TextBox gives TextBox, and a name with no dot comes back whole
        /// because LastIndexOf's -1 plus one is 0.
        /// </summary>
        protected string GetControlTypeName(Type type)
        {
            if (type == null)
                return string.Empty;

            var typeString = type.ToString();

            return typeString.Substring(typeString.LastIndexOf('.') + 1);
        }
         
        /// <summary>
        /// Hides the title row and clears the margin of the StackPanel around it, so only the
        /// children show.
        /// </summary>
        protected override void CreateTitle(DockPanel titlePanel)
        {
            base.CreateTitle(titlePanel);
            titlePanel.Visibility = Visibility.Collapsed;
            var stackPanel = titlePanel.Parent as StackPanel;
            if (stackPanel != null)
            {
                stackPanel.Margin = new Thickness(0);
            }
        }

        protected override void CreateChildren(StackPanel panel)
        {
            ContentPanel = panel;
            ContentPanel.Margin = new Thickness(0, -10, 0, 0);
            ContentPanel.Visibility = Visibility.Visible;
            base.CreateChildren(panel);

            // Only the first ComboBox among the base-created children becomes the selector; if
            // there is none, ControlTypeSelector remains unset and the null checks elsewhere skip
            // building editors.
            foreach (object childElement in panel.Children)
            {
                if (childElement is ComboBox)
                {
                    ControlTypeSelector = childElement as ComboBox;
                    ControlTypeSelector.SelectionChanged += ControlTypeSelector_SelectionChanged;
                    break;
                }
            }
            // Taken after the base build, so it counts only the children present at that point.
            OriginalPanelChildrenCount = panel.Children.Count;
        }
        /// <summary>
        /// A cleared selection, with a null SelectedValue, leaves the existing editors as they are.
        /// </summary>
        private void ControlTypeSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox control = sender as ComboBox;
            if (control != null && control.SelectedValue != null)
                CreateControlEditors(control.SelectedValue.ToString());
        }

        /// <summary>
        /// Every list starts with "&lt;Not Set&gt;"; only the DataSourceTable property gets more
        /// entries, so any other property sees just that one.
        /// </summary>
        protected override IEnumerable<string> GetDataSourceTableItemsForProperty(PropertyInfo propInfo)
        {
            var itemSource = new List<string>();
            itemSource.Add("<Not Set>");
            if (propInfo.Name == "DataSourceTable")
            {
                // Get the ScopedApplicationItemsProvider, which has access to all 
                // the app items of the current project in LightSwitch.
                // There we search for the Entities, also known as tables.
                // All of them are afterwards added to the combobox.
                var itemsProvider = ((IBaseDesignerViewModel)specific.ContentItem).DesignerViewModel.ScreenApplicationItemCategory.ScopedApplicationItemsProvider;

                // Stops at the first category named Data, and items with empty names are skipped.
                foreach (var category in itemsProvider.InitializedCategories)
                {
                    if (category.Name == "Data")
                    {
                        string datasourceName;
                        foreach (var item in category.Items)
                        {
                            datasourceName = GetDataSourceName(item);
                            // Each entry is Source/Table when a data source name is found, for
                            // example ApplicationData/Customers; otherwise it is the bare table
                            // name.
                            if (!string.IsNullOrEmpty(item.Name))
                                itemSource.Add(string.IsNullOrEmpty(datasourceName) ? item.Name : datasourceName + "/" + item.Name);
                        }
                        break;
                    }
                }
            }

            return itemSource;
        }

        /// <summary>
        /// Reads the item's ModelItem by reflection, then looks among its properties for a Parent
        /// whose runtime type is the editable entity container definition and returns that parent's
        /// Name; otherwise it returns an empty string, for example for a null item or a null model
        /// item.
        /// </summary>
        private string GetDataSourceName(object item)
        {
            string dataSourceName = string.Empty;
            if (item == null)
                return dataSourceName;
            var modelItemProp = item.GetType()
                                    .GetProperty("ModelItem", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            var modelItem = modelItemProp.GetValue(item);
            if (modelItem == null)
                return dataSourceName;

            var properties = modelItem.GetType()
                                            .GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

            if (properties == null || properties.Count() <= 0)
                return dataSourceName;

            foreach (var propInfo in properties)
            {
                if (propInfo.Name == "Parent")
                {
                    var modelItemParent = propInfo.GetValue(modelItem);
                    if (modelItemParent == null || modelItemParent.GetType().ToString() != "Microsoft.LightSwitch.EditableModel.Implementation.EditableEntityContainerDefinition")
                        continue;
                    var parentNameProp = modelItemParent.GetType().GetProperty("Name", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                    dataSourceName = parentNameProp.GetValue(modelItemParent).ToString();
                }
            }


            return dataSourceName;
        }
    }
}
