namespace PelsaTor.Common
{
	/// <summary>
	/// A mapped network drive, as reported when a new drive is mapped.
	/// </summary>
	public class NetworkDrive
	{
		public NetworkDrive(string name, string remoteName, string comment, string provider)
		{
			Name = name;
			RemoteName = remoteName;
			Comment = comment;
			Provider = provider;
		}

		public string Name { get; private set; }

		public string RemoteName { get; private set; }

		public string Comment { get; private set; }

		public string Provider { get; private set; }
	}
}
