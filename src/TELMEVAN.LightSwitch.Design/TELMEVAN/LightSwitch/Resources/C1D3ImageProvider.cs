/*
 * Supplies the designer image registered under the TELMEVAN resource provider id.
 */
using Microsoft.LightSwitch.BaseServices.ResourceService;
using System;
using System.ComponentModel.Composition;
using System.Globalization;

namespace TELMEVAN.LightSwitch.Resources
{
    //ResourceProvider that provides the Image object for the resource we defined earlier
    [Export(typeof(IResourceProvider))]
    [ResourceProviderAttribute("TELMEVAN.LightSwitch.TELMEVAN")]
    internal class C1D3ImageProvider : IResourceProvider
    {
        /// <summary>
        /// Ignores resourceId and culture; every request gets a new BitmapImage of the same PNG,
        /// loaded from this assembly's component path.
        /// </summary>
        public object GetResource(string resourceId, CultureInfo cultureInfo)
        {
            return new System.Windows.Media.Imaging.BitmapImage(new Uri("/TELMEVAN.LightSwitch.Design;component/Resources/ControlImages/TELMEVAN.png", UriKind.Relative));
        }
    }
}
