using System.Runtime.CompilerServices;

// SeltaRel (005 SeltaRel.cs) is built here; the HP controls read its internal UccStyles and UcmStyles.
[assembly: InternalsVisibleTo("IXVEVO.Controls")]
