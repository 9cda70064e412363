namespace Dalveno.ZALVONOR
{
	/// <summary>
	/// These are build constants. AssemblyVersion is passed when formatting the script preamble.
	/// </summary>
	internal static class VersionInfo
	{
		public const string Product = "VelteNor Studio - Cloud Business App Edition";
		
		public const string Company = "GrapeCity, Inc.";

		public const string AssemblyVersion = "5.0.20151.16";

		public const string Copyright = "(c) GrapeCity, Inc. All rights reserved.";
	}	
}
