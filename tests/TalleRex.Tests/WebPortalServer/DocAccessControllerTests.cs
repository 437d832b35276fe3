using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Server.Controllers.Documentation;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Confirming an access request: each two-factor provider offers its kind of confirmation; a code
/// is sent by e-mail or SMS only, under a new request id, and a sending failure is thrown.
/// </summary>
public class DocAccessControllerTests
{
	[Fact]
	public async Task Providers_offer_their_confirmation_and_only_email_and_sms_send_a_code()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetTwoFactorProviders", new List<TwoFactorProvider> { TwoFactorProvider.SMS, TwoFactorProvider.Email, TwoFactorProvider.Authenticator })
			.On("SendRequestItemAccessCreationConfirmSms", -5);
		var controller = new DocAccessController(fakes.Provider, null!, null!);

		Assert.Equal([DocAccessRequestConfirmType.Sms, DocAccessRequestConfirmType.Email, DocAccessRequestConfirmType.AuthenticatorOtp],
			await controller.GetDocAccessRequestConfirmTypes());

		// The e-mail goes under the request id handed back; an authenticator needs nothing sent.
		var requestId = await controller.SendRequestItemAccessCreationConfirm(DocAccessRequestConfirmType.Email);
		Assert.NotEqual(Guid.Empty, requestId);
		Assert.Equal(requestId, fakes.ArgsOf("SendRequestItemAccessCreationConfirmEmail")[0]);
		Assert.NotEqual(requestId, await controller.SendRequestItemAccessCreationConfirm(DocAccessRequestConfirmType.AuthenticatorOtp));
		Assert.Single(fakes.Calls, c => c.Name.StartsWith("SendRequestItemAccessCreationConfirm"));

		await Assert.ThrowsAsync<ApiException>(() => controller.SendRequestItemAccessCreationConfirm(DocAccessRequestConfirmType.Sms));
	}

	[Fact]
	public async Task An_assets_access_is_checked_under_the_linked_type_that_the_asset_manager_grants_it()
	{
		var fakes = new OrganizationServiceFakes();
		await new DocAccessController(fakes.Provider, null!, null!).HasDocumentationAccess(DocItemType.Asset, 5);

		// AssetManagerAssetsController keeps an asset's access items under AssetManager.
		Assert.Equal(TalleRex.EnterpriseServer.Base.Documentation.TaggedItems.LinkedItemType.AssetManager, fakes.ArgsOf("HasDocumentationAccess")[0]);
	}
}
