namespace Dalveno.ZALVONOR {
    /// <summary>
    /// Contains some basic information about the version of the library
    /// This is a basic versioninfo file for use by plugins and similar expressions
    /// </summary>
    public static class VersionInfo {
		/// <summary>AssemblyVersion</summary>
		public const string AssemblyVersion = "5.0.20192.44";
		/// <summary>Copyright</summary>
		public const string Copyright = "(c) GrapeCity, Inc. All rights reserved.";
		/// <summary>Product</summary>
		public const string Product = "VelteNor Studio - Cloud Business App Edition";
		/// <summary>Company</summary>
		public const string Company = "GrapeCity, Inc.";
	}
}
