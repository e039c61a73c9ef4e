using System;

namespace BelneDor
{
	/// <summary>
	/// Payload of ObserverCallBackHandler: the observer handle and the new value.
	/// </summary>
	public class ObserverCBEventArgs : EventArgs
	{
		public int Handle;
		public object Value;

		public ObserverCBEventArgs(int handle, object value)
		{
			Handle = handle;
			Value = value;
		}
	}
}
