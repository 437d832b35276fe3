using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using TalleRex.Core.WebPortal.Dto.Ecommerce.ApiClients;
using TalleRex.Core.WebPortal.Dto.Ecommerce.PaymentProfiles;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.EnterpriseServer.Base.Ecommerce;
using TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Core.WebPortal.Dto.Ecommerce.TaxJar;

namespace TalleRex.Core.WebPortal.Server.Mapper;

/// <summary>
/// Class for mapping data between EnterpriseServer, WebPortal DTO and WebPortal UI models.
/// </summary>
public static partial class WebMapper
{
	[GeneratedCode("Riok.Mapperly", "4.3.1.0")]
	private static void FillUserSettingsTypeCore(CreditLimitPolicyUi source, UserSettings target)
	{
		if (source is null)
			return;
	}

	public static UserSettings ToUserSettings(CreditLimitPolicyUi source)
	{
		UserSettings Construct(CreditLimitPolicyUi src)
		{
			UserSettings u = new();
			string settingName = UserSettings.EC_CREDIT_LIMIT_POLICY_Enabled;
			u[settingName] = src.Enabled.ToString(CultureInfo.InvariantCulture);
			string settingName0 = UserSettings.EC_CREDIT_LIMIT_POLICY_DomainRegistrarInTestMode;
			u[settingName0] = src.DomainRegistrarInTestMode.ToString(CultureInfo.InvariantCulture);
			string settingName1 = UserSettings.EC_CREDIT_LIMIT_POLICY_UseTestEnvironment;
			u[settingName1] = src.UseTestEnvironment.ToString(CultureInfo.InvariantCulture);
			string settingName2 = UserSettings.EC_CREDIT_LIMIT_POLICY_AutomaticallySuspendSubscriptions;
			u[settingName2] = src.AutomaticallySuspendSubscriptions.ToString(CultureInfo.InvariantCulture);
			string settingName3 = UserSettings.EC_CREDIT_LIMIT_POLICY_SubscriptionsCreditLimit;
			u[settingName3] = src.CreditLimit.ToString(CultureInfo.InvariantCulture);
			string settingName4 = UserSettings.EC_CREDIT_LIMIT_POLICY_InvoiceTerms;
			u[settingName4] = src.InvoiceTerms.ToString(CultureInfo.InvariantCulture);
			return u;
		}
		if (source is null)
			return null;
		UserSettings ret = Construct(source);
		FillUserSettingsTypeCore(source, ret);
		return ret;
	}

	[GeneratedCode("Riok.Mapperly", "4.3.1.0")]
	[return: NotNullIfNotNull(nameof(source))]
	public static EcAddonInfo ToEcAddonInfo(AddonDomainInfoUi source)
	{
		if (source is null)
			return null;

		var target = new EcAddonInfo();
		return target;
	}

	[GeneratedCode("Riok.Mapperly", "4.3.1.0")]
	[return: NotNullIfNotNull(nameof(source))]
	public static ProductOverriddenPrice ToProductOverriddenPrice(this ProductOverridenPriceUi source)
	{
		if (source is null)
			return null;

		var target = new ProductOverriddenPrice
		{
			Price = source.Price,
			SetupFee = source.SetupFee
		};
		return target;
	}

	[GeneratedCode("Riok.Mapperly", "4.3.1.0")]
	[return: NotNullIfNotNull(nameof(source))]
	public static ProductOverridenPriceUi ToProductOverridenPriceUi(this ProductOverriddenPrice source)
	{
		if (source is null)
			return null;

		var target = new ProductOverridenPriceUi
		{
			Price = source.Price,
			SetupFee = source.SetupFee
		};
		return target;
	}

	[GeneratedCode("Riok.Mapperly", "4.3.1.0")]
	[return: NotNullIfNotNull(nameof(source))]
	public static EcAddonInfo ToEcAddonInfo(PurchaseProductInfoUi source)
	{
		if (source is null)
			return null;

		var target = new EcAddonInfo
		{
			PlanId = source.PlanId,
			Qty = source.Qty,
			ExistingPackageAddonId = source.ExistingPackageAddonId,
			Domains = AsAutoMapper17(source.Domains),
			PriceId = source.PriceId,
			OverridenPrice = ToProductOverriddenPrice(source.OverridenPrice),
			MinBillingAt = source.MinBillingAt
		};
		return target;
	}

	[GeneratedCode("Riok.Mapperly", "4.3.1.0")]
	[return: NotNullIfNotNull(nameof(source))]
	public static EcSubscriptionBillingAddress ToEcSubscriptionBillingAddress(this SubscriptionBillingAddressUi source)
	{
		if (source is null)
			return null;

		var target = new EcSubscriptionBillingAddress
		{
			Id = source.Id,
			UserId = source.UserId,
			SubscriptionId = source.SubscriptionId,
			City = source.City,
			Country = source.Country,
			State = source.State,
			Street = source.Address,
			Zip = source.ZipCode,
			Email = source.Email
		};
		return target;
	}

