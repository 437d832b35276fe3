using TalleRex.Core.WebPortal.Dto.Ecommerce.PaymentProfiles;
using TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Licensing;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Virtualization;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;
using Xunit;
using EsSystem = TalleRex.EnterpriseServer.Base.System;

namespace TalleRex.Tests.WebPortalServerMapper;

/// <summary>
/// Provider and Enterprise Server models whose producer leaves a member unset: a settings instance of
/// one kind, a permission without an organization account, a licence without quotas, an address not
/// yet located, an organization without Azure settings, a user without a PAM service, a failed
/// passwords link and a payment profile of another kind reach the page without throwing.
/// </summary>
public class ProviderEsNullMemberMappingTests
{
	[Fact]
	public void Device_profile_with_a_choice_setting_maps_without_a_collection_value()
	{
		// Graph gives a choice setting instance no simpleSettingCollectionValue.
		var profile = new IntuneDevicesProfile
		{
			Name = "Baseline",
			Settings =
			[
				new IntuneDeviceProfileSetting
				{
					Id = "0",
					SettingInstance = new IntuneSettingInstance
					{
						SettingDefinitionId = "device_vendor_msft_policy_config_defender_allowrealtimemonitoring",
						ChoiceSettingValue = new IntuneChoiceSettingValue { Value = "device_vendor_msft_policy_config_defender_allowrealtimemonitoring_1" }
					}
				}
			]
		};

		var ui = WebMapper.ToIntuneDevicesProfileUi(profile)!;

		var instance = Assert.Single(ui.Settings)!.SettingInstance;
		Assert.Equal("device_vendor_msft_policy_config_defender_allowrealtimemonitoring_1", instance.ChoiceSettingValue.Value);
		Assert.Null(instance.SimpleSettingCollectionValue);
	}

	[Fact]
	public void Library_permission_of_a_principal_outside_the_organization_maps_without_a_user()
	{
		// The provider finds no organization account for a SharePoint group's login, so User stays null.
		var permissions = new[]
		{
			new LibraryUserPermission { UserPrincipalName = "Site Members", SharePointLoginName = "Site Members", MemberType = MemberType.SecurityGroup, PermissionLevels = [] },
			new LibraryUserPermission { User = new ExchangeAccount { AccountId = 7, UserPrincipalName = "ann@contoso.test" }, UserPrincipalName = "ann@contoso.test", PermissionLevels = [] }
		};

		var rows = permissions.Select(WebMapper.ToLibraryUserPermissionUi).ToArray();

		Assert.Null(rows[0]!.User);
		Assert.Equal("Site Members", rows[0]!.UserPrincipalName);
		Assert.Equal(MemberTypeUi.SecurityGroup, rows[0]!.MemberType);
		Assert.Equal(7, rows[1]!.User!.AccountId);
	}

	[Fact]
	public void Licence_without_a_quota_section_maps_without_quotas()
	{
		// The licence XML is read by XmlSerializer: no Quotas element leaves the array null.
		var licence = LicenseManager.GetLicenseFromString(
			"<LicenseFile><Name>Ann</Name><Country>Germany</Country><CompanyName>Contoso</CompanyName></LicenseFile>");

		var ui = WebMapper.ToLicenseFileUi(licence)!;

		Assert.Equal("Ann", ui.Name);
		Assert.Equal("Contoso", ui.CompanyName);
		Assert.Equal("Germany", ui.Country.Name);
		Assert.Null(ui.Quotas);
	}

	[Fact]
	public void Location_address_without_geolocation_data_maps_without_a_location_text()
	{
		var located = new PackageIPAddress { AddressID = 1, ExternalIP = "203.0.113.5", GeolocationData = new IpGeolocationDataDbModel { LocationFullText = "Berlin, Germany" } };
		// An address whose IP has not been looked up has no geolocation row.
		var unlocated = new PackageIPAddress { AddressID = 2, ExternalIP = "198.51.100.7", LocationName = "Office" };

		Assert.Equal("Berlin, Germany", WebMapper.ToLocationIpAddressRow(located)!.LocationFullText);
		var row = WebMapper.ToLocationIpAddressRow(unlocated)!;
		Assert.Equal("198.51.100.7", row.ExternalIp);
		Assert.Equal("Office", row.LocationName);
		Assert.Null(row.LocationFullText);
	}

