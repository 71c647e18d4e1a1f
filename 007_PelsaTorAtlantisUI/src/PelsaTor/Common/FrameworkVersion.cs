namespace PelsaTor.Common
{
	/// <summary>
	/// Interim copy of PelsaTor.Common's FrameworkVersion (010 SMManagerHelpers.cs) with the Version40
	/// member that Program.Main asks for; this copy takes precedence inside this assembly. Drop this file once
	/// 010's enum has Version40 after Fx35.
	/// </summary>
	internal enum FrameworkVersion
	{
		Fx10,
		Fx11,
		Fx20,
		Fx30,
		Fx35,
		Version40,
	}
}
