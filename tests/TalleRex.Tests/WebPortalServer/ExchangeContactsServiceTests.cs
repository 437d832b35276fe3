using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The organization's mail contacts: a page of contacts searched by a part of the value, sorted by the
/// column in upper case from the page's first row; settings sent with an empty manager and empty
/// sender lists when none are chosen, and an error code from the mail server refused.
/// </summary>
public class ExchangeContactsServiceTests
{
	[Fact]
	public async Task Contacts_are_searched_by_part_from_the_page_start_and_settings_send_blanks_for_none()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetAccountsPaged", new ExchangeAccountsPaged { RecordsCount = 31, PageItems = [new ExchangeAccount { AccountId = 9, DisplayName = "Ann" }] })
			.On("SetContactGeneralSettings", 0)
			.On("SetContactMailFlowSettings", 0);
		var service = new ExchangeContactsService(fakes.Provider);

		var page = await service.GetContactsPaged(4, new TableSearchPagedFilter { FilterColumn = "DisplayName", FilterValue = "an", OrderBy = "DisplayName asc", PageIndex = 2, PageSize = 10 });

		// Contacts only, the value matched anywhere, the order in upper case, page 2 from row 20.
		var args = fakes.ArgsOf("GetAccountsPaged");
		Assert.Equal(((int)TalleRex.Providers.Base.HostedSolution.ExchangeAccountType.Contact).ToString(), args[1]);
		Assert.Equal(("%an%", "DISPLAYNAME ASC", 20, 10), ((string)args[3], (string)args[4], (int)args[5], (int)args[6]));
		Assert.Equal(31, page.Total);
		Assert.Equal(9, Assert.Single(page.Data).AccountId);

		// No manager: an empty account name; no sender lists: empty ones.
		await service.UpdateContactGeneralSettings(4, 9, new ExchangeContactUi { DisplayName = "Ann" });
		Assert.Equal("", fakes.ArgsOf("SetContactGeneralSettings")[17]);
		await service.UpdateContactMailFlowSettings(4, 9, new ContactsMailFlowUi { AcceptAccounts = [new ExchangeAccountUi { AccountName = "bob" }] });
		var flow = fakes.ArgsOf("SetContactMailFlowSettings");
		Assert.Equal(["bob"], (string[])flow[2]);
		Assert.Empty((string[])flow[3]);

		// An error code from the mail server is refused.
		fakes.On("DeleteContact", -2700);
		await Assert.ThrowsAsync<ApiException>(() => service.DeleteContact(4, 9));
	}
}
