/*
 * Status codes with fixed integer values: Valid 0, Expired 1, Unlicensed 2.
 */
namespace C1.Util.Licensing
{
    internal enum LicenseStatus : int
    {
        Valid = 0,
        Expired = 1,
        Unlicensed = 2,
    }
}
