/*
 * Builds a DataTemplate in code by writing XAML text for one editor control and parsing it with
 * XamlReader. The control is bound to the template's data item: Value two-way to
 * Entry.PropertyValue.Value so that edits flow back, Tag to the Entry itself, and DisplayName and
 * Description one-way.
 */
using System.IO;
using System.Windows.Markup;
using System.Text;

namespace Dalveno.ZALVONOR.Editors
{
    /// <summary>
    /// Provide method to create DataTemplate programmingly
    /// </summary>
    public class DataTemplateHelper
    {
        /// <summary>
        /// Create editor datatemplate
        /// </summary>
        /// <param name="controlName">custom editor control name defined in assembly</param>
        /// <param name="clrNamespace">namespace of the custom editor defined in assembly</param>
        /// <param name="assemblyName">assemblly name of the custom editor</param>
        /// <returns></returns>
        public static System.Windows.DataTemplate GetDataTemplate(string controlName, string clrNamespace, string assemblyName)
        {
            var templateXaml = new StringBuilder();

            templateXaml.AppendLine("<DataTemplate>");
            // The named control must exist in clrNamespace and expose Value, DisplayName and
            // Description, because the parser resolves each attribute against it.
            templateXaml.AppendLine("<local:" + controlName + " ");
            templateXaml.AppendLine("Value=\"{Binding Entry.PropertyValue.Value, Mode=TwoWay}\" ");
            templateXaml.AppendLine("Tag=\"{Binding Entry}\" ");
            templateXaml.AppendLine("DisplayName=\"{Binding Entry.DisplayName, Mode=OneWay}\" ");
            templateXaml.AppendLine("Description=\"{Binding Entry.Description, Mode=OneWay}\" />");
            templateXaml.AppendLine("</DataTemplate>");

            using (MemoryStream stream = new System.IO.MemoryStream(Encoding.UTF8.GetBytes(templateXaml.ToString())))
            {
                var pc = new ParserContext();
                pc.XamlTypeMapper = new XamlTypeMapper(new string[0]);
                // Maps the local prefix's clr-namespace to assemblyName so the parser can find the
                // control type in that assembly. The default and x prefixes resolve DataTemplate
                // and the standard XAML names.
                pc.XamlTypeMapper.AddMappingProcessingInstruction("clr-namespace:" + clrNamespace, clrNamespace, assemblyName);
                pc.XmlnsDictionary.Add("", "http://schemas.microsoft.com/winfx/2006/xaml/presentation");
                pc.XmlnsDictionary.Add("x", "http://schemas.microsoft.com/winfx/2006/xaml");
                pc.XmlnsDictionary.Add("local", "clr-namespace:" + clrNamespace);

                return (System.Windows.DataTemplate)System.Windows.Markup.XamlReader.Load(stream, pc);
            }
        }
    }
}
