using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.VerifiedId;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Verified ID subsection of an account (part 065): hidden without asking for a status where the
/// organization has no Verified ID; a not-registered account gets the setup button, which sends the
/// issuance request for that organization and account.</summary>
public class VerifiedIdSectionTests : BunitContext
{
	private readonly FakeVerifiedId _controller = new();

	public VerifiedIdSectionTests()
	{
		JSInterop.Mode = JSRuntimeMode.Loose;
		Services.AddLocalization();
		Services.AddSingleton<IVerifiedIdController>(_controller);
	}

	[Fact]
	public void UnavailableRendersNothingAndAsksNoStatus()
	{
		_controller.Available = false;

		var cut = Render<VerifiedIdSection>(p => p.Add(x => x.OrgItemId, 7).Add(x => x.AccountId, 3));

		Assert.Equal("", cut.Markup.Trim());
		Assert.Empty(_controller.Calls);
	}

	[Fact]
	public void NotRegisteredSetupSendsIssuanceForOrgAndAccount()
	{
		_controller.Available = true;

		var cut = Render<VerifiedIdSection>(p => p.Add(x => x.OrgItemId, 7).Add(x => x.AccountId, 3));
		cut.Find("button").Click();

		Assert.Equal(["status 7/3", "issue 7/3"], _controller.Calls);
	}

	private sealed class FakeVerifiedId : IVerifiedIdController
	{
		public bool Available;
		public List<string> Calls { get; } = [];

		public Task<bool> IsVerifiedIdAvailable(int orgItemId) => Task.FromResult(Available);

		public Task<VerifiedIdStatusUi> GetVerifiedIdStatus(int orgItemId, int accountId)
		{
			Calls.Add($"status {orgItemId}/{accountId}");
			return Task.FromResult(new VerifiedIdStatusUi { Status = VerifiedIdCredentialStatusUi.NotRegistered });
		}

		public Task<VerifiedIdStatusUi> CreateVerifiedIdIssuanceRequest(int orgItemId, int accountId)
		{
			Calls.Add($"issue {orgItemId}/{accountId}");
			return Task.FromResult(new VerifiedIdStatusUi { Status = VerifiedIdCredentialStatusUi.Confirmed });
		}

		public Task ResetVerifiedId(int orgItemId, int accountId) => Task.CompletedTask;
	}
}
