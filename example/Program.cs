/*
 * A command-line driver that runs one of three jobs, chosen by the first argument and the argument
 * count. The template job finds a screen template factory through Designer, generates into a
 * ScreenTemplateHost, then prints the host's content tree, screen properties, methods and
 * code-behind. The module job prints each exported module's .lsml fragments and the resource
 * strings they refer to. The pivot job loads a CSV into a DataTable, pivots it with C1OlapEngine
 * and prints the output table. Exit codes are 0 on success, 1 for an unknown template and 2 for a
 * usage error.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using C1.Olap;
using Microsoft.LightSwitch.Designers.ScreenTemplates.Model;
using Microsoft.LightSwitch.Model;
using Microsoft.LightSwitch.Model.Storage;

namespace Example
{
    /// <summary>Runs a part's job as the designer would, and prints what it made.</summary>
    public static class Program
    {
        const string Usage =
            "usage: Example.exe template <TemplateName> <Screen> [<Collection> <Entity> <Field,Field...> [<Parameter,Parameter...>]]\n" +
            "       Example.exe module\n" +
            "       Example.exe pivot <file.csv> <RowField,RowField...> <ColumnField,ColumnField...> <ValueField>";

        public static int Main(string[] args)
        {
            // The three counts are: template name and screen only (3); the same plus collection,
            // entity and fields (6); and those plus parameters (7).
            if ((args.Length == 3 || args.Length == 6 || args.Length == 7) && args[0] == "template")
            {
                return RunTemplate(args);
            }
            if (args.Length == 1 && args[0] == "module")
            {
                return ListModules();
            }
            if (args.Length == 5 && args[0] == "pivot")
            {
                return Pivot(args);
            }
            Console.Error.WriteLine(Usage);
            Console.Error.WriteLine("templates: " + string.Join(", ", Designer.Exports<IScreenTemplateFactory>().Select(e => e.Metadata["TemplateName"])));
            return 2;
        }

        static int RunTemplate(string[] args)
        {
            var factory = Designer.FindTemplateFactory(args[1]);
            if (factory == null)
            {
                Console.Error.WriteLine("No screen template is named " + args[1]);
                return 1;
            }
            // Example: "template T Orders OrderSet Order Id,Total" has 6 args, so fields are
            // ["Id","Total"] and parameters are null.
            var host = args.Length > 3
                ? new ScreenTemplateHost(args[2], args[3], args[4], Split(args[5]), args.Length > 6 ? Split(args[6]) : null)
                : new ScreenTemplateHost(args[2]);
            // Generate fills the host, so all the printing below must come after it.
            factory.CreateScreenTemplate().Generate(host);

            PrintItem(host, host.RootContentItem, "");
            Console.WriteLine("Screen properties: " + string.Join(", ", host.Screen.Properties.Select(Describe)));
            Console.WriteLine("Screen methods: " + string.Join(", ", host.ScreenMethods));
            Console.WriteLine("Code-behind:");
            host.CodeBehind.ForEach(Console.WriteLine);
            return 0;
        }

        /// <summary>Each module's model fragments, with the text of every resource key that they refer to.</summary>
        static int ListModules()
        {
            foreach (var export in Designer.Exports<IModuleDefinitionLoader>())
            {
                var loader = export.Value;
                // Zip pairs these names with the loader's streams by position and stops at the
                // shorter sequence. The labels are right only if LoadModelFragments yields the
                // fragments in manifest resource order.
                var names = loader.GetType().Assembly.GetManifestResourceNames().Where(n => n.EndsWith(".lsml", StringComparison.Ordinal));
                Console.WriteLine("Module " + export.Metadata["ModuleName"]);
                foreach (var fragment in names.Zip(loader.LoadModelFragments(), (name, stream) => new { name, stream }))
                {
                    Console.WriteLine("  Fragment " + fragment.name);
                    using (var reader = new StreamReader(fragment.stream))
                    {
                        // Finds each $(Key) token, so "$(Title)" gives "Title"; Distinct prints
                        // each key once per fragment.
                        var keys = Regex.Matches(reader.ReadToEnd(), @"\$\((\w+)\)").Cast<Match>().Select(m => m.Groups[1].Value).Distinct();
                        foreach (var key in keys)
                        {
                            Console.WriteLine("    " + key + " = " + loader.GetModelResourceManager().GetString(key));
                        }
                    }
                }
            }
            return 0;
        }

        /// <summary>Pivots a CSV file with the engine and prints the output view, a row per line.</summary>
        static int Pivot(string[] args)
        {
            var engine = new C1OlapEngine();
            engine.DataSource = LoadCsv(args[1]).DefaultView;
            engine.BeginUpdate();
            engine.ShowKeyColumns = true;
            // The Add(string) overload throws ArgumentException for a name that is not a field of
            // the engine, so a misspelt CSV column fails here.
            Array.ForEach(Split(args[2]), engine.RowFields.Add);
            Array.ForEach(Split(args[3]), engine.ColumnFields.Add);
            engine.ValueFields.Add(args[4]);
            engine.EndUpdate();

            Console.WriteLine(engine.GetViewTitle());
            var columns = engine.OlapTable.Columns.Cast<DataColumn>().ToList();
            Console.WriteLine(string.Join("\t", columns.Select(c => c.ColumnName)));
            foreach (DataRow row in engine.OlapTable.Rows)
            {
                // A row key with fewer values than there are row fields is a subtotal, and one
                // with no values is the grand total.
                var totaled = engine.GetOlapKey(row).Values.Length;
                // The first output columns hold the row keys, because ShowKeyColumns is set. The
                // column just past the key's values is labelled "Total". With rows Region,City:
                // key ["East"] gives totaled 1, so City shows "Total". Key [] labels Region. Key
                // ["East","Boston"] gives 2, which is not below 2, so no label is added.
                Console.WriteLine(string.Join("\t", columns.Select((c, i) => i == totaled && i < engine.RowFields.Count ? "Total" : Convert.ToString(row[c], CultureInfo.InvariantCulture))));
            }
            return 0;
        }

        /// <summary>A CSV file with a header line; a column whose values are all numbers holds doubles.</summary>
        static DataTable LoadCsv(string path)
        {
            // Blank lines are dropped, and each remaining line is split on every comma with its
            // values trimmed. lines[0] is the header, so a file with no nonblank line throws here.
            var lines = File.ReadAllLines(path).Where(l => l.Trim().Length > 0).Select(l => l.Split(',').Select(v => v.Trim()).ToArray()).ToList();
            var table = new DataTable();
            double number;
            foreach (var name in lines[0])
            {
                var index = table.Columns.Count;
                // index is the position of the column being added. With no data lines, All is
                // true, so every column becomes double.
                var numeric = lines.Skip(1).All(l => double.TryParse(l[index], NumberStyles.Float, CultureInfo.InvariantCulture, out number));
                table.Columns.Add(name, numeric ? typeof(double) : typeof(string));
            }
            foreach (var line in lines.Skip(1))
            {
                // Values in double columns already passed TryParse, so Parse succeeds on them.
                table.Rows.Add(line.Select((v, i) => table.Columns[i].DataType == typeof(double) ? (object)double.Parse(v, CultureInfo.InvariantCulture) : v).ToArray());
            }
            return table;
        }

        static string[] Split(string list)
        {
            // Empty entries are dropped, so "a,,b," gives ["a","b"].
            return list.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }

        static string Describe(ScreenPropertyBase property)
        {
            var collection = property as ScreenCollectionProperty;
            if (collection != null)
            {
                return property.Name + (collection.DisablePaging ? " (no paging)" : " (page size " + collection.PageSize + ")");
            }
            // Any property that is not a collection must be a ScreenProperty, or the cast throws
            // InvalidCastException.
            return property.Name + " (" + ((ScreenProperty)property).PropertyType + ")";
        }

        /// <summary>
        /// Prints one item, then recurses with two more spaces of indent: command items first, then
        /// child items. The host dictionaries add the data source and view when they hold the item.
        /// Control property values and property sources are printed on lines marked "  | ".
        /// </summary>
        static void PrintItem(ScreenTemplateHost host, ContentItem item, string indent)
        {
            var line = indent + item.Name + " (" + item.Kind + ")";
            var displayName = item.Attributes.OfType<DisplayName>().FirstOrDefault();
            if (displayName != null) line += " \"" + displayName.Value + "\"";
            if (item.DataType != null) line += " of " + item.DataType;
            if (host.DataSources.ContainsKey(item)) line += " <- " + host.DataSources[item].Name;
            if (host.Views.ContainsKey(item)) line += " shown as " + host.Views[item];
            if (item.IsHidden) line += " hidden";
            Console.WriteLine(line);
            if (host.ControlPropertyValues.ContainsKey(item))
            {
                foreach (var value in host.ControlPropertyValues[item])
                {
                    Console.WriteLine(indent + "  | " + value.Key + " = " + value.Value);
                }
            }
            foreach (var source in item.PropertySources)
            {
                Console.WriteLine(indent + "  | " + source);
            }
            foreach (var command in item.CommandItems)
            {
                PrintItem(host, command, indent + "  ");
            }
            foreach (var child in item.ChildContentItems)
            {
                PrintItem(host, child, indent + "  ");
            }
        }
    }
}
