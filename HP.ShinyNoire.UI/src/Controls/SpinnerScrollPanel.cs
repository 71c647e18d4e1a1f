namespace hp.BRANEREX.UI.Controls
{
    /// <summary>
    /// Wrapping panel that shows the values of a SpinnerPopup.
    /// </summary>
    public class SpinnerScrollPanel : DirectManipulationInfiniteStackPanel
    {
        /// <summary>
        /// Goes back to the first value; on a wrapping panel the base class glides there.
        /// </summary>
        public void Reset()
        {
            SelectedIndex = 0;
        }
    }
}
