using System.Reflection;

[assembly: AssemblyCompany("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCopyright("")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyFileVersion("1.0.3810.35473")]
[assembly: AssemblyInformationalVersion("4716cb9")]
[assembly: AssemblyProduct("Peekaboo")]
[assembly: AssemblyTitle("Peekaboo")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyVersion("1.0.3810.35473")]
