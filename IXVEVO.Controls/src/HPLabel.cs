using System.ComponentModel;

namespace IXVEVO.Controls
{
    /// <summary>
    /// HP name of the TorritixLabel; LabelType takes the HP enum (same members, same order).
    /// </summary>
    public class HPLabel : TorritixLabel
    {
        public HPLabel()
        {
        }

        public HPLabel(IContainer container) : base(container)
        {
        }

        public new LabelType LabelType
        {
            get { return (LabelType)base.LabelType; }
            set { base.LabelType = (PelsaTor.Presentation.LabelType)value; }
        }
    }
}
