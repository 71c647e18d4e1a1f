/*
 * Plain data types for the controls: a palette of three frame colors and a body gradient read by
 * HPDropDownList's painting, a button color enum, a sequential two-int struct for native interop,
 * a message delegate, and link and label type enums.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace IXVEVO.Controls
{
  public struct HPButtonColorInfo
  {    
      public System.Drawing.Color OuterFrameColor;
      public System.Drawing.Color MidFrameColor;
      public System.Drawing.Color InnerFrameColor;
      public System.Drawing.Color[] BodyColorProfile;
  }

  public enum HPButtonColor { Gray, Blue };
  
  [StructLayout(LayoutKind.Sequential)]
  public struct InitCommonControlsEX
  {
    public int Size;
    public int Icc;
  }
  
  public delegate void WndProcDelegate(ref Message m);
  public enum HyperlinkType
  {
    LinkNormal,
    LinkOver,
    BreadcrumbActive
  }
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
    Normal = Label
  }
  
}
