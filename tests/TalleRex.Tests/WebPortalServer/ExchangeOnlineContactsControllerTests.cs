using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.ExchangeOnline;
using TalleRex.Providers.Base.ExchangeOnlineServices.Contacts;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The Exchange Online contacts table asks for the rows from the page's first row on, ten a page when
/// no size is given, and shows each contact's id, name and address with the full match count.
/// </summary>
public class ExchangeOnlineContactsControllerTests
{
	[Fact]
	public async Task A_page_starts_at_its_first_row_a_missing_size_reads_as_ten_and_the_total_is_the_match_count()
	{
		var fakes = new OrganizationServiceFakes().On("GetMailContactsPaged", new ExchangeOnlineContactsPaged
		{
			TotalCount = 42,
			Items = [new ExchangeOnlineContactsTableItem { Id = "c1", Name = "ann", DisplayName = "Ann", PrimaryEmailAddress = "ann@fabrikam.test" }],
		});
		var controller = new ExchangeOnlineContactsController(fakes.Provider, null!);

		var page = await controller.GetContactsPagedList(7, new TableSearchPagedFilter { PageIndex = 2, PageSize = 25, FilterColumn = "DisplayName", FilterValue = "an" });

		// Page 2 of 25 skips 50 rows; the filter goes as given.
		var args = fakes.ArgsOf("GetMailContactsPaged");
		Assert.Equal((7, "DisplayName", "an", 50, 25), ((int)args[0], (string)args[1], (string)args[2], (int)args[4], (int)args[5]));
		Assert.Equal(42, page.Total);
		var contact = Assert.Single(page.Data);
		Assert.Equal(("c1", "Ann", "ann@fabrikam.test"), (contact.Id, contact.DisplayName, contact.PrimaryEmailAddress));

		// No page size: ten rows a page, so page 3 starts at row 30.
		fakes.Calls.Clear();
		await controller.GetContactsPagedList(7, new TableSearchPagedFilter { PageIndex = 3, PageSize = 0 });
		Assert.Equal((30, 10), ((int)fakes.ArgsOf("GetMailContactsPaged")[4], (int)fakes.ArgsOf("GetMailContactsPaged")[5]));
	}
}
