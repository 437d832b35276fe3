using System.Data;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Server.Controllers.Web;
using TalleRex.Providers.Base.FTP;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// FTP accounts: the paged list reads the accounts from the second table of the raw items and the
/// total from the first, with a default filter column and page size; a stored password is told to
/// the page, and kept on update when the page asks to keep it.
/// </summary>
public class FtpControllerTests
{
	// The raw package items: the count, then one account row.
	private static DataSet RawItems()
	{
		var count = new DataTable();
		count.Columns.Add("Count", typeof(int));
		count.Rows.Add(42);
		var accounts = new DataTable();
		foreach (var name in new[] { "ItemID", "PackageID", "ServiceID", "UserID", "ServerID" })
			accounts.Columns.Add(name, typeof(int));
		foreach (var name in new[] { "ItemName", "PackageName", "Username", "ServerName" })
			accounts.Columns.Add(name, typeof(string));
		accounts.Rows.Add(7, 2, 3, 4, 5, "ftpuser", "Space", "owner", "srv");
		var set = new DataSet();
		set.Tables.Add(count);
		set.Tables.Add(accounts);
		return set;
	}

	[Fact]
	public async Task Paged_accounts_come_from_the_raw_items_and_the_stored_password_is_kept_when_asked()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetRawPackageItemsPaged", RawItems())
			.On("GetFtpAccounts", new List<FtpAccount> { new() { Password = "secret" }, new() { Password = "" } });
		var controller = new FtpController(fakes.Provider, null!);

		// The second page without a column nor a size: filtered on the item name, ten a page from row 10.
		var page = await controller.GetFtpAccountsPagedList(2, new TableSearchPagedFilter { PageIndex = 1 }, false);
		var args = fakes.ArgsOf("GetRawPackageItemsPaged");
		Assert.Equal(("ItemName", 10, 10), ((string)args[5], (int)args[8], (int)args[9]));
		Assert.Equal(42, page.Total);
		var account = page.Data.Single();
		Assert.Equal((7, "ftpuser", 2, 3, "owner", 5, "srv"), (account.Id, account.Name, account.PackageId!.Value, account.ServiceId!.Value, account.UserName, account.ServerId!.Value, account.ServerName));

		// Only the account with a stored password is told it has one.
		Assert.Equal([true, false], (await controller.GetFtpAccounts(2, false)).Select(a => a.UseExistingPassword));

		// Keeping the stored password sends none; otherwise the typed one.
		await controller.UpdateFtpAccount(new FtpAccountUi { Name = "a", Password = "typed", UseExistingPassword = true });
		await controller.UpdateFtpAccount(new FtpAccountUi { Name = "b", Password = "typed", UseExistingPassword = false });
		Assert.Equal(["", "typed"], fakes.Calls.Where(c => c.Name == "UpdateFtpAccount").Select(c => ((FtpAccount)c.Args[0]).Password));
	}
}
