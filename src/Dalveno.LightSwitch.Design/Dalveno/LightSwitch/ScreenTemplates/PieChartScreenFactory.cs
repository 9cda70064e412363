/*
 * Exports the pie chart template through MEF for MobileWeb, keyed by PieChartScreen.TemplateId;
 * each CreateScreenTemplate call returns a new PieChartScreen.
 */
using Microsoft.LightSwitch.DesignTime;
using System.ComponentModel.Composition;
namespace Dalveno.LightSwitch.ScreenTemplates
{
    using Microsoft.LightSwitch.Designers.ScreenTemplates.Model;

    [TargetPlatform("MobileWeb")]
    [Template(PieChartScreen.TemplateId)]
    [Export(typeof(IScreenTemplateFactory))]
    internal class PieChartScreenFactory : IScreenTemplateFactory
    {
        #region IScreenTemplateFactory members

        IScreenTemplate IScreenTemplateFactory.CreateScreenTemplate()
        {
            return new PieChartScreen();
        }

        #endregion
    }
}
