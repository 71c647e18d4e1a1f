/*
 * Contract for profile objects: a string identifier plus three boolean switches, all of which
 * callers can both read and set.
 */
namespace PelsaTor.Presentation
{
    public interface IProfile
    {
        string ID { get; set; }
        bool Global { get; set; }
        bool Lock { get; set; }
        bool PreConfigured { get; set; }
    }
}
