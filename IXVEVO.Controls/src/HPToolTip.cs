/*
 * A tooltip component that passes each caption through the SMEuropeanToNativeDigits format
 * provider before handing it to the base SetToolTip. It registers with a given container and
 * disposes its own component container.
 */
using System.ComponentModel;
using System.Windows.Forms;
using PelsaTor.Controls;
using PelsaTor.Common;

namespace IXVEVO.Controls
{
  public class HPToolTip : SMToolTip
  {
    private System.ComponentModel.IContainer components = null;

    public HPToolTip()
        : this(null)
    {
    }

    public HPToolTip(IContainer container)
    {
      if (container != null)
      {
        container.Add(this);

      }

      InitializeComponent();
    }
    /// <summary>
    /// This method hides the base one rather than overriding it, so calls made through a base-typed
    /// reference skip the formatting.
    /// </summary>
    public void SetToolTip(Control control, string caption)
    {
      base.SetToolTip(control, string.Format(SMFormatProviders.SMEuropeanToNativeDigits, "{0}", caption));
    }
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
    }

    #endregion
  }
  
}