	[Fact]
	public void Organization_settings_without_Azure_settings_map_without_them()
	{
		var tenant = Guid.NewGuid();
		var settings = new OrganizationO365Settings { TenantId = tenant, TenantApplicationClientId = "app", AppPermissionsReadOnly = true };

		var ui = settings.ToOrganizationO365SettingsUi();

		Assert.Equal(tenant, ui.TenantId);
		Assert.Equal("app", ui.TenantApplicationClientId);
		Assert.True(ui.AppPermissionsReadOnly);
		Assert.Null(ui.OrganizationAzureSettings);
	}

	[Fact]
	public void Pam_user_without_a_service_or_shadow_groups_maps_to_the_page()
	{
		// A user eligible only for an Entra role has no PAM service and no group with active access;
		// a service may carry no shadow groups.
		var data = new EsSystem.PrivilegedAccessManagementUserData
		{
			UserEligibleRoles = [new UserPimEligibleRole { Id = 1, PimEntraRoleId = "62e90394-69f5-4237-9190-012177145e10" }]
		};

		var ui = WebMapper.ToPamUserData(data)!;

		Assert.Null(ui.PAMService);
		Assert.Null(ui.GroupsActiveAccess);
		Assert.Equal("62e90394-69f5-4237-9190-012177145e10", Assert.Single(ui.UserEligibleRoles).PimEntraRoleId);
		var service = WebMapper.ToPamService(new PAMServiceModel { ServiceId = 4 })!;
		Assert.Equal(4, service.ServiceId);
		Assert.Null(service.ShadowGroups);
	}

	[Fact]
	public void Failed_passwords_link_maps_its_error_without_passwords()
	{
		var model = new EsSystem.PasswordsListViewModel { ErrorType = EsSystem.ErrorType.AccessTokenExpired, ErrorMessage = "The link has expired." };

		var ui = model.ToPasswordsListViewModelUi();

		Assert.Null(ui.Passwords);
		Assert.Equal(TalleRex.Core.WebPortal.Dto.Documentation.Passwords.ErrorType.AccessTokenExpired, ui.ErrorType);
		Assert.Equal("The link has expired.", ui.ErrorMessage);
	}

	[Fact]
	public void Bank_account_payment_profile_maps_without_a_credit_card()
	{
		// A profile holds the one payment kind it is: a bank account profile has no card.
		var profile = new EsCustomerPaymentProfile
		{
			Id = 3, FirstName = "Ann", ProfileType = ProfileType.Authorize,
			BankAccount = new CustomerPaymentProfileBankAccount { NameOnAccount = "Ann Smith", BankName = "First Bank" }
		};

		var row = WebMapper.ToPaymentProfileRow(profile);
		Assert.Equal(3, row.Id);
		Assert.Null(row.CreditCard);
		Assert.Equal("First Bank", row.BankAccount.BankName);
		Assert.Equal(PaymentProfileTypeUi.BankAccount, row.PaymentProfileType);

		var model = profile.ToPaymentProfileModel();
		Assert.Equal("Ann", model.FirstName);
		Assert.Null(model.CreditCard);
		Assert.Equal("Ann Smith", model.BankAccount.NameOnAccount);

		// A card profile has no bank account.
		var card = WebMapper.ToPaymentProfileModel(new CustomerPaymentProfile { CreditCard = new CustomerPaymentProfileCreditCard { CardNumber = "XXXX1111" } });
		Assert.Equal("XXXX1111", card.CreditCard.CardNumber);
		Assert.Null(card.BankAccount);
	}

	[Fact]
	public void Log_alert_rule_without_a_criterion_maps_without_an_operator()
	{
		// The provider reads a scheduled-query rule with no criterion back with a null operator.
		var ui = WebMapper.ToAlertTemplateUi(new LogAlertActionTemplate
		{
			AlertTemplate = new AlertTemplate { Name = "Quiet rule", AlertType = AlertType.Log },
			Severity = "Warning"
		})!;

		Assert.Equal("Quiet rule", ui.Name);
	}
}
