namespace PelsaTor.UI.ViewModel
{
    /// <summary>
    /// What the wizard should do after a page is handled.
    /// </summary>
    public enum NextActionType
    {
        ShowNextPage,
        OK,
        ShowCurrentPage,
        Cancel,
        End,
    }

    /// <summary>
    /// Contract that every wizard page implements.
    /// </summary>
    public interface IPage
    {
        /// <summary>
        /// Header of the page, will be shown on each page 
        /// </summary>
        string HeaderText { get; }
        /// <summary>
        /// if validation was successful, return true else return false
        /// </summary>
        bool Validate();
        void Start();
        /// <summary>
        /// Returns whether the page agrees to be cancelled.
        /// </summary>
        bool Cancel();
    }
    /// <summary>
    /// Implemented by pages that store their input when asked to.
    /// </summary>
    public interface ISaveViewData {
        void SaveViewData();
    }
    public interface IOperationProgress
    {
        /// <summary>
        /// Pages report true while a long operation is still running.
        /// </summary>
        bool IsOperationInProgress { get; }
    }

    public interface IHelpProvider
    {
        void ShowHelp();
    }
}
