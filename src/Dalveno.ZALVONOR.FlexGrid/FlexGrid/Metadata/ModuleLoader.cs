/*
 * Supplies this module's model definition through MEF: the class is exported as a module
 * definition loader, hands back the module's resource manager for model text, and opens one stream
 * for each embedded resource whose name ends in .lsml.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Reflection;
using System.Resources;
using System.Linq.Expressions;
using Microsoft.LightSwitch.Model;
using Dalveno.ZALVONOR.FlexGrid.Resources;

namespace Dalveno.ZALVONOR.FlexGrid.Metadata
{
    [ModuleDefinitionLoader("Dalveno.ZALVONOR.FlexGrid")]
    [Export(typeof(IModuleDefinitionLoader))]
    internal class ModuleLoader : IModuleDefinitionLoader
    {
        ResourceManager IModuleDefinitionLoader.GetModelResourceManager()
        {
            return ModuleResources.ResourceManager;
        }

        IEnumerable<Stream> IModuleDefinitionLoader.LoadModelFragments()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            IList<Stream> manifestResourceStreams = new List<Stream>();
            foreach (string manifestResourceName in assembly.GetManifestResourceNames())
            {
                // Ordinal comparison is case-sensitive, so a resource named with ".LSML" is
                // skipped.
                if (manifestResourceName.EndsWith(".lsml", StringComparison.Ordinal))
                {
                    // Streams are returned still open, so disposing them falls to the caller.
                    manifestResourceStreams.Add(assembly.GetManifestResourceStream(manifestResourceName));
                }
            }
            return manifestResourceStreams;
        }
    }
}
