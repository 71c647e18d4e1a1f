/*
 * Declares the contracts for data binding with MSL validation, and for change-tracked details that
 * compare, save and clear.
 */
namespace PelsaTor.WwanDiagnostics
{
    interface IPPCommond
    {
        void Bind2Data(bool bIsInitial);
        bool HasPassedMSLValidating();
    }

    public interface IPPDTDetail
    {
        bool BHasChanged { get; }
        bool IsEqual(IPPDTDetail newCopy);
        void Save();
        void Clear();
    }
}
