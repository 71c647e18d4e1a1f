/*
 * Declares an abstract base with only a protected parameterless constructor.
 */
namespace PelsaTor.UI.Models
{
    public abstract class BaseDataModel
    {
        protected BaseDataModel()
        {
        }
    }
}
