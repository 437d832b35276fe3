// src/TalleRex.Core.WebPortal.Server/Mapper/Manual-partials/WebMapper.Ecommerce.cs
using System;using System.Collections.Generic;using System.Data;using System.Globalization;using System.Linq;using Riok.Mapperly.Abstractions;
using TalleRex.Core.WebPortal.Dto.Ecommerce;using TalleRex.Core.WebPortal.Dto.Ecommerce.ApiClients;using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Dto.Ecommerce.PaymentProfiles;using TalleRex.Core.WebPortal.Dto.Settings.Policies.Ecommerce;using TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;
using TalleRex.EnterpriseServer.Base.Azure;using TalleRex.EnterpriseServer.Base.Ecommerce;using TalleRex.EnterpriseServer.Base.Users;using DomainEcommerceSettings=TalleRex.EnterpriseServer.Base.Users.UserSettings;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        /// <summary>
        /// Mapperly generates the bodies of these partial declarations, and most come in pairs that
        /// convert the same shape between the domain type and its Ui counterpart in each direction.
        /// The bank account and credit card mappings accept and return null.
        /// </summary>
        public static partial CustomerPaymentProfileBankAccountUi? ToCustomerPaymentProfileBankAccountUi(CustomerPaymentProfileBankAccount? source);

        public static partial CustomerPaymentProfileBankAccount? ToCustomerPaymentProfileBankAccount(CustomerPaymentProfileBankAccountUi? source);

        public static partial MonthCodeUi ToMonthCodeUi(MonthCode source);

        public static partial MonthCode ToMonthCode(MonthCodeUi source);

        public static partial CustomerPaymentProfileCreditCardUi? ToCustomerPaymentProfileCreditCardUi(CustomerPaymentProfileCreditCard? source);

        public static partial CustomerPaymentProfileCreditCard? ToCustomerPaymentProfileCreditCard(CustomerPaymentProfileCreditCardUi? source);

        public static partial CustomerPaymentProfileTypeUi ToCustomerPaymentProfileTypeUi(CustomerPaymentProfileType source);

        public static partial CustomerPaymentProfileType ToCustomerPaymentProfileType(CustomerPaymentProfileTypeUi source);

        public static partial ProfileTypeUi ToProfileTypeUi(ProfileType source);

        public static partial ProfileType ToProfileType(ProfileTypeUi source);

        public static partial CustomerPaymentProfileUi ToCustomerPaymentProfileUi(CustomerPaymentProfile source);

        public static partial CustomerPaymentProfile ToCustomerPaymentProfile(CustomerPaymentProfileUi source);

        public static partial CustomerProfileUi ToCustomerProfileUi(this CustomerProfile source);

        public static partial CustomerProfile ToCustomerProfile(CustomerProfileUi source);

        public static partial InvoiceTermUi ToInvoiceTermUi(this InvoiceTerm source);

        public static partial InvoiceTerm ToInvoiceTerm(InvoiceTermUi source);

        /// <summary>
        /// The generated mapper leaves ImageId unset so that the public wrapper below can supply it
        /// with a null-to-zero conversion.
        /// </summary>
        [MapperIgnoreTarget(nameof(ProductCategoryUi.ImageId))]
        private static partial ProductCategoryUi ToProductCategoryUiCore(ProductCategory source);

        public static ProductCategoryUi ToProductCategoryUi(ProductCategory source)
        {
            // A null source returns null before the generated mapper runs.
            if (source == null)
                return null;

            var result = ToProductCategoryUiCore(source);
            // GetValueOrDefault turns a missing image id into 0, so the UI type holds a plain
            // number, e.g. null becomes 0 and 12 stays 12.
            result.ImageId = Safe(() => source.ImageId.GetValueOrDefault());
            return result;
        }

        /// <summary>
        /// This is the reverse of the ImageId handling above, and it is also skipped by the
        /// generated mapper and set by hand.
        /// </summary>
        [MapperIgnoreTarget(nameof(ProductCategory.ImageId))]
        private static partial ProductCategory ToProductCategoryCore(ProductCategoryUi source);

        public static ProductCategory ToProductCategory(ProductCategoryUi source)
        {
            if (source == null)
                return null;

            var result = ToProductCategoryCore(source);
            // This undoes the UI convention, so 0 goes back to null and any other value passes
            // through. A null id therefore round-trips as null → 0 → null.
            result.ImageId = Safe<int?>(() => source.ImageId != 0 ? source.ImageId : null);
            return result;
        }

        public static partial SubscriptionUi ToSubscriptionUi(this Subscription source);

        public static partial Subscription ToSubscription(this SubscriptionUi source);

        /// <summary>
        /// Rows are built by the shared ReadRows helper with no per-row callback.
        /// </summary>
        public static List<SubscriptionRow> ToSubscriptionRowList(this IDataReader reader) =>
            ReadRows<SubscriptionRow>(reader);

        public static partial SubscriptionsBriefInfoUi ToSubscriptionsBriefInfoUi(this SubscriptionsBriefInfo source);

        public static partial LiveAzureEntitlementUi ToLiveAzureEntitlementUi(LiveAzureEntitlement source);

        public static partial AzureBillingStartDateUi ToAzureBillingStartDateUi(EcAzureBillingStartDate source);

        /// <summary>
        /// Name and PaymentProfileType have no direct source member to copy, so both are set in
        /// ToPaymentProfileRow.
        /// </summary>
        [MapperIgnoreTarget(nameof(PaymentProfileRow.Name))]
        [MapperIgnoreTarget(nameof(PaymentProfileRow.PaymentProfileType))]
        private static partial PaymentProfileRow ToPaymentProfileRowCore(EsCustomerPaymentProfile source);

        public static PaymentProfileRow ToPaymentProfileRow(EsCustomerPaymentProfile source)
        {
            if (source == null)
                return null;

            var result = ToPaymentProfileRowCore(source);
            // The display name is the profile's own ToString text.
            result.Name = Safe(() => source.ToString());
            // The type is derived from the whole profile by MapPaymentProfileType rather than
            // copied from a single field.
            result.PaymentProfileType = Safe(() => MapPaymentProfileType(source));
            return result;
        }

        /// <summary>
        /// After ReadRows fills each row, the callback sets three properties from columns that need
        /// parsing. The trailing names are those same three properties.
        /// </summary>
        public static List<TransactionRow> ToTransactionRowList(this IDataReader reader) =>
            ReadRows<TransactionRow>(reader, (src, row) =>
            {
                // The Attachments column holds comma-separated integer ids parsed with the
                // invariant culture, and empty entries are dropped, e.g. "3,,7" gives [3, 7]. An
                // empty value gives an empty array, and a non-numeric entry makes int.Parse throw.
                row.Attachments = src["Attachments"].ToString()
                    .Split(',', StringSplitOptions.RemoveEmptyEntries)
                    .Select(x => int.Parse(x, CultureInfo.InvariantCulture))
                    .ToArray();
                // The state comes from the TransactionStateName column, which is parsed as text
                // into the enum.
                row.TransactionState = ParseEnum<TransactionStateUi>(src["TransactionStateName"].ToString());
                // This re-joins the comma-separated pieces as ", "-separated trimmed text. Trace
                // for "a, b,,c": the split gives "a", " b" and "c", and the aggregate builds ", a,
                // b, c". TrimStart removes the leading comma and Trim the space, which leaves "a,
                // b, c".
                row.Comment = src["Comment"].ToString()
                    .Split(',', StringSplitOptions.RemoveEmptyEntries)
                    .Aggregate("", (s, s1) => s + ", " + s1.Trim())
                    .TrimStart(',')
                    .Trim();
            }, "Attachments", "TransactionState", "Comment");

        /// <summary>
        /// SubmitTime is excluded because the UI type carries it as text formatted in
        /// ToTransactionDetailsUi.
        /// </summary>
        [MapperIgnoreTarget(nameof(TransactionDetailsUi.SubmitTime))]
        private static partial TransactionDetailsUi ToTransactionDetailsUiCore(TransactionDetails source);

        public static TransactionDetailsUi ToTransactionDetailsUi(this TransactionDetails source)
        {
            if (source == null)
                return null;

            var result = ToTransactionDetailsUiCore(source);
            // The "G" pattern with the invariant culture keeps the text the same whatever the
            // server's culture is.
            result.SubmitTime = Safe(() => source.SubmitTime.ToString("G", CultureInfo.InvariantCulture));
            return result;
        }

        /// <summary>
        /// These five targets come from keyed entries in the settings collection, not from members,
        /// so the generated mapper skips them.
        /// </summary>
        [MapperIgnoreTarget(nameof(CreditLimitPolicyUi.Enabled))]
        [MapperIgnoreTarget(nameof(CreditLimitPolicyUi.DomainRegistrarInTestMode))]
        [MapperIgnoreTarget(nameof(CreditLimitPolicyUi.UseTestEnvironment))]
        [MapperIgnoreTarget(nameof(CreditLimitPolicyUi.AutomaticallySuspendSubscriptions))]
        [MapperIgnoreTarget(nameof(CreditLimitPolicyUi.CreditLimit))]
        private static partial CreditLimitPolicyUi ToCreditLimitPolicyUiCore(DomainEcommerceSettings source);

        public static CreditLimitPolicyUi ToCreditLimitPolicyUi(DomainEcommerceSettings source)
        {
            if (source == null)
                return null;

            var result = ToCreditLimitPolicyUiCore(source);
            // Each flag is read from the settings indexer under its key constant and passed
            // through ParseBool.
            result.Enabled = Safe(() => ParseBool(source[DomainEcommerceSettings.EC_CREDIT_LIMIT_POLICY_Enabled]));
            result.DomainRegistrarInTestMode = Safe(() => ParseBool(source[DomainEcommerceSettings.EC_CREDIT_LIMIT_POLICY_DomainRegistrarInTestMode]));
            result.UseTestEnvironment = Safe(() => ParseBool(source[DomainEcommerceSettings.EC_CREDIT_LIMIT_POLICY_UseTestEnvironment]));
            result.AutomaticallySuspendSubscriptions = Safe(() => ParseBool(source[DomainEcommerceSettings.EC_CREDIT_LIMIT_POLICY_AutomaticallySuspendSubscriptions]));
            // A missing or empty credit limit becomes 0. Otherwise the text is parsed as a decimal
            // with the invariant culture, so "1500.50" gives 1500.50m.
            result.CreditLimit = Safe(() =>
                !string.IsNullOrEmpty(source[DomainEcommerceSettings.EC_CREDIT_LIMIT_POLICY_SubscriptionsCreditLimit])
                    ? decimal.Parse(source[DomainEcommerceSettings.EC_CREDIT_LIMIT_POLICY_SubscriptionsCreditLimit], CultureInfo.InvariantCulture)
                    : 0m);
            return result;
        }
    }
}
