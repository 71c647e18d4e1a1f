/*
 * Declares two enums: the four fields of an IP address and a mask choice.
 */
using System.Windows.Forms;
using System.Resources;


namespace IXVEVO.Controls
{
  public enum IPAddressField { First, Second, Third, Fourth }

  public enum Mask { None, Digit }
}
