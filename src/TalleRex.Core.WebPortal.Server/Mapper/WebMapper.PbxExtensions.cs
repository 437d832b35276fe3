/*
 * Declares Mapperly mappings between enterprise-server PBX, voice-policy, documentation and
 * Exchange Online types and their web-portal UI types, and the source generator writes the bodies
 * of the partial methods. The public methods convert single objects and accept null. The private
 * methods serve as helper mappings the generator can use for nested members. Attributes on a
 * declaration steer how members are paired.
 */
namespace TalleRex.Core.WebPortal.Server.Mapper;

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Voice;
using TalleRex.EnterpriseServer.Base.Documentation.Confirmation;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.PBX;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.PBX;
using Riok.Mapperly.Abstractions;

public static partial class WebMapper
{
    #region TALLEREX.ENTERPRISESERVER.BASE.PBX -> PBX

    /// <summary>
    /// With a nullable source and return type, a null input gives null, so callers can map optional
    /// results without checking first.
    /// </summary>
    public static partial PbxUserExtensionUi? ToPbxUserExtensionUi(PbxUserExtension? source);

    public static partial RenvedorExtensionUi? ToRenvedorExtensionUi(RenvedorExtensionInfo? source);

    public static partial PbxTenantExtensionStatsUi? ToPbxTenantExtensionStatsUi(PbxTenantExtensionStats? source);

    public static partial PbxLinkedExtensionUi? ToPbxLinkedExtensionUi(PbxLinkedExtension? source);

    public static partial PbxUnlinkedExtensionUi? ToPbxUnlinkedExtensionUi(PbxUnlinkedExtension? source);

    public static partial PbxBulkLinkResultUi? ToPbxBulkLinkResultUi(PbxBulkLinkResult? source);

    public static partial PbxBulkLinkFailureUi? ToPbxBulkLinkFailureUi(PbxBulkLinkFailure? source);

    public static partial PbxBulkUnlinkResultUi? ToPbxBulkUnlinkResultUi(PbxBulkUnlinkResult? source);

    public static partial PbxBulkUnlinkFailureUi? ToPbxBulkUnlinkFailureUi(PbxBulkUnlinkFailure? source);

    public static partial PbxBulkDeleteResultUi? ToPbxBulkDeleteResultUi(PbxBulkDeleteResult? source);

    public static partial PbxBulkDeleteFailureUi? ToPbxBulkDeleteFailureUi(PbxBulkDeleteFailure? source);

    public static partial PbxUserPickerUi? ToPbxUserPickerUi(PbxUserPicker? source);

    /// <summary>
    /// AccountId is named on both sides, so the generator pairs these two properties explicitly.
    /// </summary>
    [MapProperty(nameof(PbxExtensionLinkRequestUi.AccountId), nameof(PbxExtensionLinkRequest.AccountId))]
    public static partial PbxExtensionLinkRequest? ToPbxExtensionLinkRequest(PbxExtensionLinkRequestUi? source);

    public static partial PbxMisconfigurationIssueUi? ToPbxMisconfigurationIssueUi(PbxMisconfigurationIssue? source);

    public static partial PbxMisconfiguredExtensionUi? ToPbxMisconfiguredExtensionUi(PbxMisconfiguredExtension? source);

    #endregion TALLEREX.ENTERPRISESERVER.BASE.PBX -> PBX

    #region TALLEREX.EnterpriseServer.Base.PBX -> Voice

    public static partial PbxVoicePolicyDetailUi? ToPbxVoicePolicyDetailUi(PbxVoicePolicyDetail? source);

    /// <summary>
    /// The live caller-ID name fills ActualIdentity and the live active flag fills IsLinked, and
    /// the other members pair by name.
    /// </summary>
    [MapProperty(nameof(PbxVoicePolicyCheck.LiveCallerIdName), nameof(PbxVoicePolicyCheckUi.ActualIdentity))]
    [MapProperty(nameof(PbxVoicePolicyCheck.LiveIsActive), nameof(PbxVoicePolicyCheckUi.IsLinked))]
    public static partial PbxVoicePolicyCheckUi? ToPbxVoicePolicyCheckUi(PbxVoicePolicyCheck? source);

    #endregion TALLEREX.EnterpriseServer.Base.PBX -> Voice

    #region TALLEREX.EnterpriseServer.Base.PBX -> Voice

    public static partial PbxTenantVoicePoliciesStatusUi? ToPbxTenantVoicePoliciesStatusUi(PbxTenantVoicePoliciesStatus? source);

    public static partial PbxVoicePolicyPickerUi? ToPbxVoicePolicyPickerUi(PbxVoicePolicyPicker? source);

    #endregion TALLEREX.EnterpriseServer.Base.PBX -> Voice

    /// <summary>
    /// Lets nullable analysis treat the result as non-null whenever the argument is non-null.
    /// </summary>
    [return: NotNullIfNotNull(nameof(source))]
    private static Dictionary<string, string?>? MapToDictionaryOfStringAndString(Dictionary<string, string?>? source)
    {
        if (source == null)
        {
            return null;
        }

        // The capacity is preset to the entry count. The copy uses the default string comparer
        // whatever comparer the source had, so key lookups on it are case-sensitive.
        var target = new Dictionary<string, string?>(source.Count);

        foreach (var kvp in source)
        {
            // Keys come from a dictionary, so each one is written once, and every value passes
            // through StringAsIs.
            target[kvp.Key] = StringAsIs(kvp.Value);
        }

        return target;
    }

    /// <summary>
    /// Matches the string to a member name ignoring letter case.
    /// </summary>
    [MapEnum(EnumMappingStrategy.ByName, IgnoreCase = true)]
    private static partial Dto.Organizations.ExchangeOnline.Mailbox.PublicFolderPermissionType MapToPublicFolderPermissionType(string source);

    /// <summary>
    /// Marked as the default, so the generator picks this method whenever it needs this enum as a
    /// string.
    /// </summary>
    [UserMapping(Default = true)]
    private static partial string MapToString(Dto.Organizations.ExchangeOnline.Mailbox.PublicFolderPermissionType source);

    /// <summary>
    /// OrganizationId and WhenChangedUtc are left unset and keep their default values.
    /// </summary>
    [MapperIgnoreTarget(nameof(ExchangeOnlineUmDialPlan.OrganizationId))]
    [MapperIgnoreTarget(nameof(ExchangeOnlineUmDialPlan.WhenChangedUtc))]
    private static partial ExchangeOnlineUmDialPlan MapToExchangeOnlineUmDialPlan(ExchangeOnlineUmDialPlanUi source);

    /// <summary>
    /// Each tagged item becomes one DocTag, giving an array the same length as the input.
    /// </summary>
    private static partial DocTag[] MapToDocTagArray(IReadOnlyCollection<TaggedItem> source);

    private static partial DocTag[] MapToDocTagArray1(IReadOnlyCollection<ConfirmModelTag> source);

    /// <summary>
    /// Writes the enum member's name as the string, and applies wherever this enum meets a string
    /// target.
    /// </summary>
    [MapEnum(EnumMappingStrategy.ByName)]
    [UserMapping(Default = true)]
    private static partial string MapToString1(DocAccessRequestConfirmType source);
}
