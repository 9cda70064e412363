// Stand-in for the designer's resource service (Microsoft.LightSwitch.BaseServices.ResourceService):
// the image provider contract that the parts export. Only the members that the parts call.
using System;
using System.Globalization;

namespace Microsoft.LightSwitch.BaseServices.ResourceService
{
    public interface IResourceProvider
    {
        object GetResource(string resourceId, CultureInfo cultureInfo);
    }

    /// <summary>The id of the resources that a provider serves.</summary>
    [System.ComponentModel.Composition.MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ResourceProviderAttribute : Attribute
    {
        public ResourceProviderAttribute(string resourceProviderName)
        {
            ResourceProviderName = resourceProviderName;
        }

        public string ResourceProviderName { get; private set; }
    }
}
