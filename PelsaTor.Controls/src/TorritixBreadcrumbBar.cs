using System.Drawing.Drawing2D;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// UI bread crumb bar.
    /// </summary>
    public class TorritixBreadcrumbBar : TorritixUserControl
    {
        #region CTOR
        /// <summary>
        /// CTOR
        /// </summary>
        public TorritixBreadcrumbBar()
        {
        }
        #endregion
    }
}
