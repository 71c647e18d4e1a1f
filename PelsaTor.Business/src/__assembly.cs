using System;
using System.Reflection;

[assembly : CLSCompliant(true)]

[assembly : AssemblyVersion("3.3.3.18")]
