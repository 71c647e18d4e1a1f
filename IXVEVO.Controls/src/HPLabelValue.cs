using PelsaTor.Controls;

namespace IXVEVO.Controls
{
    /// <summary>
    /// Summary description for HPLabelValue.
    /// </summary>
    public class HPLabelValue : SMLabel
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public HPLabelValue()
        {
        }
    }
}
