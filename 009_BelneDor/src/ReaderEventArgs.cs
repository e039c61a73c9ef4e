using System;

namespace BelneDor
{
	/// <summary>
	/// Summary description for ReaderEventArgs.
	/// </summary>
	public class ReaderEventArgs : EventArgs
	{
		private Object  _message;

		public ReaderEventArgs( Object message)
		{
			// The message can be any object: a status string, a ParInfo, or a CommunicationResult
			// code.
			_message = message;
		}

		public Object Message
		{
			get { return _message; }
		}
	}
}
