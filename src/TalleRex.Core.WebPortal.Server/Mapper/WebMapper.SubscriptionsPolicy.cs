/*
 * Builds the web portal's subscriptions policy view model from a UserSettings store by reading
 * each value through its string indexer with a named key. One object initializer fills nested
 * objects for subscription billing, an authorize section with production and sandbox credentials,
 * TaxJar tax settings with a from-address, and Wells Fargo gateway settings with production and
 * test credentials and bank details. Nothing is written back and no state is kept between calls,
 * so the result depends only on the settings passed in. Each stored string becomes a boolean,
 * integer, enum or text field under a fixed fallback rule, described at the method.
 */
using TalleRex.Base;
using TalleRex.Base.Extensions;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Shared;
using System.Globalization;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.WellsFargo;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base;
 

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        #region Policies / TalleRex Controls
        #region SubscriptionsPolicy

        /// <summary>
        /// Convert.ToBoolean turns a null value into false, but CreditCardEnabled and
        /// BankAccountEnabled are also true when the value is null or empty, so null gives true and
        /// "False" gives false. Integers fall back to 0 when TryParse fails: "7" gives 7 and "abc"
        /// gives 0. Enums are parsed ignoring case and fall back to the enum's default value. Most
        /// text fields turn null into an empty string, but CancellationNote, InvoiceMessage and
        /// both addresses' Country and State keep null. A missing test payment id falls back to the
        /// first entry of ACHPayment.PaymentIdsForTest, or null if that sequence is empty.
        /// </summary>
        internal static SubscriptionsPolicyUi ToSubscriptionsPolicyUi2(UserSettings src) =>
          new SubscriptionsPolicyUi()
          {
              PolicyEnabled = Convert.ToBoolean(src[UserSettings.ECOMMERCE_POLICY_Ecommerce_Enabled]),
              SubscriptionSettings = new SubscriptionSettingsUi
              {
                  ImmediateCancelAllowed = Convert.ToBoolean(src[UserSettings.ECOMMERCE_POLICY_ALLOW_CANCEL_IMMEDIATELY]),
                  CancellationNote = src[UserSettings.ECOMMERCE_POLICY_CancellationNote],
                  InvoiceMessage = src[UserSettings.ECOMMERCE_POLICY_InvoiceMessage],
                  PreBillDays = int.TryParse(src[UserSettings.ECOMMERCE_POLICY_PRE_BILL_DAYS], out int preBillDays) ? preBillDays : 0
              },
              AuthorizeSettings = new SubscriptionAuthorizeSettingsUi
              {
                  AuthorizeEnabled = Convert.ToBoolean(src[UserSettings.ECOMMERCE_POLICY_Enabled]),
                  AllowExistingProfileImport = Convert.ToBoolean(src[UserSettings.ECOMMERCE_POLICY_AllowExistingProfileImport], CultureInfo.InvariantCulture),
                  SelectedEnvironment = Enum.TryParse(src[UserSettings.ECOMMERCE_POLICY_Environment], true, out SubscriptionAuthorizeEnvironments env) ? env : default,
                  ProductionSettings = new SubscriptionAuthorizeEnvironmentUi
                  {
                      LoginId = src[UserSettings.ECOMMERCE_POLICY_ApiLoginID] ?? string.Empty,
                      TransactionKey = src[UserSettings.ECOMMERCE_POLICY_ApiTransactionKey] ?? string.Empty
                  },
                  SandboxSettings = new SubscriptionAuthorizeEnvironmentUi
                  {
                      LoginId = src[UserSettings.ECOMMERCE_POLICY_ApiLoginID_For_Test] ?? string.Empty,
                      TransactionKey = src[UserSettings.ECOMMERCE_POLICY_ApiTransactionKey_For_Test] ?? string.Empty
                  },
                  DaysOverdueBeforeSuspend = int.TryParse(src[UserSettings.ECOMMERCE_POLICY_NumberOfOverduePaymentDays], out int days) ? days : 0,
                  DaysOverdraftBeforeSuspend = int.TryParse(src[UserSettings.ECOMMERCE_POLICY_NumberOfDaysExceedingCreditLimit], out int daysOv) ? daysOv : 0,
                  CreditCardEnabled = Convert.ToBoolean(src[UserSettings.ECOMMERCE_POLICY_CreditCardEnabled]) || src[UserSettings.ECOMMERCE_POLICY_CreditCardEnabled].IsNullOrEmpty(),
                  BankAccountEnabled = Convert.ToBoolean(src[UserSettings.ECOMMERCE_POLICY_BankAccountEnabled]) || src[UserSettings.ECOMMERCE_POLICY_BankAccountEnabled].IsNullOrEmpty()
              },
              TaxJarSettings = new TaxJarSettingsUi
              {
                  TaxJarEnabled = Convert.ToBoolean(src[UserSettings.ECOMMERCE_POLICY_TAXJAR_Enabled]),
                  ApiToken = src[UserSettings.ECOMMERCE_POLICY_TAXJAR_ApiToken] ?? string.Empty,
                  Address = new TalleRex.Core.WebPortal.Dto.Shared.Address.AddressUi
                  {
                      Address = src[UserSettings.ECOMMERCE_POLICY_TAXJAR_FromStreet] ?? string.Empty,
                      City = src[UserSettings.ECOMMERCE_POLICY_TAXJAR_FromCity] ?? string.Empty,
                      Country = src[UserSettings.ECOMMERCE_POLICY_TAXJAR_FromCountry],
                      State = src[UserSettings.ECOMMERCE_POLICY_TAXJAR_FromState],
                      ZipCode = src[UserSettings.ECOMMERCE_POLICY_TAXJAR_FromZip] ?? string.Empty
                  }
              },
              WellsFargoGatewaySettings = new WellsFargoGatewaySettingsUi
              {
                  WellsFargoGwEnabled = Convert.ToBoolean(src[UserSettings.ECOMMERCE_POLICY_WFG_API_Enabled]),
                  SelectedEnvironment = Enum.TryParse(src[UserSettings.ECOMMERCE_POLICY_WFG_ApiEnvironment], true, out WellsFargoGatewayEnvironments wfgEnv) ? wfgEnv : default,
                  ProdutionSettings = new WellsFargoGatewayEnvironmentCredentialsUi
                  {
                      ConsumerKey = src[UserSettings.ECOMMERCE_POLICY_WFG_ApiConsumerKey] ?? string.Empty,
                      ConsumerSecret = src[UserSettings.ECOMMERCE_POLICY_WFG_ApiConsumerSecret] ?? string.Empty,
                      CertificateThumbprint = src[UserSettings.ECOMMERCE_POLICY_WFG_ProductionCertificateThumbprint] ?? string.Empty
                  },
                  TestSettings = new WellsFargoGatewayEnvironmentCredentialsUi
                  {
                      ConsumerKey = src[UserSettings.ECOMMERCE_POLICY_WFG_ApiConsumerKey_ForTest] ?? string.Empty,
                      ConsumerSecret = src[UserSettings.ECOMMERCE_POLICY_WFG_ApiConsumerSecret_ForTest] ?? string.Empty,
                      CertificateThumbprint = src[UserSettings.ECOMMERCE_POLICY_WFG_ValidationCertificateThumbprint] ?? string.Empty
                  },
                  CompanyId = src[UserSettings.ECOMMERCE_POLICY_WFG_CompanyId] ?? string.Empty,
                  PaymentIdForTest = src[UserSettings.ECOMMERCE_POLICY_WFG_PaymentIdForCheckTesting] ?? ACHPayment.PaymentIdsForTest.FirstOrDefault(),
                  BankSettings = new WellsFargoGatewayBankSettingsUi
                  {
                      BankName = src[UserSettings.ECOMMERCE_POLICY_WFG_BankName] ?? string.Empty,
                      Address = new TalleRex.Core.WebPortal.Dto.Shared.Address.AddressUi
                      {
                          Address = src[UserSettings.ECOMMERCE_POLICY_WFG_BankAddress] ?? string.Empty,
                          City = src[UserSettings.ECOMMERCE_POLICY_WFG_BankCity] ?? string.Empty,
                          Country = src[UserSettings.ECOMMERCE_POLICY_WFG_BankCountry],
                          State = src[UserSettings.ECOMMERCE_POLICY_WFG_BankState],
                          ZipCode = src[UserSettings.ECOMMERCE_POLICY_WFG_BankPostalCode] ?? string.Empty
                      },
                      BankId = src[UserSettings.ECOMMERCE_POLICY_WFG_BankId] ?? string.Empty,
                      BankAccountNumber = src[UserSettings.ECOMMERCE_POLICY_WFG_BankAccountNumber] ?? string.Empty,
                      BankAccountType = Enum.TryParse(src[UserSettings.ECOMMERCE_POLICY_WFG_BankAccountType], true, out TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.BankAccountType accType) ? accType : default,
                      PaymentFormat = Enum.TryParse(src[UserSettings.ECOMMERCE_POLICY_WFG_PaymentFormat], true, out TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.PaymentFormat payFormat) ? payFormat : default
                  }
              }
          };
        #endregion
        #endregion
    }
}
