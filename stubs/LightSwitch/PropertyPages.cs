// Stand-in for the LightSwitch designer's property sheet API (Microsoft.LightSwitch.Designers.PropertyPages.*):
// the property entries that the designer hands to an editor, and the editor and provider contracts
// that the parts export. Only the members that the parts call.
using System;
using System.Windows;

namespace Microsoft.LightSwitch.Designers.PropertyPages
{
    /// <summary>The value of one property on the designer's property sheet.</summary>
    public interface IPropertyValue
    {
        object Value { get; set; }
    }

    /// <summary>One row of the property sheet.</summary>
    public interface IPropertyEntry
    {
        string PropertyName { get; }
        string DisplayName { get; }
        string Description { get; }
        string PropertyValueEditorName { get; }
        IPropertyValue PropertyValue { get; }
    }
}

namespace Microsoft.LightSwitch.Designers.PropertyPages.UI
{
    /// <summary>Supplies the WPF template that the property sheet shows for a property.</summary>
    public interface IPropertyValueEditor
    {
        object Context { get; }
        DataTemplate GetEditorTemplate(IPropertyEntry entry);
    }

    /// <summary>Exported through MEF; the designer asks it for the editor of a property.</summary>
    public interface IPropertyValueEditorProvider
    {
        IPropertyValueEditor GetEditor(IPropertyEntry entry);
    }

    /// <summary>The editor name that a property's definition asks for.</summary>
    [System.ComponentModel.Composition.MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PropertyValueEditorNameAttribute : Attribute
    {
        public PropertyValueEditorNameAttribute(string name)
        {
            PropertyValueEditorName = name;
        }

        public string PropertyValueEditorName { get; private set; }
    }

    /// <summary>The type of the property values that the editor edits.</summary>
    [System.ComponentModel.Composition.MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PropertyValueEditorTypeAttribute : Attribute
    {
        public PropertyValueEditorTypeAttribute(string typeName)
        {
            PropertyValueEditorType = typeName;
        }

        public string PropertyValueEditorType { get; private set; }
    }
}

namespace Microsoft.LightSwitch.Designers.PropertyPages.ViewModel
{
    /// <summary>The data context of an editor template: the entry and the editor's Context.</summary>
    public interface IBindablePropertyEntry
    {
        IPropertyEntry Entry { get; }
        object EditorContext { get; }
    }
}
