/*
 * A designer-visible user control whose notification subscribe and unsubscribe hooks are empty
 * virtual methods for subclasses to fill. It also has two protected helpers that hand a bool or
 * string status, with its callback, to the inherited ThreadSafeUpdate.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PelsaTor.Controls;

namespace IXVEVO.Controls
{
  [DesignTimeVisible(true)]
  public class HPConnectivityMap : HPUserControl
  {
    #region Methods

    public virtual void SubscribeNotificationEvents()
    {

    }
    public virtual void UnsubscribeNotificationEvents()
    {

    }
    protected void ThreadSafeSetBinaryStatus(bool binaryStatus,UpdateControlCallback<bool> setBinaryStatus)
    {
      try
      {
        ThreadSafeUpdate(binaryStatus, setBinaryStatus);
      }
      catch (Exception)
      {
        throw;
      }

    }
    protected void ThreadSafeSetStatusByText(string textValue, UpdateControlCallback<string> setStatusAsText)
    {
      try
      {
        ThreadSafeUpdate(textValue, setStatusAsText);
      }
      catch (Exception)
      {
        throw;
      }

    }
    #endregion

    /// <summary>
    /// Designer layout only sets Name, between SuspendLayout and ResumeLayout(false).
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // HPConnectivityMap
      // 
      this.Name = "HPConnectivityMap";
      this.ResumeLayout(false);

    }
  }
}
