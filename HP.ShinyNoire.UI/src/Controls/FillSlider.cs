using System.Windows.Controls;

namespace hp.BRANEREX.UI.Controls
{
    /// <summary>
    /// Slider whose track is filled from Minimum up to the thumb, drawn as the selection range.
    /// </summary>
    public class FillSlider : Slider
    {
        public FillSlider()
        {
            IsSelectionRangeEnabled = true;
        }

        protected override void OnValueChanged(double oldValue, double newValue)
        {
            SelectionStart = Minimum;
            SelectionEnd = newValue;
            base.OnValueChanged(oldValue, newValue);
        }
    }
}