	[GeneratedCode("Riok.Mapperly", "4.3.1.0")]
	[return: NotNullIfNotNull(nameof(source))]
	public static SubscriptionBillingAddressUi ToSubscriptionBillingAddressUi(this EcSubscriptionBillingAddress source)
	{
		if (source is null)
			return null;

		var target = new SubscriptionBillingAddressUi
		{
			Id = source.Id,
			UserId = source.UserId,
			SubscriptionId = source.SubscriptionId,
			Email = source.Email,
			Address = source.Street,
			City = source.City,
			Country = source.Country,
			State = source.State,
			ZipCode = source.Zip
		};
		return target;
	}

	[GeneratedCode("Riok.Mapperly", "4.3.1.0")]
	[return: NotNullIfNotNull(nameof(source))]
	public static TaxJarAddress ToTaxJarAddress(this SubscriptionBillingAddressUi source)
	{
		if (source is null)
			return null;

		var target = new TaxJarAddress
		{
			Id = source.Id,
			City = source.City,
			Country = source.Country,
			State = source.State,
			Street = source.Address,
			Zip = source.ZipCode
		};
		return target;
	}

	[GeneratedCode("Riok.Mapperly", "4.3.1.0")]
	[return: NotNullIfNotNull(nameof(source))]
	public static SubscriptionBillingAddressUi ToSubscriptionBillingAddressUi(this TaxJarAddress source)
	{
		if (source is null)
			return null;

		var target = new SubscriptionBillingAddressUi
		{
			Id = source.Id,
			Address = source.Street,
			City = source.City,
			Country = source.Country,
			State = source.State,
			ZipCode = source.Zip
		};
		return target;
	}

	[GeneratedCode("Riok.Mapperly", "4.3.1.0")]
	[return: NotNullIfNotNull(nameof(source))]
	public static SubscriptionBillingAddressUi ToSubscriptionBillingAddressUi(this UserInfo source)
	{
		if (source is null)
			return null;

		var target = new SubscriptionBillingAddressUi
		{
			UserId = source.UserId,
			Email = source.Email,
			Fax = StringAsIs(source.Fax),
			SecondaryPhone = StringAsIs(source.SecondaryPhone),
			PhoneNumber = StringAsIs(source.PrimaryPhone),
			Address = source.Address,
			City = source.City,
			Country = source.Country,
			State = source.State,
			ZipCode = source.Zip
		};
		return target;
	}

	[GeneratedCode("Riok.Mapperly", "4.3.1.0")]
	[return: NotNullIfNotNull(nameof(source))]
	public static TaxJarOrderPriceUi ToTaxJarOrderPriceUi(this TaxJarOrderPrice source)
	{
		if (source is null)
			return null;

		var target = new TaxJarOrderPriceUi
		{
			Amount = source.Amount,
			TaxAmount = source.TaxAmount,
			TaxRate = source.TaxRate,
			OrderItems = AsAutoMapper179(source.OrderItems),
			TotalAmount = source.TotalAmount
		};
		return target;
	}

	[GeneratedCode("Riok.Mapperly", "4.3.1.0")]
	[return: NotNullIfNotNull(nameof(source))]
	public static TaxJarLineItemUi ToTaxJarLineItemUi(TaxJarLineItem source)
	{
		if (source is null)
			return null;

		var target = new TaxJarLineItemUi
		{
			Id = source.Id,
			Quantity = source.Quantity,
			ProductTaxCode = source.ProductTaxCode,
			UnitPrice = source.UnitPrice,
			Description = source.Description
		};
		return target;
	}

	[GeneratedCode("Riok.Mapperly", "4.3.1.0")]
	[return: NotNullIfNotNull(nameof(source))]
	public static CustomerPaymentProfileCreditAccount ToCustomerPaymentProfileCeditAccount(CustomerPaymentProfileCreditAccountUi source)
	{
		if (source is null)
			return null;

		var target = new CustomerPaymentProfileCreditAccount
		{
			CreditAccountName = source.CreditAccountName
		};
		return target;
	}

	[GeneratedCode("Riok.Mapperly", "4.3.1.0")]
	[return: NotNullIfNotNull(nameof(source))]
	public static CustomerPaymentProfileCreditAccountUi ToCustomerPaymentProfileCreditAccountUi(CustomerPaymentProfileCreditAccount source)
	{
		if (source is null)
			return null;

		var target = new CustomerPaymentProfileCreditAccountUi
		{
			CreditAccountName = source.CreditAccountName
		};
		return target;
	}

	[GeneratedCode("Riok.Mapperly", "4.3.1.0")]
	[return: NotNullIfNotNull(nameof(source))]
	private static PaymentProfileModel ToPaymentProfileModelCore(UserInfo source)
	{
		if (source is null)
			return null;

		var target = new PaymentProfileModel
		{
			FirstName = source.FirstName,
			LastName = source.LastName,
			Fax = StringAsIs(source.Fax),
			SecondaryPhone = StringAsIs(source.SecondaryPhone),
			PhoneNumber = StringAsIs(source.PrimaryPhone),
			Address = source.Address,
			City = source.City,
			Country = source.Country,
			State = source.State,
			ZipCode = source.Zip
		};
		return target;
	}

