/*
 * Declares four event handler signatures, each taking a sender and a ReaderEventArgs message.
 */
namespace BelneDor
{
	/// <summary>
	/// Summary description for OnActionFinish.
	/// </summary>
	public delegate  void OnUpdateParam(object sender, ReaderEventArgs msg);

	public delegate  void OnUpdateStatus(object sender, ReaderEventArgs msg);

	public delegate  void OnActionFinish(object sender, ReaderEventArgs msg);

	public delegate  void OnWriteProtectOn(object sender, ReaderEventArgs msg);
}
