/*
 * Base values for RAS connection states: paused states start at 0x1000 (4096) and done states at
 * 0x2000 (8192).
 */
namespace PelsaTor.Presentation
{
    public static class EnumConstant
    {
        public const int RASCS_PAUSED = 0x1000;
        public const int RASCS_DONE = 0x2000;       
    }
}
