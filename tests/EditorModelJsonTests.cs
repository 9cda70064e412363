/*
 * Writes editor models with JsonHelper.GetJsonString and reads them back with
 * RestoreStateFromJson. It checks the JSON's property names and that a model read back writes
 * exactly the same text. Input models are handled by reflection, because their concrete type is
 * known only at run time, from the control name stored in the JSON.
 */
using System;
using Dalveno.ZALVONOR.Editors;
using Xunit;

namespace Tests
{
    /// <summary>The JSON that the property editors store for their models, written and read through JsonHelper.</summary>
    public class EditorModelJsonTests
    {
        [Fact]
        public void AxisXModelIsNullAtItsDefaultsAndRoundTripsOnceChanged()
        {
            // A model left at its defaults writes null rather than an empty object, so a caller
            // must treat null as no stored state. Changing even one flag gives a string.
            Assert.Null(JsonHelper.GetJsonString(new AxisXModel()));
            Assert.NotNull(JsonHelper.GetJsonString(new AxisXModel { Reversed = true }));
            Assert.NotNull(JsonHelper.GetJsonString(new AxisXModel { MajorGrid = true }));

            var model = new AxisXModel { Title = "Sales", Max = 10, Position = "Top" };
            var json = JsonHelper.GetJsonString(model);

            // Properties are written with camel-case names, so the PascalCase property name must
            // not appear in the text.
            Assert.Contains("\"title\":\"Sales\"", json);
            Assert.Contains("\"position\":\"Top\"", json);
            Assert.DoesNotContain("Title", json);
            var read = JsonHelper.RestoreStateFromJson<AxisXModel>(json);
            Assert.Equal("Sales", read.Title);
            Assert.Equal(10f, read.Max);
            Assert.Equal("Top", read.Position);
            Assert.Equal("axisX", read.Name);
            // Writing, reading and writing again must give identical text, so any value that
            // changes on reading breaks this check.
            Assert.Equal(json, JsonHelper.GetJsonString(read));
        }

        /// <summary>
        /// As the input editor reads a value: first as the base model, for the name of its control,
        /// then as the class of that name.
        /// </summary>
        [Theory]
        [InlineData("Calendar")]
        [InlineData("ColorPicker")]
        [InlineData("InputColor")]
        [InlineData("InputDate")]
        [InlineData("InputMask")]
        [InlineData("InputNumber")]
        [InlineData("InputTime")]
        public void InputModelIsReadBackAsItsControlType(string control)
        {
            var type = typeof(InputBase).Assembly.GetType("Dalveno.ZALVONOR.Editors." + control);
            var model = (InputBase)Activator.CreateInstance(type);
            model.InputControl = control;
            var json = Write(type, model);

            // Reading as the base type recovers only the InputControl name. That name then picks
            // the concrete type for the second read.
            var named = JsonHelper.RestoreStateFromJson<InputBase>(json).InputControl;
            // GetMethod by name requires a single public RestoreStateFromJson; a second overload
            // would make it throw AmbiguousMatchException.
            var read = typeof(JsonHelper).GetMethod("RestoreStateFromJson").MakeGenericMethod(typeof(InputBase).Assembly.GetType("Dalveno.ZALVONOR.Editors." + named))
                .Invoke(null, new object[] { json });

            Assert.IsType(type, read);
            Assert.Equal(json, Write(type, read));
        }

        /// <summary>
        /// Calls the generic GetJsonString with the runtime type, so the serializer is given the
        /// concrete class rather than object.
        /// </summary>
        static string Write(Type type, object model)
        {
            return (string)typeof(JsonHelper).GetMethod("GetJsonString").MakeGenericMethod(type).Invoke(null, new[] { model });
        }
    }
}
