// Stand-in for the LightSwitch model API (Microsoft.LightSwitch.Model): data types, content item
// definitions and the module definition loader contract. Only the members that the parts call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Resources;

namespace Microsoft.LightSwitch.Model
{
    public interface IDataType
    {
        string Id { get; }
        string Name { get; }
        IEnumerable<IDataTypePropertyDefinition> Properties { get; }
    }

    public interface IDataTypePropertyDefinition
    {
        string Name { get; }
        IDataType PropertyType { get; }
    }

    /// <summary>A collection type.</summary>
    public interface ISequenceType : IDataType
    {
        IDataType ElementType { get; }
    }

    public interface IContentItemDefinition
    {
        IDataType DataType { get; }
    }

    /// <summary>Exported through MEF by a module: its model fragments (.lsml) and their strings.</summary>
    public interface IModuleDefinitionLoader
    {
        ResourceManager GetModelResourceManager();
        IEnumerable<Stream> LoadModelFragments();
    }

    /// <summary>The name of the module that a loader loads.</summary>
    [System.ComponentModel.Composition.MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ModuleDefinitionLoaderAttribute : Attribute
    {
        public ModuleDefinitionLoaderAttribute(string moduleName)
        {
            ModuleName = moduleName;
        }

        public string ModuleName { get; private set; }
    }
}
