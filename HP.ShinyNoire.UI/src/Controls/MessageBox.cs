namespace hp.BRANEREX.UI.Controls
{
    /// <summary>
    /// The dialog window that MessageBoxViewModel shows: its content is the view model, which the
    /// view-model-to-view templates draw.
    /// </summary>
    public class MessageBox : StyleWindow
    {
    }
}
