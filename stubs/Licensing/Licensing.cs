// Stand-in for the outside licensing library (C1.Util.Licensing: ProductLicense, LicenseInfo,
// ProviderInfo), which can't be had. It always refuses: no licence is ever installed and the
// evaluation has no days left. Compiled into each part that compiles LicenseActivator, because
// LicenseStatus is internal to each part.
using System;

namespace C1.Util.Licensing
{
    internal class ProductLicense
    {
        /// <summary>No licence is installed for any type.</summary>
        public static ProductLicense GetInstalledLicense(Type type)
        {
            return null;
        }

        public bool IsExpired
        {
            get { return true; }
        }
    }

    internal class LicenseInfo
    {
        public LicenseInfo(Type type, LicenseStatus status)
        {
            LicenseStatus = status;
        }

        public LicenseStatus LicenseStatus { get; set; }

        public bool IsExpired
        {
            get { return LicenseStatus == LicenseStatus.Expired; }
        }

        /// <summary>The evaluation period is over.</summary>
        public int EvaluationDaysLeft
        {
            get { return 0; }
        }

        public int EvaluationDaysElapsed
        {
            get { return (int)C1License.Trial - EvaluationDaysLeft; }
        }
    }

    internal static class ProviderInfo
    {
        /// <summary>The about box, where a licence would be entered, belongs to the outside library; the stand-in shows nothing.</summary>
        public static void ShowAboutBox(object owner)
        {
        }
    }
}
