using System.Reflection;

[assembly: AssemblyVersion("4.4.0.0")]
