using System;

namespace PelsaTor.Common
{
	/// <summary>
	/// Applied once per assembly to carry a build identifier string.
	/// </summary>
	[AttributeUsage( AttributeTargets.Assembly)]
	public class AssemblyBuildIdAttribute : System.Attribute
	{
		private string	buildId;

		public AssemblyBuildIdAttribute(string buildID)
		{
			this.buildId = buildID;
		}

		public string BuildId
		{
			get
			{
				return this.buildId;
			}
		}

	}
}
