using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Enrollment status pages: the tenant's built-in default page (its id ends with the default
/// suffix, in any letter case) is never listed; pages without an id are.
/// </summary>
public class IntuneControllerTests
{
	[Fact]
	public async Task The_built_in_default_enrollment_page_is_left_out()
	{
		var fakes = new OrganizationServiceFakes().On("GetEnrollmentStatusPages", new[]
		{
			new IntuneEnrollmentStatusPage { Id = "abc_DefaultWindows10EnrollmentCompletionPageConfiguration", DisplayName = "Default" },
			new IntuneEnrollmentStatusPage { Id = "ABC_DEFAULTWINDOWS10ENROLLMENTCOMPLETIONPAGECONFIGURATION", DisplayName = "Default, upper" },
			new IntuneEnrollmentStatusPage { Id = "p1", DisplayName = "Kiosk" },
			new IntuneEnrollmentStatusPage { Id = null, DisplayName = "Draft" },
		});

		var pages = await new IntuneController(fakes.Provider, null!).GetEnrollmentStatusPages(3);

		Assert.Equal(["Kiosk", "Draft"], pages.Select(p => p.DisplayName));
		// No pages at all: an empty list.
		Assert.Empty(await new IntuneController(new OrganizationServiceFakes().Provider, null!).GetEnrollmentStatusPages(3));
	}
}
