using System;

namespace BelneDor
{
	/// <summary>
	/// Service key of the service modules. The project holds no key: every call gives a new value
	/// that begins with a NUL character, which no typed password can match.
	/// </summary>
	public class DTMServiceSecurity
	{
		public object GetKey()
		{
			return "\0" + Guid.NewGuid().ToString("N");
		}
	}
}
