/*
 * Converts between the server's keyed user-settings store and the web portal's policy DTOs for
 * Exchange, SharePoint, retention tags and security-compliance columns. The bodyless partial
 * methods are generated by Mapperly, and their attributes drop or rename properties. The
 * hand-written methods null-check their input and let a generated core or fill method copy the
 * plain properties. They then handle the settings kept as encoded strings: semicolon lists, day
 * numbers and boolean text. The read and write methods must use the same string layouts, so that a
 * value written by ToUserSettings parses back into the same DTO.
 */
using System;
using Riok.Mapperly.Abstractions;
using PhoneNumbers;
using NodaTime;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        /// <summary>
        /// Returns null for a null source. Otherwise the generated core builds the DTO and each
        /// encoded setting is then set one at a time, each inside its own Safe call.
        /// </summary>
        public static TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.ExchangePolicies.ExchangePolicyUi? ToExchangePolicyUi(TalleRex.EnterpriseServer.Base.Users.UserSettings source)
        {
            if (source is null)
                return null;

            var target = ToExchangePolicyUiCore(source);
            // Parses the stored day number with the invariant culture and casts it to DayOfWeek,
            // where Sunday is 0. For example "3" becomes Wednesday. A missing or non-numeric value
            // falls back to the class's default constant instead.
            target.SendEmptyDistributionListsToCustomerDay = Safe(() => int.TryParse(source[TalleRex.EnterpriseServer.Base.Users.UserSettings.EXCHANGE_POLICY_SEND_EMPTY_DISTRIBUTION_LIST_NOTIFICATION_TO_CUSTOMER_AT_DAY_OF_WEEK_KEY], CultureInfo.InvariantCulture, out var customerDay)
                ? (DayOfWeek)customerDay
                : (DayOfWeek)TalleRex.EnterpriseServer.Base.Users.UserSettings.ExchangePolicy_SendEmptyDistributionListsNotificationToCustomerAtDayOfWeek_DefaultValue);
            // Works the same way as the customer day, but reads the group-manager key and uses
            // that key's own default constant.
            target.SendEmptyDistributionListsToGroupManagerDay = Safe(() => int.TryParse(source[TalleRex.EnterpriseServer.Base.Users.UserSettings.EXCHANGE_POLICY_SEND_EMPTY_DISTRIBUTION_LIST_NOTIFICATION_TO_GROUP_MANAGER_AT_DAY_OF_WEEK_KEY], CultureInfo.InvariantCulture, out var groupManagerDay)
                ? (DayOfWeek)groupManagerDay
                : (DayOfWeek)TalleRex.EnterpriseServer.Base.Users.UserSettings.ExchangePolicy_SendEmptyDistributionListsNotificationToGroupMaangerAtDayOfWeek_DefaultValue);
            // A missing key is replaced with "False", so an absent setting gives false.
            // Convert.ToBoolean accepts "True" or "False" in any letter case and throws
            // FormatException on other text.
            target.AddManagerAsMember = Safe(() => Convert.ToBoolean(source[TalleRex.EnterpriseServer.Base.Users.UserSettings.Exchange_Policy_AddManagerAsMember] ?? "False", CultureInfo.InvariantCulture.NumberFormat));
            // The three true flags passed to the parser match the three true flags ToUserSettings
            // passes when it formats this same key. Change both sides together.
            target.MailboxPasswordPolicy = Safe(() => ToPasswordPolicyExtendedUi(
                                    TalleRex.EnterpriseServer.Base.Users.Helpers.UserPasswordPolicyHelper.ParseUserPasswordPolicy(source[TalleRex.EnterpriseServer.Base.Users.UserSettings.Exchange_Policy_Mailbox_Password_Policy]
                                    , true, true, true)));
            // Each nested policy is rebuilt from the same settings object by the dedicated mapper
            // below. Those mappers are also public, so each one can be used on its own.
            target.OrgPolicy = Safe(() => ToOrgPolicyUi(source));
            target.OrgIdPolicy = Safe(() => ToOrgIdPolicyUi(source));
            target.MigrationPolicy = Safe(() => ToMigrationPolicyUi(source));
            target.OrgUsersArchivesPolicy = Safe(() => ToOrgUsersArchivesPolicyUi(source));

            return target;
        }

        /// <summary>
        /// Generated by Mapperly. It runs at the end of the Exchange ToUserSettings, after the
        /// hand-written keys are set.
        /// </summary>
        private static partial void FillUserSettingsTypeCore(Dto.Settings.Policies.HostedOrganization.ExchangePolicies.ExchangePolicyUi source, TalleRex.EnterpriseServer.Base.Users.UserSettings target);

        /// <summary>
        /// Returns null for a null source. It builds a new UserSettings holding only the keys
        /// written here plus whatever the generated fill adds. The nested OrgPolicy, OrgIdPolicy,
        /// MigrationPolicy and OrgUsersArchivesPolicy are dereferenced directly, so they must not
        /// be null.
        /// </summary>
        public static TalleRex.EnterpriseServer.Base.Users.UserSettings? ToUserSettings(Dto.Settings.Policies.HostedOrganization.ExchangePolicies.ExchangePolicyUi source)
        {
            if (source is null)
                return null;

            var result = new TalleRex.EnterpriseServer.Base.Users.UserSettings();
            result[TalleRex.EnterpriseServer.Base.Users.UserSettings.Exchange_Policy_Mailbox_Password_Policy] = TalleRex.EnterpriseServer.Base.Users.Helpers.UserPasswordPolicyHelper.FormatUserPasswordPolicy(ToUserPasswordPolicyExtended(source.MailboxPasswordPolicy), true, true, true);
            // bool.ToString gives "True" or "False", which is the text ToOrgPolicyUi reads back
            // with Convert.ToBoolean.
            result[TalleRex.EnterpriseServer.Base.Users.UserSettings.Exchange_Policy_Org_Policy] = $"{source.OrgPolicy.Enable.ToString(CultureInfo.InvariantCulture.NumberFormat)}";
            // Written as "Enable;MaximumLength;". For example, enabled with length 64 gives
            // "True;64;". ToOrgIdPolicyUi splits this into three parts and uses the first two.
            result[TalleRex.EnterpriseServer.Base.Users.UserSettings.Exchange_Policy_Org_Id_Policy] = $"{source.OrgIdPolicy.Enable};{source.OrgIdPolicy.MaximumLength};";
            result[TalleRex.EnterpriseServer.Base.Users.UserSettings.Exchange_Policy_Migration_Policy] = $"{source.MigrationPolicy.Enable.ToString(CultureInfo.InvariantCulture.NumberFormat)}";
            // The trailing semicolon matches the list layout read by ToOrgUsersArchivesPolicyUi.
            // For example, 30 is stored as "30;" and read back from the first part.
            result[TalleRex.EnterpriseServer.Base.Users.UserSettings.ORG_USERS_ARCHIVES_POLICY] = $"{source.OrgUsersArchivesPolicy.DefaultMaxAgeOfArchives};";
            // Stored as the enum's integer, so Wednesday becomes "3". This is the form the
            // int.TryParse in ToExchangePolicyUi expects.
            result[TalleRex.EnterpriseServer.Base.Users.UserSettings.EXCHANGE_POLICY_SEND_EMPTY_DISTRIBUTION_LIST_NOTIFICATION_TO_CUSTOMER_AT_DAY_OF_WEEK_KEY] = ((int)source.SendEmptyDistributionListsToCustomerDay).ToString();
            result[TalleRex.EnterpriseServer.Base.Users.UserSettings.EXCHANGE_POLICY_SEND_EMPTY_DISTRIBUTION_LIST_NOTIFICATION_TO_GROUP_MANAGER_AT_DAY_OF_WEEK_KEY] = ((int)source.SendEmptyDistributionListsToGroupManagerDay).ToString();
            result[TalleRex.EnterpriseServer.Base.Users.UserSettings.Exchange_Policy_AddManagerAsMember] = $"{source.AddManagerAsMember.ToString(CultureInfo.InvariantCulture.NumberFormat)}";
            // Called last, so it runs after every hand-written key has been assigned.
            FillUserSettingsTypeCore(source, result);
            return result;
        }

        private static partial TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.ExchangePolicies.OrgPolicyUi ToOrgPolicyUiCore(TalleRex.EnterpriseServer.Base.Users.UserSettings source);

        /// <summary>
        /// Returns null for a null source. The generated core copies plain properties, and then
        /// Enable is parsed from the stored boolean text inside Safe.
        /// </summary>
        public static Dto.Settings.Policies.HostedOrganization.ExchangePolicies.OrgPolicyUi? ToOrgPolicyUi(TalleRex.EnterpriseServer.Base.Users.UserSettings source)
        {
            if (source is null)
                return null;

            var result = ToOrgPolicyUiCore(source);
            result.Enable = Safe(() => Convert.ToBoolean(source[TalleRex.EnterpriseServer.Base.Users.UserSettings.Exchange_Policy_Org_Policy], CultureInfo.InvariantCulture));
            return result;
        }

        private static partial TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.ExchangePolicies.MigrationPolicyUi ToMigrationPolicyUiCore(TalleRex.EnterpriseServer.Base.Users.UserSettings source);

        /// <summary>
        /// Follows the same pattern as ToOrgPolicyUi, but reads the migration-policy key instead.
        /// </summary>
        public static Dto.Settings.Policies.HostedOrganization.ExchangePolicies.MigrationPolicyUi? ToMigrationPolicyUi(TalleRex.EnterpriseServer.Base.Users.UserSettings source)
        {
            if (source is null)
                return null;

            var result = ToMigrationPolicyUiCore(source);
            result.Enable = Safe(() => Convert.ToBoolean(source[TalleRex.EnterpriseServer.Base.Users.UserSettings.Exchange_Policy_Migration_Policy], CultureInfo.InvariantCulture));
            return result;
        }

        public static partial Dto.Settings.Policies.HostedOrganization.ExchangePolicies.AdditionalGroupUi? ToAdditionalGroupUi(TalleRex.EnterpriseServer.Base.HostedSolution.AdditionalGroup source);

        public static partial TalleRex.EnterpriseServer.Base.HostedSolution.AdditionalGroup? ToAdditionalGroup(Dto.Settings.Policies.HostedOrganization.ExchangePolicies.AdditionalGroupUi source);

        private static partial void FillOrgIdPolicyUiCore(TalleRex.EnterpriseServer.Base.Users.UserSettings source, Dto.Settings.Policies.HostedOrganization.ExchangePolicies.OrgIdPolicyUi target);

        /// <summary>
        /// Decodes the "Enable;MaximumLength;" string. A blank or whitespace setting means enabled
        /// with the class's defaultMaximumLength. The generated fill then copies the remaining
        /// properties onto the result.
        /// </summary>
        public static Dto.Settings.Policies.HostedOrganization.ExchangePolicies.OrgIdPolicyUi? ToOrgIdPolicyUi(TalleRex.EnterpriseServer.Base.Users.UserSettings source)
        {
            if (source is null)
                return null;

            var result = new Dto.Settings.Policies.HostedOrganization.ExchangePolicies.OrgIdPolicyUi();
            var value = source[TalleRex.EnterpriseServer.Base.Users.UserSettings.Exchange_Policy_Org_Id_Policy];
            if (string.IsNullOrWhiteSpace(value))
            {
                result.Enable = true;
                result.MaximumLength = defaultMaximumLength;
            }
            else
            {
                // A value with no semicolon splits into a single part and fails the length check.
                // Enable and MaximumLength then keep the object's initial values. The parse calls
                // here are not wrapped in Safe, so malformed text such as "yes;abc" throws out of
                // this method.
                var parts = value.Split(';');
                if (parts.Length >= 2)
                {
                    result.Enable = Convert.ToBoolean(parts[0], CultureInfo.InvariantCulture);
                    result.MaximumLength = Convert.ToInt32(parts[1], CultureInfo.InvariantCulture);
                }
            }

            FillOrgIdPolicyUiCore(source, result);
            return result;
        }

        private static partial void FillOrgUsersArchivesPolicyUiCore(TalleRex.EnterpriseServer.Base.Users.UserSettings source, Dto.Settings.Policies.HostedOrganization.ExchangePolicies.OrgUsersArchivesPolicyUi target);

        /// <summary>
        /// Decodes the archive policy. A blank setting takes the class's defaultMaxAgeOfArchives.
        /// Otherwise the first semicolon-separated part is parsed as an integer.
        /// </summary>
        public static Dto.Settings.Policies.HostedOrganization.ExchangePolicies.OrgUsersArchivesPolicyUi? ToOrgUsersArchivesPolicyUi(TalleRex.EnterpriseServer.Base.Users.UserSettings source)
        {
            if (source is null)
                return null;

            var result = new Dto.Settings.Policies.HostedOrganization.ExchangePolicies.OrgUsersArchivesPolicyUi();
            var value = source[TalleRex.EnterpriseServer.Base.Users.UserSettings.ORG_USERS_ARCHIVES_POLICY];
            if (string.IsNullOrWhiteSpace(value))
            {
                result.DefaultMaxAgeOfArchives = defaultMaxAgeOfArchives;
            }
            else
            {
                // Split always returns at least one element, so a value without a semicolon such
                // as "45" still gives 45. Non-numeric text makes Convert.ToInt32 throw, because
                // nothing here is wrapped in Safe.
                var parts = value.Split(';');
                if (parts.Length >= 1)
                    result.DefaultMaxAgeOfArchives = Convert.ToInt32(parts[0], CultureInfo.InvariantCulture);
            }

            FillOrgUsersArchivesPolicyUiCore(source, result);
            return result;
        }

        public static partial TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy.RetentionPolicyUi? ToRetentionPolicyUi(TalleRex.Providers.Base.HostedSolution.ExchangeMailboxPlan source);

        /// <summary>
        /// The editable, readonly and hidden property lists and OnlyForSelectPolicyPage are
        /// excluded from this mapping because they are portal display data.
        /// </summary>
        [MapperIgnoreSource(nameof(source.EditableProperties))]
        [MapperIgnoreSource(nameof(source.ReadonlyProperties))]
        [MapperIgnoreSource(nameof(source.HiddenProperties))]
        [MapperIgnoreSource(nameof(source.OnlyForSelectPolicyPage))]
        public static partial TalleRex.Providers.Base.HostedSolution.ExchangeMailboxPlan? ToExchangeMailboxPlan(TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy.RetentionPolicyUi source);


        /// <summary>
        /// Maps the provider's TagID onto the DTO's TagId, because the names differ only in letter
        /// case.
        /// </summary>
        [MapProperty(nameof(source.TagID), nameof(TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy.RetentionPolicyTagUi.TagId))]
        public static partial TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy.RetentionPolicyTagUi? ToRetentionPolicyTagUi(TalleRex.Providers.Base.HostedSolution.ExchangeRetentionPolicyTag source);

        /// <summary>
        /// This is the reverse of the tag mapping above. It skips the DTO's display and
        /// policy-usage properties and maps TagId back to TagID.
        /// </summary>
        [MapperIgnoreSource(nameof(source.EditableProperties))]
        [MapperIgnoreSource(nameof(source.ReadonlyProperties))]
        [MapperIgnoreSource(nameof(source.HiddenProperties))]
        [MapperIgnoreSource(nameof(source.OnlyForUseInPolicy))]
        [MapperIgnoreSource(nameof(source.OnlyForUseInPolicyTagType))]
        [MapProperty(nameof(source.TagId), nameof(TalleRex.Providers.Base.HostedSolution.ExchangeRetentionPolicyTag.TagID))]
        public static partial TalleRex.Providers.Base.HostedSolution.ExchangeRetentionPolicyTag? ToExchangeRetentionPolicyTag(TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy.RetentionPolicyTagUi source);


        private static partial TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.SharePointPolicyUi ToSharePointPolicyUiCore(TalleRex.EnterpriseServer.Base.Users.UserSettings source);

        /// <summary>
        /// Returns null for a null source. The two name policies and the password policy are each
        /// parsed from their own settings key, inside separate Safe calls.
        /// </summary>
        public static Dto.Settings.Policies.HostedOrganization.SharePointPolicyUi? ToSharePointPolicyUi(TalleRex.EnterpriseServer.Base.Users.UserSettings source)
        {
            if (source is null)
                return null;

            var result = ToSharePointPolicyUiCore(source);
            result.UserNamePolicy = Safe(() => ToUsernamePolicyUi(TalleRex.EnterpriseServer.Base.Users.Helpers.UsernamePolicyHelper.ParseUsernamePolicy(source[TalleRex.EnterpriseServer.Base.Users.UserSettings.SHAREPOINT_USER_NAME_POLICY])));
            // The password parser is called with flags false, false, true. The writer in
            // ToUserSettings passes false, false, false for this key, so the two calls do not use
            // identical flags.
            result.UserPasswordPolicy = Safe(() => ToPasswordPolicyExtendedUi(TalleRex.EnterpriseServer.Base.Users.Helpers.UserPasswordPolicyHelper.ParseUserPasswordPolicy(source[TalleRex.EnterpriseServer.Base.Users.UserSettings.SHAREPOINT_USER_PASSWORD_POLICY], false, false, true)));
            result.GroupNamePolicy = Safe(() => ToUsernamePolicyUi(TalleRex.EnterpriseServer.Base.Users.Helpers.UsernamePolicyHelper.ParseUsernamePolicy(source[TalleRex.EnterpriseServer.Base.Users.UserSettings.SHAREPOINT_GROUP_NAME_POLICY])));
            return result;
        }

        /// <summary>
        /// Generated by Mapperly. The hidden, readonly and editable property lists are ignored so
        /// they are not copied into the settings object.
        /// </summary>
        [MapperIgnoreSource(nameof(source.EditableProperties))]
        [MapperIgnoreSource(nameof(source.ReadonlyProperties))]
        [MapperIgnoreSource(nameof(source.HiddenProperties))]
        private static partial void FillUserSettingsTypeCore(Dto.Settings.Policies.HostedOrganization.SharePointPolicyUi source, TalleRex.EnterpriseServer.Base.Users.UserSettings target);

        /// <summary>
        /// Returns null for a null source. It writes the three SharePoint policy strings through
        /// the shared formatting helpers, then runs the generated fill.
        /// </summary>
        public static TalleRex.EnterpriseServer.Base.Users.UserSettings? ToUserSettings(Dto.Settings.Policies.HostedOrganization.SharePointPolicyUi source)
        {
            if (source is null)
                return null;

            var result = new TalleRex.EnterpriseServer.Base.Users.UserSettings();
            result[TalleRex.EnterpriseServer.Base.Users.UserSettings.SHAREPOINT_USER_NAME_POLICY] = TalleRex.EnterpriseServer.Base.Users.Helpers.UsernamePolicyHelper.FormatUsernamePolicy(ToUsernamePolicy(source.UserNamePolicy));
            result[TalleRex.EnterpriseServer.Base.Users.UserSettings.SHAREPOINT_USER_PASSWORD_POLICY] = TalleRex.EnterpriseServer.Base.Users.Helpers.UserPasswordPolicyHelper.FormatUserPasswordPolicy(ToUserPasswordPolicyExtended(source.UserPasswordPolicy), false, false, false);
            result[TalleRex.EnterpriseServer.Base.Users.UserSettings.SHAREPOINT_GROUP_NAME_POLICY] = TalleRex.EnterpriseServer.Base.Users.Helpers.UsernamePolicyHelper.FormatUsernamePolicy(ToUsernamePolicy(source.GroupNamePolicy));
            FillUserSettingsTypeCore(source, result);
            return result;
        }


        /// <summary>
        /// Hidden and readonly property lists on the DTO are excluded. The generated method accepts
        /// a nullable source and returns a nullable column.
        /// </summary>
        [MapperIgnoreSource(nameof(source.HiddenProperties))]
        [MapperIgnoreSource(nameof(source.ReadonlyProperties))]
        public static partial TalleRex.EnterpriseServer.Base.Users.SecurityComplianceDataColumn? ToSecurityComplianceDataColumn(TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.SecurityComplianceDataColumnUi? source);

        public static partial TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.SecurityComplianceDataColumnUi? ToSecurityComplianceDataColumnUi(TalleRex.EnterpriseServer.Base.Users.SecurityComplianceDataColumn? source);

        /// <summary>
        /// Follows the same exclusions as the column mapping, applied to the value-snapshot DTO.
        /// </summary>
        [MapperIgnoreSource(nameof(source.HiddenProperties))]
        [MapperIgnoreSource(nameof(source.ReadonlyProperties))]
        public static partial TalleRex.EnterpriseServer.Base.Users.SecurityComplianceDataColumnValueSnapshot? ToSecurityComplianceDataColumnValueSnapshot(TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.SecurityComplianceDataColumnValueSnapshotUi? source);

        public static partial TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.SecurityComplianceDataColumnValueSnapshotUi? ToSecurityComplianceDataColumnValueSnapshotUi(TalleRex.EnterpriseServer.Base.Users.SecurityComplianceDataColumnValueSnapshot? source);

        /// <summary>
        /// Returns an empty string when the prompt matches the default prompt after both have been
        /// passed through NormalizeText. Otherwise it returns the prompt trimmed. This keeps an
        /// unchanged default from being treated as custom text.
        /// </summary>
        private static string PromptOrBlank(string prompt, string defaultPrompt)
        {
            return NormalizeText(prompt) == NormalizeText(defaultPrompt) ? string.Empty : prompt.Trim();
        }
    }
}
