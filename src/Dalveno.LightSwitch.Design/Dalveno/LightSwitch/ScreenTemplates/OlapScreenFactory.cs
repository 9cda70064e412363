/*
 * Exports the OLAP template through MEF for the MobileWeb platform, keyed by
 * OlapScreen.TemplateId; each CreateScreenTemplate call returns a fresh OlapScreen.
 */
using Microsoft.LightSwitch.DesignTime;
using System.ComponentModel.Composition;
namespace Dalveno.LightSwitch.ScreenTemplates
{
    using Microsoft.LightSwitch.Designers.ScreenTemplates.Model;

    [TargetPlatform("MobileWeb")]
    [Template(OlapScreen.TemplateId)]
    [Export(typeof(IScreenTemplateFactory))]
    internal class OlapScreenFactory : IScreenTemplateFactory
    {
        #region IScreenTemplateFactory members

        IScreenTemplate IScreenTemplateFactory.CreateScreenTemplate()
        {
            return new OlapScreen();
        }

        #endregion
    }
}