	public static PaymentProfileModel ToPaymentProfileModel(this UserInfo source)
	{
		if (source is null)
			return null;
		PaymentProfileModel  target = ToPaymentProfileModelCore(source);
		target.Id = Safe(() => 0);
		return target;
	}

	[GeneratedCode("Riok.Mapperly", "4.3.1.0")]
	[return: NotNullIfNotNull(nameof(source))]
	public static AddressWithPhonesUi ToAddressWithPhonesUi(CustomerPaymentProfile source)
	{
		if (source is null)
			return null;

		var target = new AddressWithPhonesUi
		{
			Fax = StringAsIs(source.Fax),
			PhoneNumber = StringAsIs(source.Phone),
			Address = source.Address,
			City = source.City,
			Country = source.Country,
			State = source.State,
			ZipCode = source.Zip
		};
		return target;
	}

	[GeneratedCode("Riok.Mapperly", "4.3.1.0")]
	[return: NotNullIfNotNull(nameof(source))]
	public static CustomerPaymentProfile ToCustomerPaymentProfile(AddressWithPhonesUi source)
	{
		if (source is null)
			return null;

		var target = new CustomerPaymentProfile
		{
			Address = source.Address,
			City = source.City,
			State = source.State,
			Zip = source.ZipCode,
			Country = source.Country,
			Phone = source.PhoneNumber,
			Fax = source.Fax
		};
		return target;
	}

	[GeneratedCode("Riok.Mapperly", "4.3.1.0")]
	[return: NotNullIfNotNull(nameof(source))]
	public static PaymentProfileModel ToPaymentProfileModel(CustomerPaymentProfile source)
	{
		if (source is null)
			return null;

		var target = new PaymentProfileModel
		{
			CustomerPaymentProfileId = source.CustomerPaymentProfileId,
			CustomerType = ToCustomerPaymentProfileTypeUi(source.CustomerType),
			ProfileType = ToProfileTypeUi(source.ProfileType),
			DefaultPaymentProfile = source.DefaultPaymentProfile,
			FirstName = source.FirstName,
			LastName = source.LastName,
			Company = source.Company,
			CreditCard = ToCustomerPaymentProfileCreditCardUi(source.CreditCard),
			BankAccount = ToCustomerPaymentProfileBankAccountUi(source.BankAccount),
			ACHBankAccount = ToBankInformationUi(source.ACHBankAccount),
			Fax = StringAsIs(source.Fax),
			PhoneNumber = StringAsIs(source.Phone),
			Address = source.Address,
			City = source.City,
			Country = source.Country,
			State = source.State,
			ZipCode = source.Zip
		};
		return target;
	}

	[GeneratedCode("Riok.Mapperly", "4.3.1.0")]
	[return: NotNullIfNotNull(nameof(source))]
	public static CustomerPaymentProfile ToCustomerPaymentProfile(PaymentProfileModel source)
	{
		if (source is null)
			return null;

		var target = new CustomerPaymentProfile
		{
			CustomerPaymentProfileId = source.CustomerPaymentProfileId,
			CustomerType = AsAutoMapper11(source.CustomerType),
			ProfileType = ToProfileType(source.ProfileType),
			DefaultPaymentProfile = source.DefaultPaymentProfile,
			FirstName = source.FirstName,
			LastName = source.LastName,
			Company = source.Company,
			Address = source.Address,
			City = source.City,
			State = source.State,
			Zip = source.ZipCode,
			Country = source.Country,
			Phone = source.PhoneNumber,
			Fax = source.Fax,
			CreditCard = ToCustomerPaymentProfileCreditCard(source.CreditCard),
			BankAccount = ToCustomerPaymentProfileBankAccount(source.BankAccount),
			ACHBankAccount = ToBankInformation(source.ACHBankAccount)
		};
		return target;
	}

	[GeneratedCode("Riok.Mapperly", "4.3.1.0")]
	[return: NotNullIfNotNull(nameof(source))]
	public static PaymentProfileModel ToPaymentProfileModel(this EsCustomerPaymentProfile source)
	{
		if (source is null)
			return null;

		var target = new PaymentProfileModel
		{
			Id = source.Id,
			CustomerPaymentProfileId = source.CustomerPaymentProfileId,
			CustomerType = ToCustomerPaymentProfileTypeUi(source.CustomerType),
			ProfileType = ToProfileTypeUi(source.ProfileType),
			DefaultPaymentProfile = source.DefaultPaymentProfile,
			FirstName = source.FirstName,
			LastName = source.LastName,
			Company = source.Company,
			CreditCard = ToCustomerPaymentProfileCreditCardUi(source.CreditCard),
			BankAccount = ToCustomerPaymentProfileBankAccountUi(source.BankAccount),
			ACHBankAccount = ToBankInformationUi(source.ACHBankAccount),
			Fax = StringAsIs(source.Fax),
			PhoneNumber = StringAsIs(source.Phone),
			Address = source.Address,
			City = source.City,
			Country = source.Country,
			State = source.State,
			ZipCode = source.Zip
		};
		return target;
	}
}
