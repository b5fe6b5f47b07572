namespace ManagementBase.Backends
{
	/// <summary>
	/// State of a backend connection as far as publishers need it.
	/// </summary>
	public class ConnectionInformation
	{
		public virtual bool ShouldTryToPublish()
		{
			return true;
		}
	}
}
