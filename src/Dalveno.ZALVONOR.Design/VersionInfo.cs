/*
 * Version and product constants; AssemblyVersion is also passed to string.Format when new script
 * files are written.
 */
namespace Dalveno.ZALVONOR
{
    public static class VersionInfo
    {
        public const string AssemblyVersion = "5.0.20192.44";
        public const string Copyright = "(c) GrapeCity, Inc. All rights reserved.";
        public const string Product = "VelteNor Studio - Cloud Business App Edition";
        public const string Company = "GrapeCity, Inc.";
    }
}
