/*
 * Finds the module loader exported under the name Dalveno.ZALVONOR.FlexGrid and loads its single
 * model fragment as XML. It checks the collection control, the property editors the fragment
 * names, and that every $(key) placeholder matches an entry of the module's invariant resources.
 */
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Example;
using Microsoft.LightSwitch.Model;
using Xunit;

namespace Tests
{
    /// <summary>The grid module's loader, found among the parts' exports as the designer finds it.</summary>
    public class ModuleLoaderTests
    {
        [Fact]
        public void GridModuleHandsOnItsFragmentWhoseKeysAllResolve()
        {
            // Single throws if no export, or more than one, carries that module name.
            var loader = Designer.Exports<IModuleDefinitionLoader>()
                .Single(e => (string)e.Metadata["ModuleName"] == "Dalveno.ZALVONOR.FlexGrid").Value;

            var fragment = XDocument.Load(loader.LoadModelFragments().Single());
            var ns = fragment.Root.Name.Namespace;
            var grid = fragment.Root.Elements(ns + "Control").Single(c => (string)c.Attribute("Name") == "CollectionCustomControl");
            Assert.Contains(grid.Descendants(ns + "ControlProperty"), p => (string)p.Attribute("Name") == "isReadOnly");
            var editors = fragment.Descendants().Select(e => (string)e.Attribute("Editor")).Where(e => e != null);
            // Equal also compares order, so the editors must appear in this document order.
            Assert.Equal(new[] { "Dalveno.LightSwitch:@LicenseActivator", "Dalveno.ZALVONOR.Editors:@FlexGridHook", "Dalveno.ZALVONOR.Editors:@GroupDescriptionsEditor" }, editors);

            // A key is gathered once for each time its placeholder occurs, repeats included.
            var keys = Regex.Matches(fragment.ToString(), @"\$\((\w+)\)").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
            var strings = loader.GetModelResourceManager().GetResourceSet(CultureInfo.InvariantCulture, true, true)
                .Cast<DictionaryEntry>().ToDictionary(e => (string)e.Key, e => (string)e.Value);
            // Comparing the sorted lists means each resource key must occur exactly once in the
            // fragment, and every placeholder must have a resource entry.
            Assert.Equal(strings.Keys.OrderBy(k => k), keys.OrderBy(k => k));
            Assert.All(keys, k => Assert.False(string.IsNullOrWhiteSpace(strings[k])));
        }
    }
}
