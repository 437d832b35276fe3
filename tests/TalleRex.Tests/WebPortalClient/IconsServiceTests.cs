using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>The icon service: each icon and size gives its own classes, including members appended after an
/// enum's alias names, and a missing icon gives none.</summary>
public class IconsServiceTests
{
	[Fact]
	public void EachIconAndSizeGivesItsOwnClasses()
	{
		var icons = new IconsService();

		Assert.Equal("fas fa-user fa-lg", icons.Class(IconUi.User, IconSize.Lg));
		Assert.Equal("fas fa-user-shield fa-sm", icons.Class(IconUi.Admin, IconSize.Small));
		Assert.Equal("fal fa-tachometer-alt fa-xl", icons.Class(IconUi.Quotas, IconSize.Size_24x24));
		Assert.Equal("", icons.Class(null));
	}
}
