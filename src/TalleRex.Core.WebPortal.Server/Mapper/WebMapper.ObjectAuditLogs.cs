/*
 * Converts enterprise-server objects into the portal's UI types: branding settings, paged results,
 * object audit logs, service levels, custom fields, query options and ConnectWise data, with
 * several conversions going the other way. Most methods are Mapperly partial declarations whose
 * bodies are generated from matching property names. Where a target property can't be copied by
 * name, a private Core method maps everything else with that property ignored, and a public
 * wrapper fills it in afterwards. The wrappers return null for null input and use the Core result
 * without a check, relying on its NotNullIfNotNull contract. Per-property converters such as
 * StringAsIs and the AsAutoMapper methods are chosen through MapProperty.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using Riok.Mapperly.Abstractions;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.ConnectWise;
using TalleRex.EnterpriseServer.Base.ConnectWise.Api;
using TalleRex.EnterpriseServer.Base.CustomFields;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.ObjectAuditLog;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Dto.ObjectAuditLog;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.CustomFields;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.SchedulingGroups;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        /// <summary>
        /// Generates only the name-matched part of a BrandingPolicy; every ignored target here is
        /// assigned by ToBrandingPolicy from keyed settings entries instead. Default = false stops
        /// Mapperly from choosing this method by itself when another generated mapping needs a
        /// UserSettings-to-BrandingPolicy conversion.
        /// </summary>
        [MapperIgnoreTarget(nameof(BrandingPolicy.LogoUrl))]
        [MapperIgnoreTarget(nameof(BrandingPolicy.LogoUrlWebDav))]
        [MapperIgnoreTarget(nameof(BrandingPolicy.FaviconUrl))]
        [MapperIgnoreTarget(nameof(BrandingPolicy.BackgroundColor))]
        [MapperIgnoreTarget(nameof(BrandingPolicy.BackgroundImage))]
        [MapperIgnoreTarget(nameof(BrandingPolicy.FocusImage))]
        [MapperIgnoreTarget(nameof(BrandingPolicy.FocusImageResetPassword))]
        [MapperIgnoreTarget(nameof(BrandingPolicy.FocusImageWebDav))]
        [MapperIgnoreTarget(nameof(BrandingPolicy.FocusImageResetPasswordWebDav))]
        [MapperIgnoreTarget(nameof(BrandingPolicy.AppleTouchIcon))]
        [MapperIgnoreTarget(nameof(BrandingPolicy.AppleTouchIconWebDav))]
        [MapperIgnoreTarget(nameof(BrandingPolicy.PoweredByText))]
        [MapperIgnoreTarget(nameof(BrandingPolicy.CompanyName))]
        [MapperIgnoreTarget(nameof(BrandingPolicy.PoweredByLink))]
        [MapperIgnoreTarget(nameof(BrandingPolicy.PortalUrl))]
        [UserMapping(Default = false)]
        [return: NotNullIfNotNull("source")]
        private static partial BrandingPolicy? ToBrandingPolicyCore(UserSettings? source);

        /// <summary>
        /// Builds the policy in two steps: the generated copy first, then each branding value
        /// looked up in the settings by its UserSettings key constant.
        /// </summary>
        public static BrandingPolicy? ToBrandingPolicy(UserSettings? source)
        {
            // Needed because the Core result is used below without a null test; NotNullIfNotNull
            // promises a non-null result only for non-null input.
            if (source == null)
                return null;

            var target = ToBrandingPolicyCore(source);
            // Each key is read through its own Safe call, so every property is handled separately.
            // The assignments write distinct properties, so their order has no effect.
            target.LogoUrl = Safe(() => source[UserSettings.BRANDING_POLICY_LOGO_IMAGEDATA]);
            target.LogoUrlWebDav = Safe(() => source[UserSettings.BRANDING_POLICY_LOGO_IMAGEDATA_WEBDAV]);
            target.FaviconUrl = Safe(() => source[UserSettings.BRANDING_POLICY_FAVICON_IMAGEDATA]);
            target.BackgroundColor = Safe(() => source[UserSettings.BRANDING_POLICY_BACKGROUND_COLOR]);
            target.BackgroundImage = Safe(() => source[UserSettings.BRANDING_POLICY_BACKGROUND_IMAGE]);
            target.FocusImage = Safe(() => source[UserSettings.BRANDING_POLICY_FOCUS_IMAGE]);
            target.FocusImageResetPassword = Safe(() => source[UserSettings.BRANDING_POLICY_FOCUS_IMAGE_RESET_PASSWORD]);
            target.FocusImageWebDav = Safe(() => source[UserSettings.BRANDING_POLICY_FOCUS_IMAGE_WEBDAV]);
            target.FocusImageResetPasswordWebDav = Safe(() => source[UserSettings.BRANDING_POLICY_FOCUS_IMAGE_RESET_PASSWORD_WEBDAV]);
            target.AppleTouchIcon = Safe(() => source[UserSettings.BRANDING_POLICY_APPLE_TOUCH_ICON_IMAGEDATA]);
            target.AppleTouchIconWebDav = Safe(() => source[UserSettings.BRANDING_POLICY_APPLE_TOUCH_ICON_IMAGEDATA_WEBDAV]);
            target.PoweredByText = Safe(() => source[UserSettings.BRANDING_POLICY_POWERED_BY_TEXT]);
            target.CompanyName = Safe(() => source[UserSettings.BRANDING_POLICY_COMPANY_NAME]);
            target.PoweredByLink = Safe(() => source[UserSettings.BRANDING_POLICY_POWERED_BY_LINK]);
            target.PortalUrl = Safe(() => source[UserSettings.BRANDING_POLICY_PORTAL_URL]);

            return target;
        }


        /// <summary>
        /// Wraps one page of results for a UI table. Total is copied as-is and is not recomputed
        /// from the mapped rows. For example, a page holding 20 items with Total 340 becomes 20
        /// converted items with Total 340. Each item is converted by the caller's map delegate
        /// through ToArray.
        /// </summary>
        public static TablePagedDataUi<TDest>? ToTablePagedDataUi<TSource, TDest>(this PagedData<TSource>? source, Func<TSource, TDest> map)
        {
            if (source == null)
                return null;

            var target = new TablePagedDataUi<TDest> { Total = source.Total };
            target.Data = ToArray(source.Data, map);

            return target;
        }

        /// <summary>
        /// Generated enum conversion; the parameter is not nullable, so there is no null path.
        /// </summary>
        [UserMapping(Default = false)]
        public static partial ObjectAuditLogObjectTypeUi ToObjectAuditLogObjectTypeUi(ObjectAuditLogObjectType source);

        /// <summary>
        /// Reverse of the enum conversion above, used when a UI value must be passed back to the
        /// server type.
        /// </summary>
        [UserMapping(Default = false)]
        public static partial ObjectAuditLogObjectType ToObjectAuditLogObjectType(ObjectAuditLogObjectTypeUi source);

        /// <summary>
        /// CreateDate is left out of the generated copy because the source holds CreateDateUtc; the
        /// wrapper below converts it.
        /// </summary>
        [MapperIgnoreTarget(nameof(ObjectAuditLogGridRowUi.CreateDate))]
        [UserMapping(Default = false)]
        [return: NotNullIfNotNull("source")]
        private static partial ObjectAuditLogGridRowUi? ToObjectAuditLogGridRowUiCore(ObjectAuditLogGridRow? source);

        public static ObjectAuditLogGridRowUi? ToObjectAuditLogGridRowUi(ObjectAuditLogGridRow? source)
        {
            if (source == null)
                return null;

            var target = ToObjectAuditLogGridRowUiCore(source);
            // SpecifyKind relabels the stored value as UTC without shifting it, so ToLocalTime
            // always applies the offset, even if the value came back marked Local. With the server
            // at UTC+2, a stored 12:00 becomes 14:00. The local zone is that of the process
            // running this code, not the browser's.
            target.CreateDate = Safe(() => DateTime.SpecifyKind(source.CreateDateUtc, DateTimeKind.Utc).ToLocalTime());

            return target;
        }

        [MapperIgnoreTarget(nameof(ObjectAuditLogDetailedUi.CreateDate))]
        [UserMapping(Default = false)]
        [return: NotNullIfNotNull("source")]
        private static partial ObjectAuditLogDetailedUi? ToObjectAuditLogDetailedUiCore(ObjectAuditLogDetailed? source);

        /// <summary>
        /// Same two-step pattern as the grid-row mapping, applied to the detailed audit log entry.
        /// </summary>
        public static ObjectAuditLogDetailedUi? ToObjectAuditLogDetailedUi(ObjectAuditLogDetailed? source)
        {
            if (source == null)
                return null;

            var target = ToObjectAuditLogDetailedUiCore(source);
            // Converts the time the same way as the grid row, so both views show identical times
            // for the same entry.
            target.CreateDate = Safe(() => DateTime.SpecifyKind(source.CreateDateUtc, DateTimeKind.Utc).ToLocalTime());

            return target;
        }

        /// <summary>
        /// Name and Description go through StringAsIs rather than Mapperly's default string
        /// handling; all other members are copied by matching name.
        /// </summary>
        [MapProperty(nameof(OrganizationServiceLevel.Name), nameof(OrganizationServiceLevelUi.Name), Use = nameof(StringAsIs))]
        [MapProperty(nameof(OrganizationServiceLevel.Description), nameof(OrganizationServiceLevelUi.Description), Use = nameof(StringAsIs))]
        [UserMapping(Default = false)]
        [return: NotNullIfNotNull("source")]
        public static partial OrganizationServiceLevelUi? ToOrganizationServiceLevelUi(OrganizationServiceLevel? source);

        /// <summary>
        /// Reverse mapping with no custom converters; properties are matched by name only.
        /// </summary>
        [UserMapping(Default = false)]
        [return: NotNullIfNotNull("source")]
        public static partial OrganizationServiceLevel? ToOrganizationServiceLevel(OrganizationServiceLevelUi? source);

        /// <summary>
        /// Extension-method form, so it can be called directly on a ServiceLevel instance.
        /// </summary>
        [UserMapping(Default = false)]
        [return: NotNullIfNotNull("source")]
        public static partial ServiceLevelUi? ToServiceLevelUi(this ServiceLevel? source);

        /// <summary>
        /// Reverse of ToServiceLevelUi, also callable as an extension.
        /// </summary>
        [UserMapping(Default = false)]
        [return: NotNullIfNotNull("source")]
        public static partial ServiceLevel? ToServiceLevel(this ServiceLevelUi? source);

        /// <summary>
        /// Id is mapped explicitly. CustomFieldId is ignored because the UI type holds it as a
        /// CustomFieldType, which the wrapper assigns by casting.
        /// </summary>
        [MapProperty(nameof(CustomField.Id), nameof(CustomFieldUi.Id))]
        [MapperIgnoreTarget(nameof(CustomFieldUi.CustomFieldId))]
        [UserMapping(Default = false)]
        [return: NotNullIfNotNull("source")]
        private static partial CustomFieldUi? ToCustomFieldUiCore(CustomField? source);

        public static CustomFieldUi? ToCustomFieldUi(CustomField? source)
        {
            if (source == null)
                return null;

            // Safe to use without a null check, since source was tested above and the Core method
            // keeps non-null input non-null.
            var target = ToCustomFieldUiCore(source);
            // An explicit cast to an enum does not check that the value is a defined member, so an
            // unknown number passes through unchanged.
            target.CustomFieldId = Safe(() => (CustomFieldType)source.CustomFieldId);

            return target;
        }

        /// <summary>
        /// Lists each property explicitly. Id goes through IntOrDefault, and CustomFieldId is
        /// converted back from the enum to the server-side field.
        /// </summary>
        [MapProperty(nameof(CustomFieldUi.Id), nameof(CustomField.Id), Use = nameof(IntOrDefault))]
        [MapProperty(nameof(CustomFieldUi.CustomFieldId), nameof(CustomField.CustomFieldId))]
        [MapProperty(nameof(CustomFieldUi.DisplayName), nameof(CustomField.DisplayName))]
        [MapProperty(nameof(CustomFieldUi.ItemId), nameof(CustomField.ItemId))]
        [UserMapping(Default = false)]
        [return: NotNullIfNotNull("source")]
        public static partial CustomField? ToCustomField(CustomFieldUi? source);

        /// <summary>
        /// SearchableColumns needs the AsAutoMapper719 converter; every other option is copied by
        /// name.
        /// </summary>
        [MapProperty(nameof(DataQueryOptionsUi.SearchableColumns), nameof(DataQueryOptions.SearchableColumns), Use = nameof(AsAutoMapper719))]
        [UserMapping(Default = false)]
        [return: NotNullIfNotNull("source")]
        public static partial DataQueryOptions? ToDataQueryOptions(this DataQueryOptionsUi? source);

        /// <summary>
        /// Plain name-based mapping from the ConnectWise ticket type to its UI form.
        /// </summary>
        [UserMapping(Default = false)]
        [return: NotNullIfNotNull("source")]
        public static partial TicketTypeUi? ToTicketTypeUi(ConnectWiseTicketType? source);

        /// <summary>
        /// Each of the four ticket-id collections is converted through the same AsAutoMapper360
        /// helper; the rest of the member is copied by name.
        /// </summary>
        [MapProperty(nameof(ConnectWiseSystemMember.OpenedTicketsIds), nameof(ConnectWiseSystemMemberUi.OpenedTicketsIds), Use = nameof(AsAutoMapper360))]
        [MapProperty(nameof(ConnectWiseSystemMember.Scheduled48hTicketsIds), nameof(ConnectWiseSystemMemberUi.Scheduled48hTicketsIds), Use = nameof(AsAutoMapper360))]
        [MapProperty(nameof(ConnectWiseSystemMember.ScheduledOver48hTicketsIds), nameof(ConnectWiseSystemMemberUi.ScheduledOver48hTicketsIds), Use = nameof(AsAutoMapper360))]
        [MapProperty(nameof(ConnectWiseSystemMember.ResolvedTicketsIds), nameof(ConnectWiseSystemMemberUi.ResolvedTicketsIds), Use = nameof(AsAutoMapper360))]
        [UserMapping(Default = false)]
        [return: NotNullIfNotNull("source")]
        public static partial ConnectWiseSystemMemberUi? ToConnectWiseSystemMemberUi(ConnectWiseSystemMember? source);

        /// <summary>
        /// Maps the member-with-check-in type by name only, separately from the plain member
        /// mapping above.
        /// </summary>
        [UserMapping(Default = false)]
        [return: NotNullIfNotNull("source")]
        public static partial ConnectWiseSystemMemberCheckInDetailsUi? ToConnectWiseSystemMemberCheckInDetailsUi(ConnectWiseSystemMemberWithCheckInDetails? source);

        /// <summary>
        /// Only these four string properties are routed through StringAsIs; any other matching
        /// properties use Mapperly's default handling.
        /// </summary>
        [MapProperty(nameof(ConnectWiseSystemMember.Identifier), nameof(SchedulingGroupMemberLiteUi.Identifier), Use = nameof(StringAsIs))]
        [MapProperty(nameof(ConnectWiseSystemMember.Email), nameof(SchedulingGroupMemberLiteUi.Email), Use = nameof(StringAsIs))]
        [MapProperty(nameof(ConnectWiseSystemMember.FirstName), nameof(SchedulingGroupMemberLiteUi.FirstName), Use = nameof(StringAsIs))]
        [MapProperty(nameof(ConnectWiseSystemMember.LastName), nameof(SchedulingGroupMemberLiteUi.LastName), Use = nameof(StringAsIs))]
        [UserMapping(Default = false)]
        [return: NotNullIfNotNull("source")]
        public static partial SchedulingGroupMemberLiteUi? ToSchedulingGroupMemberLiteUi(ConnectWiseSystemMember? source);

        /// <summary>
        /// FullName is ignored, so this mapping never assigns it. Identifier and Email are passed
        /// through StringAsIs.
        /// </summary>
        [MapperIgnoreTarget(nameof(EmployeeUi.FullName))]
        [MapProperty(nameof(ConnectWiseSystemMember.Identifier), nameof(EmployeeUi.Identifier), Use = nameof(StringAsIs))]
        [MapProperty(nameof(ConnectWiseSystemMember.Email), nameof(EmployeeUi.Email), Use = nameof(StringAsIs))]
        [UserMapping(Default = false)]
        [return: NotNullIfNotNull("source")]
        public static partial EmployeeUi? ToEmployeeUi(ConnectWiseSystemMember? source);

        /// <summary>
        /// Board Name uses StringAsIs; other board members are copied by name.
        /// </summary>
        [MapProperty(nameof(ConnectWiseBoard.Name), nameof(ConnectWiseBoardsUi.Name), Use = nameof(StringAsIs))]
        [UserMapping(Default = false)]
        [return: NotNullIfNotNull("source")]
        public static partial ConnectWiseBoardsUi? ToConnectWiseBoardsUi(ConnectWiseBoard? source);

        /// <summary>
        /// Maps a company reference to its UI form, passing Identifier and Name through StringAsIs.
        /// </summary>
        [MapProperty(nameof(ConnectWiseCompanyReference.Identifier), nameof(ConnectWiseCompanyUi.Identifier), Use = nameof(StringAsIs))]
        [MapProperty(nameof(ConnectWiseCompanyReference.Name), nameof(ConnectWiseCompanyUi.Name), Use = nameof(StringAsIs))]
        [UserMapping(Default = false)]
        [return: NotNullIfNotNull("source")]
        public static partial ConnectWiseCompanyUi? ToConnectWiseCompanyUi(ConnectWiseCompanyReference? source);

        /// <summary>
        /// The source is not nullable and has no null contract, so callers must pass an instance.
        /// </summary>
        [UserMapping(Default = false)]
        public static partial TicketScoresUi ToTicketScoresUi(this ConnectWiseApiTicketScores source);

        /// <summary>
        /// Like the ticket-score mapping, this requires a non-null source.
        /// </summary>
        [UserMapping(Default = false)]
        public static partial SlaScoresUi ToSlaScoresUi(ConnectWiseApiSlaScores source);

        /// <summary>
        /// Extension method that returns null only when the SmileBack data itself is null.
        /// </summary>
        [UserMapping(Default = false)]
        [return: NotNullIfNotNull("source")]
        public static partial SmileBackDataUi? ToSmileBackDataUi(this ConnectWiseSmileBackData? source);

        /// <summary>
        /// DailyScores is converted by AsAutoMapper336. CustomerName and CustomerId go through
        /// StringAsIs, and any other matching members are copied directly.
        /// </summary>
        [MapProperty(nameof(CustomerSentimentSeries.DailyScores), nameof(CustomerSentimentSeriesUi.DailyScores), Use = nameof(AsAutoMapper336))]
        [MapProperty(nameof(CustomerSentimentSeries.CustomerName), nameof(CustomerSentimentSeriesUi.CustomerName), Use = nameof(StringAsIs))]
        [MapProperty(nameof(CustomerSentimentSeries.CustomerId), nameof(CustomerSentimentSeriesUi.CustomerId), Use = nameof(StringAsIs))]
        [UserMapping(Default = false)]
        [return: NotNullIfNotNull("source")]
        public static partial CustomerSentimentSeriesUi? ToCustomerSentimentSeriesUi(CustomerSentimentSeries? source);
    }
}
