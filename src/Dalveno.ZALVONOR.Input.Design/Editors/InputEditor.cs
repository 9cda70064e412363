/*
 * Supplies the designer's property editor for an input widget's settings. A provider exported
 * through MEF hands out InputEditor, whose template hosts InputPropertyEditor. That editor keeps
 * the current settings object and its concrete type, and fills the control-type list from the
 * bound property's type name. When a control is chosen it rebuilds one field per property, and it
 * converts between the object and stored JSON by calling JsonHelper's generic methods through
 * reflection. The type is resolved from the InputControl name, so the saved text decides which
 * subclass is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Microsoft.LightSwitch.Designers.PropertyPages;
using Microsoft.LightSwitch.Designers.PropertyPages.UI;
using Dalveno.ZALVONOR.Input;

namespace Dalveno.ZALVONOR.Editors
{
    /// <summary>
    /// Registers the provider for string-valued properties under the InputEditor name. MEF finds it
    /// through the Export attribute.
    /// </summary>
    [PropertyValueEditorType("System.String")]
    [PropertyValueEditorName("Dalveno.ZALVONOR.Editors:@InputEditor")]
    [Export(typeof(IPropertyValueEditorProvider))]
    internal class InputEditorProvider : IPropertyValueEditorProvider
    {
        public IPropertyValueEditor GetEditor(IPropertyEntry entry)
        {
            // A new editor is returned for every entry, and the entry is not inspected.
            return new InputEditor();
        }
    }

    internal class InputEditor : IPropertyValueEditor
    {
        public object Context
        {
            get { return null; }
        }

        public DataTemplate GetEditorTemplate(IPropertyEntry entry)
        {
            // Looks up the template keyed InputPropertyEditor, passing this assembly's simple
            // name.
            return DataTemplateHelper.GetDataTemplate("InputPropertyEditor", "Dalveno.ZALVONOR.Editors", GetType().Assembly.GetName().Name);
        }
    }

    public class InputPropertyEditor: MultiControlsEditor<InputBase>
    {
        /// <summary>
        /// _model and _type are kept together. A null _type means nothing has been chosen or
        /// restored yet, which both UpdateControlType and GetJsonString test.
        /// </summary>
        InputBase _model;
        Type _type;

        protected override void UpdateControlType(string type)
        {
            // Each item is an anonymous object with value and text members, bound below through
            // SelectedValuePath and DisplayMemberPath.
            List<object> list = new List<object>();
            switch (type)
            {
                // Every numeric type name, with or without the ? suffix, gets InputNumber as its
                // only option.
                case "Byte":
                case "Byte?":
                case "Decimal":
                case "Decimal?":
                case "Double":
                case "Double?":
                case "Int16":
                case "Int16?":
                case "Int32":
                case "Int32?":
                case "Int64":
                case "Int64?":
                case "SByte":
                case "SByte?":
                case "Single":
                case "Single?":
                    list.Add(new { value = "InputNumber", text = "InputNumber" });
                    break;
                case "Date":
                case "Date?":
                    list.Add(new { value = "Calendar", text = "Calendar" });
                    list.Add(new { value = "InputDate", text = "InputDate" });
                    break;
                case "DateTime":
                case "DateTime?":
                    list.Add(new { value = "Calendar", text = "Calendar" });
                    list.Add(new { value = "InputDate", text = "InputDate" });
                    list.Add(new { value = "InputTime", text = "InputTime" });
                    break;
                // Any other name, such as String, gets the three text-based controls. InputNumber
                // is then absent from the list even though it is the base default.
                default:
                    list.Add(new { value = "ColorPicker", text = "ColorPicker" });
                    list.Add(new { value = "InputColor", text = "InputColor" });
                    list.Add(new { value = "InputMask", text = "InputMask" });
                    break;
            }
            ControlTypeSelector.ItemsSource = list;
            ControlTypeSelector.SelectedValuePath = "value";
            ControlTypeSelector.DisplayMemberPath = "text";

            // With nothing chosen yet, the first entry is selected, for example Calendar for
            // DateTime. Otherwise the saved control is selected again.
            if (_type == null)
                ControlTypeSelector.SelectedIndex = 0;
            else
                ControlTypeSelector.SelectedValue = _model.InputControl;
        }

        protected override string GetJsonString()
        {
            if (_type == null) return string.Empty;
            // If InputControl no longer names _type, it is rewritten from _type before
            // serializing, so the stored name is taken from the type actually written.
            if (GetControlType(_model.InputControl) != _type)
                _model.InputControl = GetControlTypeName(_type);
            // JsonHelper's methods are generic, so the closed method for the runtime type is built
            // here. The concrete type then decides which members are written.
            var method = typeof(JsonHelper).GetMethod("GetJsonString", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
            method = method.MakeGenericMethod(_type);
            return method.Invoke(null, new object[] { _model }) as string;
        }

        protected override object RestoreStateFromJson(string jsonString)
        {
            if (_type == null)
            {
                // The first pass reads the text only as InputBase to learn InputControl, for
                // example InputTime. That name picks the subclass for the second pass.
                var jsonObj = base.RestoreStateFromJson(jsonString) as InputBase;
                _type = GetControlType(jsonObj.InputControl);
            }
            var method = typeof(JsonHelper).GetMethod("RestoreStateFromJson", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
            method = method.MakeGenericMethod(_type);
            var result = method.Invoke(null, new object[] { jsonString });
            // _model becomes null if the result is not an InputBase.
            _model = result as InputBase;
            return result;
        }

        private Type GetControlType(string control)
        {
            // Type.GetType without an assembly name searches only the calling assembly and
            // mscorlib, so only classes in this assembly resolve. An unknown name returns null.
            return Type.GetType("Dalveno.ZALVONOR.Editors." + control);
        }

        protected override void CreateControlEditors(string control)
        {
            _type = GetControlType(control);
            // The model is replaced only when the control changes, so choosing the same control
            // again keeps the values already entered. A new default object is passed on through
            // UpdateValue(true).
            if (_model == null || _model.InputControl != control)
            {
                _model = Activator.CreateInstance(_type) as InputBase;
                _model.InputControl = control;
                UpdateValue(true);
            }
            // Children beyond OriginalPanelChildrenCount belong to the previous control. Removing
            // them keeps the leading fixed children and avoids duplicate fields.
            if (ContentPanel.Children.Count > OriginalPanelChildrenCount)
                ContentPanel.Children.RemoveRange(OriginalPanelChildrenCount, ContentPanel.Children.Count - OriginalPanelChildrenCount);
            var properties = _type.GetProperties().ToList();
            // GetProperties includes the inherited InputControl, and sorting by name fixes the
            // field order. For example, InputMask gives Disabled, InputControl, Mask, Placeholder,
            // PromptChar.
            properties.Sort((p1, p2) => p1.Name.CompareTo(p2.Name));
            CreateChildrenControls(properties, _model, ContentPanel);
        }
    }
}
