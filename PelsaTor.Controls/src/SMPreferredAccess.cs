/*
 * Shared enums and a delegate: label styles where Normal has the same value as Label, an input
 * mask, the four parts of an IP address, the right-angle steps read by BrushRotateAndRealign, and
 * a callback taking a window message by ref.
 */
using System.Drawing.Design;
using System.Windows.Forms;

namespace PelsaTor.Presentation
{
    public enum LabelType
    {
        Group,
        SubGroup,
        Field,
        Value,
        Label,
        ContentTitle,
        SectionTitle,
        DescriptiveText,
        BreadcrumbCurrent,
        Normal = Label,
    }

    public enum Mask
    {
        None,
        Digit
    }

    public enum IPAddressField
    {
        First,
        Second,
        Third,
        Fourth
    }

    public enum RightAngleRotation
    {
        D90,
        D180,
        D270,
    }

    public delegate void WndProcDelegate(ref Message m);

}
