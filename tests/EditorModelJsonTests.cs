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
            Assert.Null(JsonHelper.GetJsonString(new AxisXModel()));

            var model = new AxisXModel { Title = "Sales", Max = 10, Position = "Top" };
            var json = JsonHelper.GetJsonString(model);

            Assert.Contains("\"title\":\"Sales\"", json);
            Assert.Contains("\"position\":\"Top\"", json);
            Assert.DoesNotContain("Title", json);
            var read = JsonHelper.RestoreStateFromJson<AxisXModel>(json);
            Assert.Equal("Sales", read.Title);
            Assert.Equal(10f, read.Max);
            Assert.Equal("Top", read.Position);
            Assert.Equal("axisX", read.Name);
            Assert.Equal(json, JsonHelper.GetJsonString(read));
        }
    }
}
