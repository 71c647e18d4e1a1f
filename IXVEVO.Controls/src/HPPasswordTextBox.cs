/*
 * A text box that keeps a code-assigned value hidden. When Text is set to a non-empty value while
 * the system password character is on, it shows a fixed eight-star mask and keeps the real value
 * in _actualKey, which Text then returns. Focusing the box clears both so the user types afresh,
 * and typed text is tracked through OnTextChanged.
 */
using System;
using System.Windows.Forms;

namespace IXVEVO.Controls
{
  public class HPPasswordTextBox : HPTextBox
  {
    private const string _mask = "********";
    private bool _initiallyHiden;
    private string _actualKey = string.Empty;

    public HPPasswordTextBox()
      : base()
    {
      _initiallyHiden = false;
    }

    public HPPasswordTextBox(System.ComponentModel.IContainer container)
      : this()
    {
      if (container != null)
        container.Add(this);
    }

    #region properties

    public override string Text
    {
      get
      {
        if (_initiallyHiden) return _actualKey;
        else return base.Text;
      }
      set
      {
        _actualKey = value;
        // The flag is set before base.Text is assigned, so the OnTextChanged this raises sees it
        // and keeps the stored key instead of copying the mask.
        base.Text = (_initiallyHiden = UseSystemPasswordChar && _actualKey != string.Empty) ? _mask : _actualKey;
      }
    }
    public new bool UseSystemPasswordChar
    {
      get
      {
        return base.UseSystemPasswordChar;
      }
      set
      {
        base.UseSystemPasswordChar = value;
        if (!value)
        {
          _initiallyHiden = false;
          base.Text = _actualKey;
        }
      }
    }

    public bool IsTextInitiallyHident
    {
      get { return _initiallyHiden; }
    }
    
    #endregion

    protected override void OnGotFocus(EventArgs e)
    {
      if (_initiallyHiden)
      {
        _initiallyHiden = false;
        base.Text = string.Empty;
        _actualKey = string.Empty;
      }
      base.OnGotFocus(e);
    }
    
    protected override void OnTextChanged(EventArgs e)
    {
      base.OnTextChanged(e);
      if (!_initiallyHiden) _actualKey = base.Text;
    }
    
  }
}
