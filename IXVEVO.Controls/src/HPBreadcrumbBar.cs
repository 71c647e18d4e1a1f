/*
 * Empty HPUserControl subtype whose constructor adds no state or behaviour.
 */
namespace IXVEVO.Controls
{
    public class HPBreadcrumbBar : HPUserControl
    {
        public HPBreadcrumbBar()
        {
        }

    }
}
