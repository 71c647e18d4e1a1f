using System.ComponentModel;
using System.Windows.Forms;

namespace IXVEVO.Controls
{
    /// <summary>
    /// Numeric up-down in the field font of the HP controls.
    /// </summary>
    public class HPNumericUpDown : NumericUpDown
    {
        public HPNumericUpDown()
        {
            Font = SeltaRel.FieldLabelFont;
        }

        public HPNumericUpDown(IContainer container) : this()
        {
            if (container != null)
            {
                container.Add(this);
            }
        }
    }
}
