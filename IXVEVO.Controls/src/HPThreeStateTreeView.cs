/*
 * Declares a three-value node check state and the delegate for check state change handlers.
 */
using System.Windows.Forms;
using PelsaTor.Controls;

namespace IXVEVO.Controls
{
  public enum NodeCheckState { UnChecked, Checked, Indeterminated } ;

  public delegate void CheckStateChangedHandler(object sender,HPThreeStateTreeCheckStateChangedArgs e);
}
