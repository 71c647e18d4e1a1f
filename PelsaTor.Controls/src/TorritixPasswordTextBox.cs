/*
 * Lets a stored password be set without revealing it: the box shows a fixed mask while _actualKey
 * keeps the real value, and Text returns that value. Focusing the box while it is masked clears
 * both, so the user types a new value, and from then on every edit is mirrored into _actualKey.
 */
using System;
using System.ComponentModel;

namespace PelsaTor.Presentation
{
    public class TorritixPasswordTextBox : TorritixTextBox
    {
        #region Private Fields

        private const string _mask = "********";
        private bool _initiallyHiden;
        private string _actualKey = string.Empty;
        #endregion

        #region Constructors

        public TorritixPasswordTextBox()
        {
            _initiallyHiden = false;
        }

        public TorritixPasswordTextBox(IContainer container) : this()
        {
            if (container != null)
            {
                container.Add(this);
            }
        }

        #endregion

        #region Public Properties

        public override string Text
        {
            get
            {
                if (_initiallyHiden)
                {
                    return _actualKey;
                }
                return base.Text;
            }
            set
            {
                _actualKey = value;
                // For example, with UseSystemPasswordChar on, setting "abc" shows "********" while
                // Text still returns "abc"; an empty value is never masked. The flag is set before
                // base.Text changes, so OnTextChanged does not copy the mask over _actualKey.
                base.Text = (_initiallyHiden = (UseSystemPasswordChar && _actualKey != string.Empty)) ? _mask : _actualKey;
            }
        }

        public bool UseSystemPasswordChar
        {
            get { return base.UseSystemPasswordChar; }
            set
            {
                base.UseSystemPasswordChar = value;
                // Turning masking off reveals the stored value; turning it back on does not
                // re-mask text already shown.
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

        #region Protected Methods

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

            if (!_initiallyHiden)
            {
                _actualKey = base.Text;
            }
        }

        #endregion
    }
}
