using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.DeletedUsers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.DeletedUsers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.DeletedUsers;
using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Tests.WebPortalClientDeletedUsers;

/// <summary>The deleted user's General tab: which fields and sections it shows for the loaded model.</summary>
public class DeletedUserGeneralTests
{
	[Fact]
	public async Task ShowsTheLoadedUser_LeavingOutWhatTheServerHides()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		// The restore dialog's licence selector loads its offers through a proxy even while closed.
		context.Services.AddSingleton<Core.WebPortal.Client.ApiProxies.IHttpClientFactory>(new WebPortalClient.FakeServer(System.Net.HttpStatusCode.OK, "[]"));
		var model = new DeletedUserGeneralModel
		{
			DisplayName = "Ann Example",
			SubscriberNumberVisible = false,
			SubscriberNumber = "S-42",
			ServiceLevelsVisible = false,
			Location = "no",
			EmailAliases = "a@example.test; b@example.test,,",
		};
		context.Services.AddSingleton<IDeletedUserGeneralController>(new FakeGeneral(model));
		context.Services.AddSingleton<IDeletedUsersController>(new FakeDeletedUsers());
		context.ComponentFactories.AddStub<DeletedUserPageLayout>(ps => b => b.AddContent(0, ps.Get(x => x.ChildContent)));

		context.Services.GetRequiredService<NavigationManager>().NavigateTo("/organizations/organization/deleted-user?accountId=7&orgItemId=3&packageId=2");
		var cut = context.Render<DeletedUserGeneral>();

		cut.WaitForAssertion(() => Assert.Contains("Ann Example", cut.Markup));
		Assert.DoesNotContain("S-42", cut.Markup);
		Assert.DoesNotContain("Service Levels", cut.Markup);
		Assert.Equal(["a@example.test", "b@example.test"], cut.FindAll(".deleted-user-general-chip").Select(e => e.TextContent));
		Assert.DoesNotContain(">no<", cut.Markup);
	}

	private sealed class FakeGeneral(DeletedUserGeneralModel model) : IDeletedUserGeneralController
	{
		public Task<DeletedUserGeneralModel> GetDeletedUserGeneralModel(int packageId, int itemId, int accountId) => Task.FromResult(model);
	}

	private sealed class FakeDeletedUsers : IDeletedUsersController
	{
		public Task<bool> IsRestoreInProgress(int accountId) => Task.FromResult(false);
		public Task<bool> IsUserRestorable(int orgItemId, int accountId) => Task.FromResult(true);
		public Task<TablePagedDataUi<OrganizationDeletedUserRow>> GetDeletedUsers(DataQueryOptionsUi dataQueryOptions, int orgItemId) => throw new NotSupportedException();
		public Task<OrganizationDeletedUserRow[]> GetDeletedUsersAll(int orgItemId) => throw new NotSupportedException();
		public Task DeleteUser(int orgItemId, int accountId) => throw new NotSupportedException();
		public Task<string> GetLinkToOneDrive(int orgItemId, string userPrincipalName) => throw new NotSupportedException();
		public Task<int> GetDeletedUsersCount(int orgItemId) => throw new NotSupportedException();
		public Task<int> GetDisabledUsersCount(int orgItemId) => throw new NotSupportedException();
		public Task<LicenseRestoreMatchUi[]> MatchLicensesForRestore(int orgItemId, int accountId) => throw new NotSupportedException();
		public Task<bool> IsSeatPurchaseRequired(int orgItemId) => throw new NotSupportedException();
		public Task<string[]> GetOffersWithLicenseOperationInProgress(int orgItemId, string[] offerIds) => throw new NotSupportedException();
		public Task RestoreUser(int orgItemId, int accountId, string[] selectedLicenseOfferIds, bool confirmBillableSeats, string restoredAccountLink) => throw new NotSupportedException();
	}
}
