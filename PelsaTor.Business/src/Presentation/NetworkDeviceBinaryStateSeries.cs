/*
 * Ordered device states S0 to S4, valued 0 to 4, from absent through to connected.
 */
namespace PelsaTor.Presentation
{
    public enum NetworkDeviceBinaryStateSeries
    {
        S0_Absent,
        S1_Present,
        S2_Enabled,
        S3_LinkOn,
        S4_Connected
    }
}
