namespace PelsaTor.Common
{
	/// <summary>
	/// Index passed to GetSystemMetrics (SM_* values of user32).
	/// </summary>
	public enum SystemMetric
	{
		SM_CXSCREEN = 0,
		SM_CYSCREEN = 1
	}
}
