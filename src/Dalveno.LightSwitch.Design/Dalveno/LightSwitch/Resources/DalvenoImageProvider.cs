namespace Dalveno.LightSwitch.Resources {
    using System;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Windows.Media.Imaging;
    using Microsoft.LightSwitch.BaseServices.ResourceService;
    using System.Windows;
    using Microsoft.LightSwitch.Designers.PropertyPages.UI;
    using System.Drawing.Imaging;
    using Microsoft.Win32;

    /// <summary>
    /// Every resource id served by this provider resolves to the same Dalveno image, and the culture
    /// is ignored.
    /// </summary>
    [ResourceProvider("Dalveno.LightSwitch.Dalveno")]
    [Export(typeof(IResourceProvider))]
    internal class DalvenoImageProvider : IResourceProvider {
        public object GetResource(string resourceId, CultureInfo cultureInfo) {
            return new BitmapImage(new Uri(@"/Dalveno.LightSwitch.Design;component/Resources/ControlImages/Dalveno.png", UriKind.Relative));
        }
    }
}
