// Stand-in for the screen template API of the LightSwitch designer
// (Microsoft.LightSwitch.Designers.ScreenTemplates.Model, Microsoft.LightSwitch.DesignTime): the
// template, factory and host contracts and the export attributes. Only the members that the parts call.
using System;
using System.Collections.Generic;
using System.Management;
using Microsoft.LightSwitch.Model;
using Microsoft.LightSwitch.Model.Storage;

namespace Microsoft.LightSwitch.Designers.ScreenTemplates.Model
{
    public enum RootDataSourceType
    {
        None,
        Collection,
        SingleCollection,
        CollectionScreenParameters,
    }

    public interface IScreenTemplate
    {
        void Generate(IScreenTemplateHost host);
    }

    /// <summary>What the designer shows of a template in its "Add New Screen" dialog.</summary>
    public interface IScreenTemplateMetadata
    {
        string Description { get; }
        string DisplayName { get; }
        Uri PreviewImage { get; }
        RootDataSourceType RootDataSource { get; }
        string ScreenNameFormat { get; }
        Uri SmallIcon { get; }
        bool SupportsChildCollections { get; }
        string TemplateName { get; }
    }

    /// <summary>Exported through MEF; the designer asks it for a template each time a screen is made.</summary>
    public interface IScreenTemplateFactory
    {
        IScreenTemplate CreateScreenTemplate();
    }

    /// <summary>The screen under construction, as the designer hands it to a template.</summary>
    public interface IScreenTemplateHost
    {
        string ScreenName { get; }
        Screen Screen { get; }
        ContentItem RootContentItem { get; }
        ContentItem ScreenLayoutContentItem { get; }
        ContentItem ScreenDialogPagesContentItem { get; }
        ScreenPropertyBase PrimaryDataSourceProperty { get; }
        IEnumerable<ScreenPropertyBase> PrimaryDataSourceParameterProperties { get; }
        CodeLanguage ScreenCodeBehindLanguage { get; }

        ContentItem AddContentItem(ContentItem parent, string name, ContentItemKind kind);
        ContentItem AddContentItem(ContentItem parent, string name, ScreenPropertyBase dataSource);
        string MakeUniqueLegalNameForContentItem(string name);
        void SetContentItemView(ContentItem contentItem, string viewId);
        void SetControlPropertyValue(ContentItem contentItem, string controlId, string propertyName, string value);
        void ExpandContentItem(ContentItem contentItem);
        void ResolveContentItems();

        void AddScreenCodeBehind(string code);
        void AddScreenMethod(string name);
        void AddScreenProperty(string typeName, string name);

        object FindGlobalModelItem(string id);
        CallExpression CreateCallExpression(string member);
        ChainExpression CreateChainExpression(Expression link);
        ArgumentExpression CreateArgumentExpression(string name);
        ConstantExpression CreateConstantExpression(IDataType type, string value);
    }

    /// <summary>The id of the template that a factory makes.</summary>
    [System.ComponentModel.Composition.MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TemplateAttribute : Attribute
    {
        public TemplateAttribute(string templateName)
        {
            TemplateName = templateName;
        }

        public string TemplateName { get; private set; }
    }
}

namespace Microsoft.LightSwitch.DesignTime
{
    /// <summary>The client platform that an export is for, such as "MobileWeb".</summary>
    [System.ComponentModel.Composition.MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TargetPlatformAttribute : Attribute
    {
        public TargetPlatformAttribute(string targetPlatform)
        {
            TargetPlatform = targetPlatform;
        }

        public string TargetPlatform { get; private set; }
    }
}
