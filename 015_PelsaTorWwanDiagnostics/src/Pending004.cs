// TEMPORARY bridge, to be deleted once PelsaTor.Presentation (004) gives PoundPoundCommandRequestDATASettings its
// m_strAccessOverloadClass field (the only member of it that 015 reads, in PPDTDetailDoc.StringRepresentation).
namespace PelsaTor.WwanDiagnostics
{
    internal static class Pending004
    {
        extension(PelsaTor.Presentation.PoundPoundCommandRequestDATASettings request)
        {
            public string m_strAccessOverloadClass => null;
        }
    }
}
