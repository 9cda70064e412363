using System.Reflection;

[assembly: AssemblyVersion("4.0.20192.71")]
[assembly: AssemblyFileVersion("4.0.20192.71")]
