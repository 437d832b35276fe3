using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization.ActiveUsers;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The new-user form before creation: names trimmed (account and domain lower-cased), "None" means
/// no two-factor provider, signatures and a personal folder size only where they apply, and Exchange
/// Online use decided by account type and licences.
/// </summary>
public class ActiveUsersCreateServiceTests
{
	[Fact]
	public async Task The_form_is_normalised_and_exchange_online_use_follows_the_account_type_and_licences()
	{
		var fakes = new OrganizationServiceFakes();
		var service = new ActiveUsersCreateService(null, fakes.Provider, null, new PhoneNumberFormattingHelper(fakes.Provider), null, null, null);
		var model = new OrgUserCreationModel
		{
			DisplayName = " Ann Lee ", AccountName = " Ann.Lee ", DomainName = "Contoso.TEST", TwoFactorProvider = "None", Country = "US",
			EmailSignatureId = 4, IsNeedSetPersonalFolder = false, PersonalFolderSize = 25,
			IsO365User = true, ExchangeOnlineAccountType = ExchangeAccountType.ExchangeOnline, OfferIds = [], IsExchangeOnlineLicenseSelected = true,
		};

		await service.PrepareModel(model);

		Assert.Equal(("Ann Lee", "ann.lee", "contoso.test", null), (model.DisplayName, model.AccountName, model.DomainName, model.TwoFactorProvider));
		Assert.Equal((4, 0m), (model.EmailSignatureId, model.PersonalFolderSize));
		// An Exchange Online type with no offers is no Exchange Online user, even with a licence ticked.
		Assert.False(model.IsExchangeOnlineUser);

		// Neither a mailbox nor an Office 365 user: no signature, no Exchange Online.
		model = new OrgUserCreationModel { AccountName = "bob", Country = "US", EmailSignatureId = 4, IsNeedSetPersonalFolder = true, PersonalFolderSize = 25 };
		await service.PrepareModel(model);
		Assert.Equal((null, 25m, false), (model.EmailSignatureId, model.PersonalFolderSize, model.IsExchangeOnlineUser));

		// With offers, the selected licence makes it an Exchange Online user.
		model = new OrgUserCreationModel { Country = "US", IsO365User = true, ExchangeOnlineAccountType = ExchangeAccountType.ExchangeOnline, OfferIds = ["E3"], IsExchangeOnlineLicenseSelected = true };
		await service.PrepareModel(model);
		Assert.True(model.IsExchangeOnlineUser);
	}
}
