using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Reflection;

namespace Dalveno.ZALVONOR.Editors
{
    /// <summary>
    /// Base class of editors of complex properties, it contain a caption and sub properties
    /// </summary>
    /// <typeparam name="T">The type of the complex property model</typeparam>
    public class ComplexPropertyEditor<T> : ContentControl where T : class, new()
    {
        #region fields

        /// <summary>
        /// The Array image
        /// </summary>
        private Image _image;

        /// <summary>
        /// The Array title text
        /// </summary>
        private TextBlock _title;

        /// <summary>
        /// The sub panel of the Array editor
        /// </summary>
        private StackPanel _subPanel;

        private BitmapImage _imageSourceVisible;
        private BitmapImage _imageSourceCollapsed;
        private BitmapImage _imageSourceVisibleActive;
        private BitmapImage _imageSourceCollapsedActive;

        //suspend UI update.
        private bool _suspendLayout;

        /// <summary>
        /// The manifest module name with ".dll" removed is used as the assembly short name in the
        /// pack URIs for the expand/collapse images.
        /// </summary>
        private string _assemblyName = Assembly.GetExecutingAssembly().ManifestModule.Name.Replace(".dll", "");

        #endregion

        #region ValueChanged event

        /// <summary>
        ///  Occurs after editor value changed.
        /// </summary>
        public event ValueChangedEventHandler ValueChanged;

