/*
 * Marks a label type that adds no behaviour beyond its SMLabel base.
 */
namespace IXVEVO.Controls
{
	public class HPSubGroupLevel : SMLabel
	{
		public HPSubGroupLevel() : base()
		{
		}


	}
}
