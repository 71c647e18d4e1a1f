using System.Runtime.CompilerServices;

// SeltaRel (IXVEVO.Controls/src/SeltaRel.cs) is built here; the HP controls read its internal UccStyles and UcmStyles.
[assembly: InternalsVisibleTo("IXVEVO.Controls")]
