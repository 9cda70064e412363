/// <summary>
/// Value is used as a DateTime tick count in the license check. Trial is not read in the code here.
/// </summary>
public enum C1License : long
{
    Value = 626405184000000000L,
    Trial = 30L,
}

namespace C1.Util.Licensing
{
    /// <summary>
    /// The enum values are stored as numbers, so keep them fixed.
    /// </summary>
    internal enum LicenseStatus
    {
        /// <summary>
        /// Valid license found.
        /// </summary>
        Valid = 0,
        /// <summary>
        /// Valid license found but it has expired.
        /// </summary>
        Expired = 1,
        /// <summary>
        /// Proper license not found.
        /// </summary>
        Unlicensed = 2,
    }
}
