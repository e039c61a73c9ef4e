/*
 * Closing the host form of a base service module must still raise ModuleDestroyed with a non-null
 * module ID.
 */
using ModuleBaseActiveX;
using Xunit;

namespace Tests
{
	public class ServiceModuleBaseTests
	{
		[Fact]
		public void HostClosingAfterQueryDisconnectStillDestroysTheModule()
		{
			string destroyed = null;
			using (var host = new HostedModule<baseServiceModuleMain>("phys_tag_desc = PT-101 ; 3\n"))
			{
				host.Manager.ModuleDestroyed += id => destroyed = id;
				host.Form.Close();
			}
			Assert.NotNull(destroyed);
		}
	}
}
