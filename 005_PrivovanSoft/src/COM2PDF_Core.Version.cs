using System.Reflection;
[assembly: AssemblyFileVersion("2023.11.22.0")]
[assembly: AssemblyVersion("2023.11.22.0")]
