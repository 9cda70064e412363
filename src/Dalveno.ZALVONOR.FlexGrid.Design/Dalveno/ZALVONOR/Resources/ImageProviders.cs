/*
 * Supplies designer images through three exported resource providers. Each is registered under its
 * own provider id and returns a bitmap loaded from a relative pack URI that points into the design
 * assembly.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Media.Imaging;
using Microsoft.LightSwitch.BaseServices.ResourceService;

namespace Dalveno.ZALVONOR.Resources
{
    [ResourceProvider("Dalveno.ZALVONOR.FlexGrid")]
    [Export(typeof(IResourceProvider))]
    internal class FlexGridImageProvider : IResourceProvider
    {
        /// <summary>
        /// Neither resourceId nor cultureInfo is read, so every request to this provider gets the
        /// same image, built as a new BitmapImage on each call.
        /// </summary>
        public object GetResource(string resourceId, System.Globalization.CultureInfo cultureInfo)
        {

            return new BitmapImage(new Uri("/Dalveno.ZALVONOR.FlexGrid.Design;component/Resources/ControlImages/FlexGrid.png", UriKind.Relative));
        }
    }

    [ResourceProvider("Dalveno.ZALVONOR.FlexGridColumns")]
    [Export(typeof(IResourceProvider))]
    internal class FlexGridColumnsImageProvider : IResourceProvider
    {
        public object GetResource(string resourceId, System.Globalization.CultureInfo cultureInfo)
        {

            // The URI names the assembly by name, so the image must be compiled as a resource of
            // that assembly.
            return new BitmapImage(new Uri("/Dalveno.ZALVONOR.FlexGrid.Design;component/Resources/ControlImages/FlexGridColumns.png", UriKind.Relative));
        }
    }

    [ResourceProvider("Dalveno.ZALVONOR.FlexGridColumn")]
    [Export(typeof(IResourceProvider))]
    internal class FlexGridColumnImageProvider : IResourceProvider
    {
        /// <summary>
        /// Like the other two providers, this one ignores both arguments.
        /// </summary>
        public object GetResource(string resourceId, System.Globalization.CultureInfo cultureInfo)
        {

            return new BitmapImage(new Uri("/Dalveno.ZALVONOR.FlexGrid.Design;component/Resources/ControlImages/FlexGridColumn.png", UriKind.Relative));
        }
    }
}
