/*
 * Exports a resource provider for the Input control that returns the same control icon as a new
 * BitmapImage, whatever resource id or culture is requested.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.LightSwitch.BaseServices.ResourceService;
using System.Globalization;
using System.Windows.Media.Imaging;

namespace Dalveno.ZALVONOR.Resources
{
    [ResourceProvider("Dalveno.ZALVONOR.Input")]
    [Export(typeof(IResourceProvider))]
    class InputImageProvider : IResourceProvider
    {
        #region IResourceProvider Members
        public object GetResource(string resourceId, CultureInfo cultureInfo)
        {
            return new BitmapImage(new Uri("/Dalveno.ZALVONOR.Input.Design;component/Resources/ControlImages/Input.png", UriKind.Relative));
        }
        #endregion
    }
}
