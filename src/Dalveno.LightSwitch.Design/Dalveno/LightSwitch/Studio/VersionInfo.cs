namespace Dalveno.LightSwitch.Studio
{
    internal static class VersionInfo 
    {
        /// <summary>
        /// Keep this in step with the AssemblyVersion and AssemblyFileVersion attributes.
        /// </summary>
        public const string AssemblyVersion = "4.0.20192.71";
        public const string Copyright = "(c) GrapeCity, Inc. All rights reserved.";
        public const string Product = "VelteNor Studio for LightSwitch HTML";
        public const string Company = "GrapeCity, Inc.";
    }
}
