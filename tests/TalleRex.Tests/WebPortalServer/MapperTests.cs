using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Tests.WebPortalServer;

public class MapperTests
{
	private class UnmappedModel
	{
	}

	[Fact]
	public void Dispatch_refuses_a_model_that_no_mapper_takes_and_names_both_types()
	{
		var error = Assert.Throws<InvalidOperationException>(() => WebMapperDispatch.ToUserSettings(new UnmappedModel()));

		Assert.Contains(nameof(UnmappedModel), error.Message);
		Assert.Contains(nameof(UserSettings), error.Message);
		Assert.Throws<ArgumentNullException>(() => WebMapperDispatch.ToUserSettings(null));
	}
}
