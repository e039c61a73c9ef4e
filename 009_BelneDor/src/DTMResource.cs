using System.Globalization;
using System.Resources;
using System.Reflection;
using System.Threading;

namespace BelneDor
{
	/// <summary>
	/// Looks up localized strings from the embedded "BelneDor.Strings" resource for the current UI
	/// culture.
	/// </summary>
	public class DTMResource
	{
		// member data 
		private static ResourceManager _resourceManager = null;
		private static readonly string ResourceName = "BelneDor.Strings";

		public DTMResource()
		{	
		}

		public static string GetString(string resname)
		{
			// The lock covers the lazy creation, so only one ResourceManager is ever stored.
			Monitor.Enter(typeof(DTMResource));

			try 
			{
				// Ensure resource manager is available
				if(_resourceManager == null)
				{
					_resourceManager = new ResourceManager(ResourceName, typeof(DTMResource).Assembly);
				}

				// Must have successfully loaded the resource manager
				try 
				{
					// Returns null both for an unknown name and for any lookup failure.
					return _resourceManager.GetString(resname, CultureInfo.CurrentCulture);
				}
				catch 
				{
					return null;
				}
			}
			finally 
			{
				Monitor.Exit(typeof(DTMResource));
			}
		}
	}
}
