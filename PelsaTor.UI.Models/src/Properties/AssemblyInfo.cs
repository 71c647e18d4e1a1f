using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("PelsaTor.Tests")]
