/*
 * Builds the activator editor's nested EditCommand by reflection around a minimal property entry.
 * It checks the licence status the command reports, both when it is created and after it runs. The
 * entry is its own property value, so any write by the command would show up in Value.
 */
using System.Windows.Input;
using Dalveno.ZALVONOR.Editors;
using Microsoft.LightSwitch.Designers.PropertyPages;
using Xunit;

namespace Tests
{
    /// <summary>The licence check of the activator editor, behind the licensing stand-in that always refuses.</summary>
    public class LicenseActivatorTests
    {
        /// <summary>
        /// Implements both interfaces so that PropertyValue returns this same object, whose Value
        /// the test inspects.
        /// </summary>
        class Entry : IPropertyEntry, IPropertyValue
        {
            public object Value { get; set; }
            public string PropertyName { get { return "Dalveno.ZALVONOR.FlexGrid:C1LicenseProperty"; } }
            public string DisplayName { get { return "License"; } }
            public string Description { get { return ""; } }
            public string PropertyValueEditorName { get { return "TELMEVAN.LightSwitch:@LicenseActivator"; } }
            public IPropertyValue PropertyValue { get { return this; } }
        }

        [Fact]
        public void CheckEndsExpiredNotInstalledAndWritesNothing()
        {
            var type = typeof(JsonHelper).Assembly.GetType("Dalveno.ZALVONOR.Editors.LicenseActivator+EditCommand");
            var entry = new Entry();

            // The status is already set when the constructor returns, before any call on the
            // command.
            var command = System.Activator.CreateInstance(type, entry);
            Assert.Equal("Expired", type.GetProperty("Status").GetValue(command).ToString());
            Assert.False((bool)type.GetProperty("Installed").GetValue(command));
            Assert.Null(entry.Value);

            // The link shows the about box, then checks again.
            ((ICommand)command).Execute(null);
            // Running the command leaves the status unchanged, and Value stays null.
            Assert.Equal("Expired", type.GetProperty("Status").GetValue(command).ToString());
            Assert.Null(entry.Value);
        }
    }
}
