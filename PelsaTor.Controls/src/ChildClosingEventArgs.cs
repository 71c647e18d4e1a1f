/*
 * Event data that carries the dialog result a closing child reports, plus a Cancel flag that stays
 * false until a handler sets it.
 */
using System.Windows.Forms;
using System;

namespace PelsaTor.Presentation
{
    public class ChildClosingEventArgs:EventArgs
    {
        private bool cancel;
        /// <summary>
        /// The only constructor overwrites this default, so the DialogResult property always
        /// returns the value passed in.
        /// </summary>
        private DialogResult dialogResult = DialogResult.Cancel;

        public ChildClosingEventArgs(DialogResult dialogResult)
        {
            this.dialogResult = dialogResult;
        }

        public DialogResult DialogResult
        {
            get
            {
                return dialogResult;
            }
        }

        public bool Cancel
        {
            get
            {
                return cancel;
            }
            set
            {
                cancel = value;
            }
        }
    }
}
