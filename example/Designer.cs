using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;
using Microsoft.LightSwitch.Designers.ScreenTemplates.Model;

namespace Example
{
    /// <summary>
    /// Finds the parts' MEF exports as the designer does: it catalogs the extension assemblies
    /// beside this program. A part's types that derive from WPF can't load under Mono, so each
    /// assembly is cataloged with the types that did load.
    /// </summary>
    public static class Designer
    {
        static readonly string[] Parts =
        {
            "Dalveno.ZALVONOR.FlexGrid.Design", "Dalveno.ZALVONOR.FlexGrid", "Dalveno.LightSwitch.Design",
        };

        /// <summary>
        /// The exports of contract <typeparamref name="T"/>, with their metadata. Only the types that
        /// implement the contract are cataloged: MEF reads all members of a cataloged type, and a
        /// member that names a WPF type can't be read under Mono.
        /// </summary>
        public static IEnumerable<Lazy<T, IDictionary<string, object>>> Exports<T>()
        {
            var types = Parts.SelectMany(p => LoadedTypes(Assembly.Load(p)))
                .Where(Implements<T>);
            return new CompositionContainer(new TypeCatalog(types)).GetExports<T, IDictionary<string, object>>();
        }

        /// <summary>The factory exported for the template named <paramref name="templateName"/>, or null.</summary>
        public static IScreenTemplateFactory FindTemplateFactory(string templateName)
        {
            return Exports<IScreenTemplateFactory>()
                .Where(e => (string)e.Metadata["TemplateName"] == templateName)
                .Select(e => e.Value)
                .FirstOrDefault();
        }

        /// <summary>Mono lists some types that it then can't load, such as closures of a WPF control.</summary>
        static bool Implements<T>(Type type)
        {
            try
            {
                return typeof(T).IsAssignableFrom(type);
            }
            catch (TypeLoadException)
            {
                return false;
            }
        }

        static IEnumerable<Type> LoadedTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null);
            }
        }
    }
}
