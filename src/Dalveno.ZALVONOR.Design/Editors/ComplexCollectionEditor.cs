/*
 * Edits a collection property as a list of per-item JSON strings, with one nested
 * ComplexPropertyEditor<T> per item. The base constructor calls the overridden
 * CreatePropertyModelInstance, CreateTitle and CreateChildren in that order, so the list exists
 * before the '+' button and the item rows are built. Adding or removing an item changes the list
 * and calls UpdateValue(false), which lets the Value callback restore the list from JSON and
 * rebuild every row. An item edit calls UpdateValue(true) and only replaces that item's string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Dalveno.ZALVONOR.Editors
{
    public class ComplexCollectionEditor<T> : ComplexPropertyEditor<T> where T : class, new()
    {
        /// <summary>
        /// Model object type
        /// </summary>
        private List<string> ItemJsonList
        {
            get
            {
                // Both CreatePropertyModelInstance and RestoreStateFromJson in this class store a
                // List<string>, so the cast succeeds from the base constructor onward.
                return this.PropertyModel as List<string>;
            }
        }

        /// <summary>
        /// Create title UI element.
        /// </summary>
        /// <param name="titlePanel">title panel to host the title UI element</param>
        protected override void CreateTitle(DockPanel titlePanel)
        {
            //new item button
            var tb = new TextBlock();
            tb.Text = "+";
            tb.ToolTip = "Add new item";
            tb.FontSize = 15;
            tb.FontWeight = FontWeights.Bold;
            tb.Padding = new Thickness(5, 0, 5, 0);
            tb.Margin = new Thickness(0, 0, 5, 0);
            tb.SetValue(DockPanel.DockProperty, Dock.Right);
            tb.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            tb.MouseEnter += Button_MouseEnter;
            tb.MouseLeave += Button_MouseLeave;

            // Expands the panel first so the new row is visible, then appends the JSON of a
            // default T. UpdateValue(false) leaves the layout unsuspended, so the Value callback
            // rebuilds all rows, including the new one.
            tb.MouseLeftButtonUp += (s, e) =>
            {
                e.Handled = true;
                this.ExpandChildren();

                this.ItemJsonList.Add(JsonHelper.GetJsonString<T>(new T()));
                this.UpdateValue(false);
            };

            titlePanel.Children.Add(tb);

            // Runs after the button is added because the title panel fills its last child, so the
            // title text takes the width left of the '+'.
            base.CreateTitle(titlePanel);
        }

        /// <summary>
        /// Create child editors, recalulate children editors if child editors already created.
        /// </summary>
        /// <param name="panel">Parent panel to host child editors</param>
        protected override void CreateChildren(StackPanel panel)
        {
            //remove all children contorl to recalulate children
            panel.Children.Clear();

            for (var i = 0; i < this.ItemJsonList.Count; i++)
            {
                this.AddItemModelEditor(this.ItemJsonList[i], i, panel);
            }
            // Refreshes the item count after each rebuild; base.CreateTitle has already created
            // the title block by the time the base constructor gets here.
            this.UpdateTitle();
        }

        /// <summary>
        /// Get editor title
        /// </summary>
        /// <returns></returns>
        protected override string GetTitle()
        {
            // For example, a display name of Series with two items gives "Series (2 items)".
            return string.Format("{0} ({1} items)", base.GetTitle(), this.ItemJsonList.Count);
        }

        /// <summary>
        /// Create json string from model object
        /// </summary>
        /// <returns></returns>
        protected override string GetJsonString()
        {
            // Items are already JSON, so joining them builds the array text directly: an empty
            // list gives "[]".
            return "[" + string.Join(",", this.ItemJsonList) + "]";
        }

        /// <summary>
        /// Create model object from json string
        /// </summary>
        /// <param name="jsonString">Json string</param>
        /// <returns></returns>
        protected override object RestoreStateFromJson(string jsonString)
        {
            var properties = JsonHelper.RestoreStateFromJson<T[]>(jsonString);
            // Round-trips each array element through T, so every item string has the form
            // GetJsonString produces.
            return properties.Select((i) => JsonHelper.GetJsonString(i)).ToList();
        }

        protected override object CreatePropertyModelInstance()
        {
            return new List<string>();
        }

        #region helper method

        /// <summary>
        /// Add collection item editor 
        /// </summary>
        /// <param name="itemJson">item json string</param>
        /// <param name="index">item index in collection</param>
        /// <param name="parent">parent panel</param>
        private void AddItemModelEditor(string itemJson, int index, StackPanel parent)
        {
            var panel = new DockPanel();
            panel.LastChildFill = true;
            panel.Margin = new Thickness(0, 5, 0, 0);
            parent.Children.Add(panel);

            //remove button
            var tb = new TextBlock();
            tb.Text = "-";
            tb.ToolTip = "Remove item";
            tb.FontSize = 15;
            tb.FontWeight = FontWeights.Bold;
            tb.Padding = new Thickness(7, 0, 7, 0);
            tb.Margin = new Thickness(0, 0, 5, 0);
            tb.SetValue(DockPanel.DockProperty, Dock.Right);
            tb.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            tb.MouseEnter += Button_MouseEnter;
            tb.MouseLeave += Button_MouseLeave;

            tb.MouseLeftButtonUp += (s, e) =>
            {
                e.Handled = true;
                // The handler keeps the index it was built with; UpdateValue(false) rebuilds every
                // row, so the remaining items get fresh indices that match the list again.
                this.ItemJsonList.RemoveAt(index);
                this.UpdateValue(false);
            };

            panel.Children.Add(tb);

            //collection item model editor
            var editor = new ComplexPropertyEditor<T>();
            editor.Value = itemJson;
            editor.DisplayName = string.Format("Items[{0}]", index);
            editor.ValueChanged += (s, e) =>
            {
                // The child editor already shows the change, so UpdateValue(true) suppresses the
                // rebuild and only this slot is replaced before the collection JSON is raised.
                this.ItemJsonList[index] = e.NewValue;
                this.UpdateValue(true);
            };

            panel.Children.Add(editor);
        }

        /// <summary>
        /// Hover colour for the '+' and '-' buttons; the dark brush restores their default black on
        /// mouse leave.
        /// </summary>
        private SolidColorBrush _lightColorBrush = new SolidColorBrush(Color.FromArgb(255, 0, 122, 204));
        private SolidColorBrush _darkColorBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
        
        private void Button_MouseLeave(object sender, MouseEventArgs e)
        {
            (sender as TextBlock).Foreground = _darkColorBrush;
        }

        private void Button_MouseEnter(object sender, MouseEventArgs e)
        {
            (sender as TextBlock).Foreground = _lightColorBrush; 
        }
        #endregion
    }
}
