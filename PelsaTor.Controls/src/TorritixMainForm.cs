using System.Windows.Forms;

using PelsaTor.HookManager;
using PelsaTor.Common;
using Microsoft.Win32;
using System.Diagnostics.CodeAnalysis;


namespace PelsaTor.Presentation
{
    /// <summary>
    /// Base class for the main form of all the Torritix viewers. This extends from the
    /// <see cref="PelsaTor.Presentation.TorritixForm"/> class.
    /// </summary>
    public class TorritixMainForm : TorritixForm
    {
        #region CTOR

        /// <summary>
        /// Neither constructor adds behaviour. Everything comes from TorritixForm, with the parent
        /// form passed straight through.
        /// </summary>
        public TorritixMainForm(Form parent) : base(parent)
        {
        }
        /// <summary>
        /// CTOR
        /// </summary>
        public TorritixMainForm()
        {
        }
        #endregion
    }
}
