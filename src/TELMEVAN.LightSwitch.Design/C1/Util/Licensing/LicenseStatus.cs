/*
 * Three licence states; the widget editor reacts only to Expired.
 */
namespace C1.Util.Licensing
{
    internal enum LicenseStatus
    {
        Valid = 0,
        Expired = 1,
        Unlicensed = 2,
    }
}
