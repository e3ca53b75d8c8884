using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("BioCapture")]
[assembly: AssemblyProduct("BioCapture")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
[assembly: InternalsVisibleTo("BioCapture.Tests")]
