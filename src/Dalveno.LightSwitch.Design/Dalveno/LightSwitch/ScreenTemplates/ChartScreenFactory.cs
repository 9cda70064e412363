namespace Dalveno.LightSwitch.ScreenTemplates {
    using System.ComponentModel.Composition;
    using Microsoft.LightSwitch.DesignTime;
    using Microsoft.LightSwitch.Designers.ScreenDesigner.Definition.DesignerModels;
    using Microsoft.LightSwitch.Designers.ScreenTemplates.Model;

    /// <summary>
    /// The factory that creates instances of ChartScreen objects. 
    /// This export tells LightSwitch about a new screen template.
    /// </summary>
    [Export(typeof(IScreenTemplateFactory))]
    [Template(ChartScreen.TemplateId)]
    [TargetPlatform("MobileWeb")]
    class ChartScreenFactory : IScreenTemplateFactory {
        /// <summary>
        /// Exported for the MobileWeb platform only, and it creates a new ChartScreen on each call.
        /// </summary>
        IScreenTemplate IScreenTemplateFactory.CreateScreenTemplate() {
            return new ChartScreen();
        }
    }
}
