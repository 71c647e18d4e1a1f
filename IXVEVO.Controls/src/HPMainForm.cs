/*
 * Defines a form type on HPForm whose constructors only forward to the base, adding no members.
 */
using System.Windows.Forms;
using PelsaTor.Common;

namespace IXVEVO.Controls
{
	#region Base Class
	/// <summary>
	/// Summary description for HPMainForm.
	/// </summary>
	public class HPMainForm : HPForm
	{
		#region Public Methods
		/// <summary>
		/// Passes the parent form straight to the HPForm constructor.
		/// </summary>
		public HPMainForm(Form parent): base( parent ){ }
		public HPMainForm(){ }
		#endregion	//Public Methods
	}
	#endregion	//HPMainForm
}
