namespace Dalveno.LightSwitch.ScreenTemplates {
    using System.ComponentModel.Composition;
    using Microsoft.LightSwitch.DesignTime;
    using Microsoft.LightSwitch.Designers.ScreenTemplates.Model;
    using Microsoft.LightSwitch.Designers.ScreenDesigner.Definition.DesignerModels;

    /// <summary>
    /// The factory that creates instances of C1ScreenLauncher objects.
    /// This export tells LightSwitch about a new screen template.
    /// </summary>
    [Export(typeof(IScreenTemplateFactory))]
    [Template(C1ScreenLauncher.TemplateId)]
    [TargetPlatformAttribute("MobileWeb")]
    class C1ScreenLauncherFactory : IScreenTemplateFactory {
        /// <summary>
        /// Returns a new template for every request, so no state is carried between generations.
        /// </summary>
        IScreenTemplate IScreenTemplateFactory.CreateScreenTemplate() {
            return new C1ScreenLauncher();
        }
    }
}
