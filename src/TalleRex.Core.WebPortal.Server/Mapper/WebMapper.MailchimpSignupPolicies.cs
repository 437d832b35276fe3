/*
 * Converts between the flat string-keyed UserSettings store and the UI policy objects for
 * Mailchimp lists, automatic customer signup and subscription payment settings, and declares a
 * ConnectWise core mapping. Each read direction starts from a core mapping and then sets selected
 * properties by reading keys from the UserSettings indexer through Safe or Eval. Each write
 * direction builds a fresh UserSettings in a local function, one key per UI property, then passes
 * that same instance to a FillUserSettingsTypeCore overload. Every public mapping returns null
 * when given null.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using Riok.Mapperly.Abstractions;

using TalleRex.Base;
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.Users;

using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Shared.Helpers;


namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        #region Mailchimp Settings

        /// <summary>
        /// Mapperly's UserMapping with Default = true makes this hand-written method the one
        /// Mapperly uses whenever a generated mapping needs to turn UserSettings into
        /// MailchimpPolicyUi.
        /// </summary>
        [UserMapping(Default = true)]
        public static MailchimpPolicyUi ToMailchimpPolicyUi(UserSettings? source)
        {
            if (source is null) { return null; }
            // The core mapping runs first, so the explicit key reads below replace whatever it set
            // for ApiKey and List1 to List3.
            var target = ToMailchimpPolicyUiCore(source);

            // A missing key becomes an empty string here; the key is not trimmed on read, only on
            // save.
            target.ApiKey = Safe(() => source[UserSettings.MAILCHIMP_POLICY_API_KEY] ?? string.Empty);
            // Convert.ToBoolean(string) gives false for null and parses "true"/"false" in any
            // letter case, so a list with no stored keys comes back unused with an empty id and
            // name; any other text makes Convert.ToBoolean throw FormatException.
            target.List1 = Eval(() => new MembersListItemUi()
            {
                UseList = Convert.ToBoolean(source[UserSettings.MAILCHIMP_POLICY_LIST1_USE]),
                ListId = source[UserSettings.MAILCHIMP_POLICY_LIST1_ID] ?? string.Empty,
                ListName = source[UserSettings.MAILCHIMP_POLICY_LIST1_NAME] ?? string.Empty
            });
            // Lists 2 and 3 follow the same pattern as list 1, each with its own USE, ID and NAME
            // keys.
            target.List2 = Eval(() => new MembersListItemUi()
            {
                UseList = Convert.ToBoolean(source[UserSettings.MAILCHIMP_POLICY_LIST2_USE]),
                ListId = source[UserSettings.MAILCHIMP_POLICY_LIST2_ID] ?? string.Empty,
                ListName = source[UserSettings.MAILCHIMP_POLICY_LIST2_NAME] ?? string.Empty
            });
            target.List3 = Eval(() => new MembersListItemUi()
            {
                UseList = Convert.ToBoolean(source[UserSettings.MAILCHIMP_POLICY_LIST3_USE]),
                ListId = source[UserSettings.MAILCHIMP_POLICY_LIST3_ID] ?? string.Empty,
                ListName = source[UserSettings.MAILCHIMP_POLICY_LIST3_NAME] ?? string.Empty
            });

            return target;
        }

        /// <summary>
        /// Partial hook for the write direction; ToUserSettings calls it after the local function
        /// has filled the keys, so anything it writes lands on the same instance and can replace
        /// those keys.
        /// </summary>
        private static partial void FillUserSettingsTypeCore(MailchimpPolicyUi source, UserSettings target);

        [UserMapping(Default = true)]        public static UserSettings ToUserSettings(MailchimpPolicyUi? source)
        {
            if (source is null) { return null; }
            UserSettings target = ToUserSettingsCore(source);
            // This must follow ToUserSettingsCore because it needs the already created target.
            FillUserSettingsTypeCore(source, target); 
            return target; 
               
            // This call resolves to the local function rather than a class member. src is non-null
            // because of the guard above, but List1, List2 and List3 are dereferenced directly, so
            // each must be non-null.
            UserSettings ToUserSettingsCore(MailchimpPolicyUi? src)
            {
                var ret = new TalleRex.EnterpriseServer.Base.Users.UserSettings();
                // The API key is the only value trimmed, and a null key is stored as an empty
                // string; for example, " abc " is saved as "abc".
                ret[TalleRex.EnterpriseServer.Base.Users.UserSettings.MAILCHIMP_POLICY_API_KEY] = (src.ApiKey ?? string.Empty).Trim();
                // Flags are written with ToStringCc, while list ids and names are copied as they
                // are, null included.
                ret[TalleRex.EnterpriseServer.Base.Users.UserSettings.MAILCHIMP_POLICY_LIST1_USE] = src.List1.UseList.ToStringCc();
                ret[TalleRex.EnterpriseServer.Base.Users.UserSettings.MAILCHIMP_POLICY_LIST1_ID] = src.List1.ListId;
                ret[TalleRex.EnterpriseServer.Base.Users.UserSettings.MAILCHIMP_POLICY_LIST1_NAME] = src.List1.ListName;
                ret[TalleRex.EnterpriseServer.Base.Users.UserSettings.MAILCHIMP_POLICY_LIST2_USE] = src.List2.UseList.ToStringCc();
                ret[TalleRex.EnterpriseServer.Base.Users.UserSettings.MAILCHIMP_POLICY_LIST2_ID] = src.List2.ListId;
                ret[TalleRex.EnterpriseServer.Base.Users.UserSettings.MAILCHIMP_POLICY_LIST2_NAME] = src.List2.ListName;
                ret[TalleRex.EnterpriseServer.Base.Users.UserSettings.MAILCHIMP_POLICY_LIST3_USE] = src.List3.UseList.ToStringCc();
                ret[TalleRex.EnterpriseServer.Base.Users.UserSettings.MAILCHIMP_POLICY_LIST3_ID] = src.List3.ListId;
                ret[TalleRex.EnterpriseServer.Base.Users.UserSettings.MAILCHIMP_POLICY_LIST3_NAME] = src.List3.ListName;
                return ret;
            }
        }

        #endregion

        #region CustomerSignupPolicy
        /// <summary>
        /// Core mapping for the signup policy; its results for the four properties set below are
        /// replaced by the explicit key reads.
        /// </summary>
        private static partial CustomerAutomaticSignupPolicyUi ToCustomerAutomaticSignupPolicyUiCore(UserSettings source);

        public static CustomerAutomaticSignupPolicyUi ToCustomerAutomaticSignupPolicyUi(UserSettings? source)
        {
            if (source is null) { return null; }
            CustomerAutomaticSignupPolicyUi ret = ToCustomerAutomaticSignupPolicyUiCore(source);
            // As with the Mailchimp lists, a missing flag reads as false through
            // Convert.ToBoolean.
            ret.PolicyEnabled = Safe(() => Convert.ToBoolean(source[TalleRex.EnterpriseServer.Base.Users.UserSettings.TalleRex_POLICY_SELF_CREATED_USERS_ENABLED]));
            ret.ThankYouMessage = Safe(() => source[TalleRex.EnterpriseServer.Base.Users.UserSettings.SELF_CREATED_CUSTOMERS_POLICY_THANKYOU] ?? string.Empty);
            ret.CreateCustomerTitle = Safe(() => source[TalleRex.EnterpriseServer.Base.Users.UserSettings.SELF_CREATED_CUSTOMERS_POLICY_TITLE] ?? string.Empty);
            // The default hosting plan is stored under an e-commerce key but belongs to this
            // signup policy; a missing key reads as an empty string.
            ret.DefaultHostingPlan = Safe(() => source[TalleRex.EnterpriseServer.Base.Users.UserSettings.ECOMMERCE_POLICY_DefaultHostingPlan] ?? string.Empty);
            return ret;
        }

        private static partial void FillUserSettingsTypeCore(CustomerAutomaticSignupPolicyUi source,UserSettings target);

        [UserMapping(Default =true)]
        public static UserSettings ToUserSettings(CustomerAutomaticSignupPolicyUi? source)
        {
            if (source is null) { return null; }
            UserSettings target = ToUserSettingsCore(source);
            // Runs after the local function, so it can add keys to, or replace keys on, the same
            // UserSettings instance.
            FillUserSettingsTypeCore(source, target);
            return target;

            UserSettings ToUserSettingsCore(CustomerAutomaticSignupPolicyUi? src)
            {
                var ret = new UserSettings();
                // Only the enabled flag is converted; the message, title and plan strings are
                // stored unchanged, null included.
                ret[TalleRex.EnterpriseServer.Base.Users.UserSettings.TalleRex_POLICY_SELF_CREATED_USERS_ENABLED] = src.PolicyEnabled.ToStringCc();
                ret[TalleRex.EnterpriseServer.Base.Users.UserSettings.SELF_CREATED_CUSTOMERS_POLICY_THANKYOU] = src.ThankYouMessage;
                ret[TalleRex.EnterpriseServer.Base.Users.UserSettings.SELF_CREATED_CUSTOMERS_POLICY_TITLE] = src.CreateCustomerTitle;
                ret[TalleRex.EnterpriseServer.Base.Users.UserSettings.ECOMMERCE_POLICY_DefaultHostingPlan] = src.DefaultHostingPlan;
                return ret;
            }
        }
        #endregion

        #region SubscriptionPolicy
        /// <summary>
        /// Partial hook that runs after ToSubscriptionsPolicyUi2 has created the target, letting it
        /// fill or replace properties on that instance.
        /// </summary>
        private static partial void FillSubscriptionsPolicyUiCore(UserSettings source, SubscriptionsPolicyUi target);

        [UserMapping(Default = true)]
        public static SubscriptionsPolicyUi ToSubscriptionsPolicyUi(UserSettings? source)
        {
            if (source is null) { return null; }
            SubscriptionsPolicyUi target = ToSubscriptionsPolicyUi2(source);

            FillSubscriptionsPolicyUiCore(source, target);

            return target;
        }

        private static partial void FillUserSettingsTypeCore(SubscriptionsPolicyUi source, UserSettings target);

        /// <summary>
        /// Declared with this, so it can also be called as an extension method on a
        /// SubscriptionsPolicyUi.
        /// </summary>
        [UserMapping(Default =true)]
        public static UserSettings ToUserSettings(this SubscriptionsPolicyUi? source)
        {
            if (source is null) { return null; }
            UserSettings target = ToUserSettingsCore(source);

            FillUserSettingsTypeCore(source, target);

            return target;

            // A static local function cannot capture source, so it works only on src.
            // SubscriptionSettings, AuthorizeSettings, TaxJarSettings with its Address, and
            // WellsFargoGatewaySettings with its production, test and bank settings are all
            // dereferenced, so each must be non-null.
            static UserSettings ToUserSettingsCore(SubscriptionsPolicyUi? src)
            {
                var ret = new UserSettings();
                ret[UserSettings.ECOMMERCE_POLICY_Ecommerce_Enabled]                           = src.PolicyEnabled.ToStringCc();
                ret[UserSettings.ECOMMERCE_POLICY_ALLOW_CANCEL_IMMEDIATELY]           = src.SubscriptionSettings.ImmediateCancelAllowed.ToStringCc();
                ret[UserSettings.ECOMMERCE_POLICY_CancellationNote]                   = src.SubscriptionSettings.CancellationNote;
                ret[UserSettings.ECOMMERCE_POLICY_InvoiceMessage]                     = src.SubscriptionSettings.InvoiceMessage;
                // Numbers and flags in this group go through ToStringCc; the two text fields are
                // stored unchanged.
                ret[UserSettings.ECOMMERCE_POLICY_PRE_BILL_DAYS]                      = src.SubscriptionSettings.PreBillDays.ToStringCc();

                // Authorize settings
                ret[UserSettings.ECOMMERCE_POLICY_Enabled]                             =  src.AuthorizeSettings.AuthorizeEnabled.ToStringCc();
                // bool.ToString(IFormatProvider) ignores the provider and writes "True" or
                // "False", unlike the neighbouring flags that use ToStringCc.
                ret[UserSettings.ECOMMERCE_POLICY_AllowExistingProfileImport]          = src.AuthorizeSettings.AllowExistingProfileImport.ToString(CultureInfo.InvariantCulture);
                // The enum name is upper-cased; for example, a member named Sandbox would be
                // stored as "SANDBOX".
                ret[UserSettings.ECOMMERCE_POLICY_Environment]                         = src.AuthorizeSettings.SelectedEnvironment.ToString().ToUpperInvariant();
                ret[UserSettings.ECOMMERCE_POLICY_ApiLoginID]                           = src.AuthorizeSettings.ProductionSettings.LoginId;
                // Transaction keys fall back to an empty string when null, while login ids are
                // copied as they are and may be null.
                ret[UserSettings.ECOMMERCE_POLICY_ApiTransactionKey]                    = src.AuthorizeSettings.ProductionSettings.TransactionKey ?? string.Empty;
                ret[UserSettings.ECOMMERCE_POLICY_ApiLoginID_For_Test]                  = src.AuthorizeSettings.SandboxSettings.LoginId;
                ret[UserSettings.ECOMMERCE_POLICY_ApiTransactionKey_For_Test]           = src.AuthorizeSettings.SandboxSettings.TransactionKey ?? string.Empty;
                // These two day counts use the parameterless int ToString, which formats with the
                // current culture rather than the invariant culture.
                ret[UserSettings.ECOMMERCE_POLICY_NumberOfOverduePaymentDays]          = src.AuthorizeSettings.DaysOverdueBeforeSuspend.ToString();
                ret[UserSettings.ECOMMERCE_POLICY_NumberOfDaysExceedingCreditLimit]    = src.AuthorizeSettings.DaysOverdraftBeforeSuspend.ToString();
                ret[UserSettings.ECOMMERCE_POLICY_CreditCardEnabled]                   = src.AuthorizeSettings.CreditCardEnabled.ToStringCc();
                ret[UserSettings.ECOMMERCE_POLICY_BankAccountEnabled]                  = src.AuthorizeSettings.BankAccountEnabled.ToStringCc();

                //TAXJAR SETTINGS
                ret[UserSettings.ECOMMERCE_POLICY_TAXJAR_Enabled]                              = src.TaxJarSettings.TaxJarEnabled.ToStringCc();
                // The API token is stored as an empty string when null; the from-address parts
                // below are copied as they are.
                ret[UserSettings.ECOMMERCE_POLICY_TAXJAR_ApiToken]                             = src.TaxJarSettings.ApiToken ?? string.Empty;
                ret[UserSettings.ECOMMERCE_POLICY_TAXJAR_FromStreet]                           = src.TaxJarSettings.Address.Address;
                ret[UserSettings.ECOMMERCE_POLICY_TAXJAR_FromCity]                             = src.TaxJarSettings.Address.City;
                ret[UserSettings.ECOMMERCE_POLICY_TAXJAR_FromCountry]                          = src.TaxJarSettings.Address.Country;
                ret[UserSettings.ECOMMERCE_POLICY_TAXJAR_FromState]                            = src.TaxJarSettings.Address.State;
                ret[UserSettings.ECOMMERCE_POLICY_TAXJAR_FromZip]                              = src.TaxJarSettings.Address.ZipCode;

                //    Wells Fargo API SETTINGS
                ret[UserSettings.ECOMMERCE_POLICY_WFG_API_Enabled]                                      = src.WellsFargoGatewaySettings.WellsFargoGwEnabled.ToStringCc();
                // Unlike the Authorize environment, this enum name is stored without upper-casing.
                ret[UserSettings.ECOMMERCE_POLICY_WFG_ApiEnvironment]                                   = src.WellsFargoGatewaySettings.SelectedEnvironment.ToString();
                ret[UserSettings.ECOMMERCE_POLICY_WFG_ApiConsumerKey]                                   = src.WellsFargoGatewaySettings.ProdutionSettings.ConsumerKey;
                // Consumer secrets fall back to an empty string, but keys and certificate
                // thumbprints are copied as they are.
                ret[UserSettings.ECOMMERCE_POLICY_WFG_ApiConsumerSecret]                                = src.WellsFargoGatewaySettings.ProdutionSettings.ConsumerSecret ?? string.Empty;
                ret[UserSettings.ECOMMERCE_POLICY_WFG_ProductionCertificateThumbprint]                  = src.WellsFargoGatewaySettings.ProdutionSettings.CertificateThumbprint;
                ret[UserSettings.ECOMMERCE_POLICY_WFG_ApiConsumerKey_ForTest]                           = src.WellsFargoGatewaySettings.TestSettings.ConsumerKey;
                ret[UserSettings.ECOMMERCE_POLICY_WFG_ApiConsumerSecret_ForTest]                        = src.WellsFargoGatewaySettings.TestSettings.ConsumerSecret ?? string.Empty;
                ret[UserSettings.ECOMMERCE_POLICY_WFG_ValidationCertificateThumbprint]                  = src.WellsFargoGatewaySettings.TestSettings.CertificateThumbprint;
                ret[UserSettings.ECOMMERCE_POLICY_WFG_CompanyId]                                        = src.WellsFargoGatewaySettings.CompanyId;
                ret[UserSettings.ECOMMERCE_POLICY_WFG_BankName]                                         = src.WellsFargoGatewaySettings.BankSettings.BankName;
                ret[UserSettings.ECOMMERCE_POLICY_WFG_BankId]                                           = src.WellsFargoGatewaySettings.BankSettings.BankId;
                ret[UserSettings.ECOMMERCE_POLICY_WFG_BankAccountNumber]                                = src.WellsFargoGatewaySettings.BankSettings.BankAccountNumber;
                // The account type and payment format enum names are upper-cased, in the same way
                // as the Authorize environment.
                ret[UserSettings.ECOMMERCE_POLICY_WFG_BankAccountType]                                  = src.WellsFargoGatewaySettings.BankSettings.BankAccountType.ToString().ToUpperInvariant();
                ret[UserSettings.ECOMMERCE_POLICY_WFG_PaymentFormat]                                    = src.WellsFargoGatewaySettings.BankSettings.PaymentFormat.ToString().ToUpperInvariant();
                // The test payment id is read from the gateway settings themselves, not from
                // BankSettings like the fields around it.
                ret[UserSettings.ECOMMERCE_POLICY_WFG_PaymentIdForCheckTesting]                         = src.WellsFargoGatewaySettings.PaymentIdForTest;
                ret[UserSettings.ECOMMERCE_POLICY_WFG_BankAddress]                                      = src.WellsFargoGatewaySettings.BankSettings.Address.Address;
                ret[UserSettings.ECOMMERCE_POLICY_WFG_BankCity]                                         = src.WellsFargoGatewaySettings.BankSettings.Address.City;
                ret[UserSettings.ECOMMERCE_POLICY_WFG_BankCountry]                                      = src.WellsFargoGatewaySettings.BankSettings.Address.Country;
                ret[UserSettings.ECOMMERCE_POLICY_WFG_BankState]                                        = src.WellsFargoGatewaySettings.BankSettings.Address.State;
                ret[UserSettings.ECOMMERCE_POLICY_WFG_BankPostalCode]                                   = src.WellsFargoGatewaySettings.BankSettings.Address.ZipCode;
                // The returned object holds only the keys written above; FillUserSettingsTypeCore
                // then runs on it in the caller.
                return ret;
            }
        }
        #endregion

        #region ConnectWisePolicy
        /// <summary>
        /// Partial core mapping from UserSettings to ConnectWisePolicyUi, declared here with no
        /// hand-written wrapper or post-processing.
        /// </summary>
        private static partial ConnectWisePolicyUi ToConnectWisePolicyUiCore(UserSettings source);
        #endregion
    }
}
