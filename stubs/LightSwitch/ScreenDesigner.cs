// Stand-in for the screen designer's view models (Microsoft.LightSwitch.Designers.ScreenDesigner.*,
// Microsoft.LightSwitch.DesignTime.AppExplorer): what a property editor reaches from its entry, the
// content item being edited and the project's data sources. Only the members that the parts call.
using System.Collections.Generic;
using Microsoft.LightSwitch.Designers.PropertyPages;
using Microsoft.LightSwitch.Designers.ScreenDesigner.Definition.DesignerModels;
using Microsoft.LightSwitch.DesignTime.AppExplorer;
using Microsoft.LightSwitch.Model;

namespace Microsoft.LightSwitch.Designers.ScreenDesigner.Definition.PropertyPages
{
    /// <summary>A control property of a content item on the screen designer.</summary>
    public interface IContentItemControlSpecificPropertyValue : IPropertyValue
    {
        /// <summary>The screen's view model; its ToString is the screen name.</summary>
        IScreenDesignerViewModel DesignerViewModel { get; }
        IContentItemViewModel ContentItem { get; }
    }

    public interface IContentItemScreenDesignerPropertyValue<T> : IPropertyValue
    {
        IContentItemViewModel ContentItem { get; }
    }
}

namespace Microsoft.LightSwitch.Designers.ScreenDesigner.Definition.DesignerModels
{
    /// <summary>A content item as the screen designer shows it.</summary>
    public interface IContentItemViewModel : IContentItemDefinition
    {
        string Name { get; }
        string BindingString { get; }
        IContentItemViewModel ParentViewModel { get; }
    }

    public interface IBaseDesignerViewModel
    {
        IScreenDesignerViewModel DesignerViewModel { get; }
    }

    public interface IScreenDesignerViewModel
    {
        IScreenApplicationItemCategory ScreenApplicationItemCategory { get; }
    }
}

namespace Microsoft.LightSwitch.DesignTime.AppExplorer
{
    public interface IScreenApplicationItemCategory
    {
        IScopedApplicationItemsProvider ScopedApplicationItemsProvider { get; }
    }

    /// <summary>The application items of the current project, by category ("Data" holds the tables).</summary>
    public interface IScopedApplicationItemsProvider
    {
        IEnumerable<IApplicationItemCategory> InitializedCategories { get; }
    }

    public interface IApplicationItemCategory
    {
        string Name { get; }
        IEnumerable<IApplicationItem> Items { get; }
    }

    public interface IApplicationItem
    {
        string Name { get; }
    }
}
