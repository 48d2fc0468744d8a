using System.Reflection;
using ElveDex.Common.Reflection;

[assembly: ProductDescription("System for controlling light microscopes")]
#if QA_MODE
[assembly: AssemblyProduct(ReflectionConstants.ProductNameQa)]
#else
[assembly: AssemblyProduct(ReflectionConstants.ProductName)]
#endif

#if DEBUG
[assembly: AssemblyTitle("ElveDex.Shell (Debug)")]
#else
[assembly: AssemblyTitle("ElveDex.Shell")]
#endif
[assembly: AssemblyDescription("ElveDex shell")]
[assembly: SpecificationVersion("2.16.198/2.16.14.1")]
[assembly: AssemblyCopyright("Copyright © ElveDex")]
[assembly: AssemblyVersion("2.16.198.0")]
[assembly: AssemblyFileVersion("2.16.198.0")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("ElveDex.Tests")]
