using System.Windows.Forms;

namespace PelsaTor.Presentation
{
    /// <summary>
    /// SMDataGridView
    /// </summary>
    public class SMDataGridView : DataGridView
    {
        #region public constructors

        /// <summary>
        /// ctor
        /// </summary>
        public SMDataGridView()
        {
        }

        #endregion
 
    }
}
