/*
 * Loads each design assembly by name and reads every non-public static string property of its
 * CodeTemplates class by reflection. It then checks that each template formats with the arguments
 * its callers pass. The render header is formatted first and is the prefix that widget and grid
 * templates must begin with, so a change to its wording must be matched in each of them.
 */
using System;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Tests
{
    /// <summary>The script templates of TELMEVAN.LightSwitch.Design and Dalveno.LightSwitch.Design, read through each part's CodeTemplates class.</summary>
    public class CodeTemplateTests
    {
        [Theory]
        [InlineData("TELMEVAN.LightSwitch.Design", "TELMEVAN.LightSwitch.Resources.CodeTemplates")]
        [InlineData("Dalveno.LightSwitch.Design", "Dalveno.LightSwitch.Resources.CodeTemplates")]
        public void EveryTemplateFormatsWithTheArgumentsItsCallersPass(string part, string className)
        {
            // Properties of other types are dropped by the PropertyType filter. Template names
            // become dictionary keys, so a renamed template makes the lookups below throw
            // KeyNotFoundException.
            var templates = Assembly.Load(part).GetType(className).GetProperties(BindingFlags.NonPublic | BindingFlags.Static)
                .Where(p => p.PropertyType == typeof(string))
                .ToDictionary(p => p.Name, p => (string)p.GetValue(null));

            // Placeholder {0} takes the screen name and {1} the widget name.
            var render = string.Format(templates["render"], "Screen1", "Widget1");
            Assert.Equal("myapp.Screen1.Widget1_render = function (element, contentItem) {", render);
            Assert.EndsWith(" 4.0.20192.71", string.Format(templates["preamble"], "4.0.20192.71"));
            Assert.StartsWith("/// <reference path=", templates["reference"]);
            // The three templates checked above are skipped, and every other template is checked
            // by its key. A new template therefore falls into the default case and must begin with
            // the render header.
            foreach (var template in templates.Where(t => t.Key != "render" && t.Key != "preamble" && t.Key != "reference"))
            {
                switch (template.Key)
                {
                    case "ScreenLauncher":
                        Assert.StartsWith("myapp.Screen1.created = ", string.Format(template.Value, "Screen1"));
                        break;
                    // Grid screens take a third argument, the collection name, which must appear
                    // as screen.<collection>. in the formatted script.
                    case "EditableGridScreen":
                    case "PagingGridScreen":
                        var grid = string.Format(template.Value, "Screen1", "Widget1", "Orders");
                        Assert.StartsWith(render, grid);
                        Assert.Contains("screen.Orders.", grid);
                        break;
                    // OlapScreen takes two arguments, and its script must find the widget's
                    // content item by the name passed as {1}.
                    case "OlapScreen":
                        Assert.Contains("screen.findContentItem(\"Widget1\")", string.Format(template.Value, "Screen1", "Widget1"));
                        break;
                    default:
                        // The widget hook adds no second function where it finds the render header.
                        Assert.StartsWith(render, string.Format(template.Value, "Screen1", "Widget1"));
                        break;
                }
            }
        }
    }
}