        /// <summary>
        /// Handlers run synchronously on the caller's thread. A collection editor uses this to
        /// write the item JSON back into its list.
        /// </summary>
        protected virtual void OnValueChanged(ValueChangedEventArgs args)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, args);
            }
        }

        #endregion

        #region Model

        /// <summary>
        /// The model object of the editor control, 
        /// it may be T object or List of T objects
        /// </summary>
        protected object PropertyModel { get; set; }

        #endregion

        #region Value Property
        /// <summary>
        /// Identifies the Value dependency property.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(string), typeof(ComplexPropertyEditor<T>),
               new PropertyMetadata(null, ValuePropertyChangedCallback)); 
        
        private static void ValuePropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var editor = sender as ComplexPropertyEditor<T>;
            // An update the editor started itself already matches the model, so the first change
            // after UpdateValue(true) skips rebuilding the child controls and only clears the
            // flag.
            if (editor._suspendLayout)
            {
                // The flag is cleared here, so it suppresses exactly one rebuild. If the new value
                // equals the old one, this callback does not run and UpdateValue clears the flag.
                editor._suspendLayout = false;
            }
            else
            {
                // An external change replaces the whole model and rebuilds every child control,
                // which discards any in-progress edits in the old controls.
                editor.PropertyModel = editor.RestoreStateFromJson((string)e.NewValue);
                editor.CreateChildren(editor._subPanel);
            }
        }

        /// <summary>
        /// Gets or sets the editor value (serialized in JSON format)
        /// </summary>
        public string Value
        {
            get { return (string)this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }

        #endregion

        #region DisplayName

        /// <summary>
        /// Identifies the DisplayName dependency property.
        /// </summary>
        public static readonly DependencyProperty DisplayNameProperty =
            DependencyProperty.Register("DisplayName", typeof(string), typeof(ComplexPropertyEditor<T>),
               new PropertyMetadata(null, DisplayNamePropertyChangedCallback));

        private static void DisplayNamePropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var editor = sender as ComplexPropertyEditor<T>;
            editor.UpdateTitle();
        }

        protected void UpdateTitle()
        {
            _title.Text = GetTitle();
        }

        protected virtual string GetTitle()
        {
            return this.DisplayName;
        }

        /// <summary>
        /// Gets or sets the display name of the editor
        /// </summary>
        public string DisplayName
        {
            get { return (string)this.GetValue(DisplayNameProperty); }
            set { this.SetValue(DisplayNameProperty, value); }
        }

        #endregion

        #region Description

        /// <summary>
        /// Identifies the Description dependency property.
        /// </summary>
        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description", typeof(string), typeof(ComplexPropertyEditor<T>),
               new PropertyMetadata(null, DescriptionPropertyChangedCallback));

        private static void DescriptionPropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var editor = sender as ComplexPropertyEditor<T>;
            editor._title.ToolTip = (string)e.NewValue;
        }

        /// <summary>
        /// Gets or sets the description of the editor
        /// </summary>
        public string Description
        {
            get { return (string)this.GetValue(DescriptionProperty); }
            set { this.SetValue(DescriptionProperty, value); }
        }
        #endregion

        #region constructors

        /// <summary>
        /// Create a Array editor instance
        /// </summary>
        public ComplexPropertyEditor()
        {
            // The model must exist before CreateChildren runs at the end of the constructor,
            // because child controls read their initial values from it.
            this.PropertyModel = this.CreatePropertyModelInstance();

            var mainPanel = new StackPanel();
            mainPanel.Margin = new Thickness(10, 0, 0, 0);
            // AddChild sets the single Content of this ContentControl, so mainPanel becomes the
            // only root element.
            this.AddChild(mainPanel);

            _imageSourceVisible = new BitmapImage(new Uri("/" + _assemblyName + ";Component/Resources/visible.png", UriKind.RelativeOrAbsolute));
            _imageSourceCollapsed = new BitmapImage(new Uri("/" + _assemblyName + ";Component/Resources/collapsed.png", UriKind.RelativeOrAbsolute));
            _imageSourceVisibleActive = new BitmapImage(new Uri("/" + _assemblyName + ";Component/Resources/visibleActive.png", UriKind.RelativeOrAbsolute));
            _imageSourceCollapsedActive = new BitmapImage(new Uri("/" + _assemblyName + ";Component/Resources/collapsedActive.png", UriKind.RelativeOrAbsolute));

            //panel for array title
            var titlePanel = new DockPanel();
            titlePanel.LastChildFill = true;
            // A transparent background makes the whole title row hit-testable, not just the image
            // and text, so clicks and hover register anywhere on it.
            titlePanel.Background = Brushes.Transparent;

            // handle mouse events to show or hide sub properties panel
            titlePanel.MouseLeftButtonUp += TitlePanel_MouseLeftButtonUp;
            titlePanel.MouseEnter += TitlePanel_MouseEnter;
            titlePanel.MouseLeave += TitlePanel_MouseLeave;

            mainPanel.Children.Add(titlePanel);

            //image to indicate the expanding or collapsing status
            _image = new Image();
            _image.Width = 8;
            _image.Height = 8;
            _image.Margin = new Thickness(0, 0, 5, 0);
            // The editor starts collapsed, so the image starts in the collapsed, inactive state.
            _image.Source = this._imageSourceCollapsed;
            _image.Stretch = Stretch.Fill;
            titlePanel.Children.Add(_image);

            // CreateTitle must run before any DisplayName or Description change, because their
            // callbacks write to _title.
            this.CreateTitle(titlePanel);

            //sub properties panel
            _subPanel = new StackPanel();
            _subPanel.Margin = new Thickness(15, 0, 0, 0);
            // Child editors start hidden and are shown by a click on the title or by
            // ExpandChildren.
            _subPanel.Visibility = Visibility.Collapsed;
            mainPanel.Children.Add(_subPanel);

            this.CreateChildren(_subPanel);
        }

        #endregion

        /// <summary>
        /// Update the value
        /// </summary>
        /// <param name="suspendLayout">
        /// Whether to suspend editor UI update due to value changed,
        /// because the value update triggered by editor itself (instead of other editors)
        /// there is no need to update UI in this case, 
        /// it could improve performance. update UI in other cases.
        /// </param>
        protected void UpdateValue(bool suspendLayout)
        {
            // The flag is set before Value is assigned, so the property-changed callback sees it
            // and consumes it. It is cleared after, for an unchanged value that raises no callback.
            this._suspendLayout = suspendLayout;
            var str = this.GetJsonString();
            this.Value = str;
            this._suspendLayout = false;
            // Listeners receive the same JSON that was just stored in Value.
            this.OnValueChanged(new ValueChangedEventArgs(str));
        }

        /// <summary>
        /// Create title UI element.
        /// </summary>
        /// <param name="titlePanel">title panel to host the title UI element</param>
        protected virtual void CreateTitle(DockPanel titlePanel)
        {
            _title = new TextBlock();
            _title.Foreground = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            _title.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            titlePanel.Children.Add(_title);
        }

        /// <summary>
        /// Create child editors, recalulate children editors if child editors already created.
        /// </summary>
        /// <param name="panel">Parent panel to host child editors</param>
        protected virtual void CreateChildren(StackPanel panel)
        {
            //remove all children contorl to recalulate children
            panel.Children.Clear();

            // Only public instance properties become editors, and they are sorted by name so the
            // order does not depend on reflection order.
            var properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance).ToList();
            properties.Sort((p1, p2) => p1.Name.CompareTo(p2.Name));

            CreateChildrenControls(properties, this.PropertyModel, panel);
        }

        /// <summary>
        /// Create children editor control 
        /// </summary>
        /// <param name="properties">new child editor properties</param>
        /// <param name="model">model object of child editor control</param>
        /// <param name="panel">panel to host child editor</param>
        protected void CreateChildrenControls(IList<PropertyInfo> properties, object model, StackPanel panel)
        {
            foreach (var propInfo in properties)
            {
                // Editor choice has a fixed priority: a data-source selector first, then supported
                // values, then nullable bool, then bool, and otherwise a text box for every other
                // type.
                var values = propInfo.GetCustomAttributes(typeof(SupportedValueAttribute), false);
                var columnSourceAttr = propInfo.GetCustomAttribute(typeof(DataSourceTableSelectorAttribute), false);

                if (columnSourceAttr != null)
                {
                    this.AddComboBox(propInfo, panel, model, false);
                }
                else if (values.Length > 0)
                {
                    this.AddComboBox(propInfo, panel, model);
                }
                else if (propInfo.PropertyType == typeof(bool?))
                {
                    this.AddCheckBox(propInfo, panel, true, model);
                }
                else
                {
                    // Only the type name is compared, so any type named "Boolean" gets a two-state
                    // check box.
                    switch (propInfo.PropertyType.Name)
                    {
                        case "Boolean":
                            this.AddCheckBox(propInfo, panel, false, model);
                            break;
                        default:
                            this.AddTextBox(propInfo, panel, model);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Create json string from model object
        /// </summary>
        /// <returns></returns>
        protected virtual string GetJsonString()
        {
            return JsonHelper.GetJsonString<T>(this.PropertyModel as T);
        }

        /// <summary>
        /// Create model object from json string
        /// </summary>
        /// <param name="jsonString">Json string</param>
        /// <returns></returns>
        protected virtual object RestoreStateFromJson(string jsonString)
        {
            return JsonHelper.RestoreStateFromJson<T>(jsonString);
        }

        protected virtual object CreatePropertyModelInstance()
        {
            return new T();
        }

        #region helper methods

        /// <summary>
        /// Get property display name which defined by DisplayNameAttribute
        /// </summary>
        /// <param name="propInfo">reflection property info</param>
        /// <returns></returns>
        private string GetDisplayName(PropertyInfo propInfo)
        {
            var displayName = propInfo.Name;
            var displayNameAttrObjs = propInfo.GetCustomAttributes(typeof(System.ComponentModel.DisplayNameAttribute), false);
            if (displayNameAttrObjs.Length > 0)
            {
                var attr = displayNameAttrObjs[0] as System.ComponentModel.DisplayNameAttribute;
                displayName = attr.DisplayName;
            }
            return displayName;
        }

        /// <summary>
        /// Get property description which defined by DescriptionAttribute
        /// </summary>
        /// <param name="propInfo">reflection property info</param>
        /// <returns></returns>
        private string GetDescription(PropertyInfo propInfo)
        {
            var toolTip = "";
            var descAttrObjs = propInfo.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
            if (descAttrObjs.Length > 0)
            {
                var attr = descAttrObjs[0] as System.ComponentModel.DescriptionAttribute;
                toolTip = attr.Description;
            }
            return toolTip;
        }

        /// <summary>
        /// Get supported values definition for a specified property 
        /// </summary>
        /// <param name="propInfo">reflection property info</param>
        /// <returns></returns>
        private System.Collections.IEnumerable GetSupportedValues(PropertyInfo propInfo)
        {
            var values = propInfo.GetCustomAttributes(typeof(SupportedValueAttribute), false);
            if (values.Length > 0)
            {
                var supportedValues = values.Select((o) =>
                {
                    var attr = o as SupportedValueAttribute;
                    var value = attr.value;
                    // With no display text, the value itself is displayed.
                    var display = (attr.displayText == null ? attr.value : attr.displayText);
                    return new { Value = value, Display = display };
                }).OrderBy((i) => i.Value).ToList();

                return supportedValues;
            }
            else
            {
                // An empty source gives an empty drop-down for a property with no SupportedValue
                // attributes.
                return new string[] { };
            }
        }

        /// <summary>
        /// The base editor offers no items. Subclasses override this to fill drop-downs for
        /// properties marked with DataSourceTableSelector.
        /// </summary>
        protected virtual IEnumerable<string> GetDataSourceTableItemsForProperty(PropertyInfo propInfo)
        {
            return new List<string>();
        }

        /// <summary>
        /// Add combo box editor for a specified property 
        /// </summary>
        /// <param name="propInfo">reflection property info</param>
        /// <param name="parent">parent panel of editor control</param>
        /// <param name="model">model object of editor</param>
        /// <param name="hasSupportedValues">Whether the editor has supported values defined by Supported value attributes</param>
        private void AddComboBox(PropertyInfo propInfo, StackPanel parent, object model, bool hasSupportedValues = true)
        {
            var tb = new TextBlock();
            tb.Text = this.GetDisplayName(propInfo);
            tb.ToolTip = this.GetDescription(propInfo);
            tb.Margin = new Thickness(0, 10, 0, 0);
            parent.Children.Add(tb);

            var subValue = new ComboBox();
            if (hasSupportedValues)
            {
                // SelectedValue is set before ItemsSource and SelectedValuePath, so the selector
                // matches it once items and the path are present.
                subValue.SelectedValue = propInfo.GetValue(model, new object[] { });
                subValue.ItemsSource = this.GetSupportedValues(propInfo);
                subValue.SelectedValuePath = "Value";
                subValue.DisplayMemberPath = "Display";
            }
            else
            {
                subValue.SelectedValue = propInfo.GetValue(model, new object[] { });
                subValue.ItemsSource = this.GetDataSourceTableItemsForProperty(propInfo);
            }

            subValue.ToolTip = GetDescription(propInfo);

            subValue.SelectionChanged += (s, e) =>
            {
                // The selected value is written back uncoerced, so supported values must already
                // have the property's type.
                propInfo.SetValue(model, subValue.SelectedValue);
                UpdateValue(true);
            };

            parent.Children.Add(subValue);
        }

        /// <summary>
        /// Add check box editor for a specified property
        /// </summary>
        /// <param name="propInfo">reflection property info</param>
        /// <param name="parent">parent panel of editor control</param>
        /// <param name="nullable">Whether the property value can be null</param>
        /// <param name="model">model object of editor</param>
        private void AddCheckBox(PropertyInfo propInfo, StackPanel parent, bool nullable, object model)
        {
            var subValue = new CheckBox();
            subValue.Margin = new Thickness(0, 10, 0, 0);
            subValue.Content = this.GetDisplayName(propInfo);
            subValue.IsThreeState = nullable;
            // A non-nullable bool unboxes to a bool? as well, so a two-state box shows true or
            // false.
            subValue.IsChecked = (bool?)propInfo.GetValue(model, new object[] { });
            subValue.ToolTip = this.GetDescription(propInfo);

            subValue.Click += (s, e) =>
            {
                // Two-state boxes never produce null, so .Value is safe there. Three-state boxes
                // can store null in a bool? property.
                propInfo.SetValue(model, nullable ? subValue.IsChecked : subValue.IsChecked.Value);
                this.UpdateValue(true);
            };

            parent.Children.Add(subValue);
        }

        /// <summary>
        /// Add text box editor for a specified property
        /// </summary>
        /// <param name="propInfo">reflection property info</param>
        /// <param name="parent">parent panel of editor control</param>
        /// <param name="model">model object of editor</param>
        private void AddTextBox(PropertyInfo propInfo, StackPanel parent, object model)
        {
            var tb = new TextBlock();
            tb.Text = GetDisplayName(propInfo);
            tb.ToolTip = GetDescription(propInfo);
            tb.Margin = new Thickness(0, 10, 0, 0);
            parent.Children.Add(tb);

            var subValue = new TextBox();
            var value = propInfo.GetValue(model, new object[] { });
            if (value != null)
            {
                subValue.Text = value.ToString();
            }
            //double binding eventhandle to keep the value updated in realtime.

            subValue.ToolTip = GetDescription(propInfo);

            // Every keystroke updates the model silently. On losing focus, the same conversion
            // runs with an error message, so invalid text is reported and reverted only then.
            subValue.TextChanged += (s, e) =>
            {
                this.onTextChanged(propInfo, subValue, false, model);
            };
            subValue.LostFocus += (s, e) =>
            {
                this.onTextChanged(propInfo, subValue, true, model);
            };

            parent.Children.Add(subValue);
        }

        private void onTextChanged(PropertyInfo propInfo, TextBox subValue, bool showError, object model)
        {
            object targetValue;
            var type = propInfo.PropertyType;
            // For Nullable<X>, conversion targets X, because Convert.ChangeType cannot convert to
            // a nullable type.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                type = type.GetGenericArguments()[0];
            }

            try
            {
                if (string.IsNullOrEmpty(subValue.Text))
                {
                    // Empty text becomes null. For a non-nullable value-type property, SetValue
                    // then throws and the error path handles it.
                    targetValue = null;
                }
                else
                {
                    // Conversion uses the current culture, so for example "1.5" may fail for a
                    // double where the decimal separator is a comma.
                    targetValue = Convert.ChangeType(subValue.Text, type);
                }
                propInfo.SetValue(model, targetValue);
                this.UpdateValue(true);
            }
            catch (Exception ex)
            {
                if (showError)
                {
                    System.Windows.MessageBox.Show(string.Format("Can not convert \"{0}\" to {1}, \r\n{2}", subValue.Text, type.Name, ex.Message));
                    // After an error, the text box reverts to the last value the model accepted.
                    subValue.Text = this.RestoreValue(propInfo, model);
                }
            }
        }

        private string RestoreValue(PropertyInfo propInfo, object model)
        {
            var value = propInfo.GetValue(model, new object[] { });
            return (value != null ? value.ToString() : "");
        }

        #endregion

        #region mouse events

        private void TitlePanel_MouseLeave(object sender, MouseEventArgs e)
        {
            this.UpdateImage(false);
        }

        private void TitlePanel_MouseEnter(object sender, MouseEventArgs e)
        {
            this.UpdateImage(true);
        }

        private void TitlePanel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A click toggles the panel. The image stays in the active state because the mouse is
            // still over the title.
            this._subPanel.Visibility = (this._subPanel.Visibility == Visibility.Collapsed ? Visibility.Visible : Visibility.Collapsed);
            this.UpdateImage(true);
        }

        private void UpdateImage(bool active)
        {
            if (this._subPanel.Visibility == Visibility.Collapsed)
            {
                this._image.Source = active ? this._imageSourceCollapsedActive : this._imageSourceCollapsed;
            }
            else
            {
                this._image.Source = active ? this._imageSourceVisibleActive : this._imageSourceVisible;
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Collapse this editor (the array editor)
        /// </summary>
        public void CollapseChildren()
        {
            this._subPanel.Visibility = Visibility.Collapsed;
            this.UpdateImage(false);
        }

        /// <summary>
        /// Expand this editor (the array editor)
        /// </summary>
        public void ExpandChildren()
        {
            this._subPanel.Visibility = Visibility.Visible;
            this.UpdateImage(false);
        }

        #endregion
    }
}
