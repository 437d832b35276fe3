/*
 * Converts between the back-end storage, distribution-list, dynamic-group, disclaimer and contact
 * types and the web portal's DTOs, mostly through partial methods whose bodies the Mapperly source
 * generator writes from the attributes on them. Where a member cannot be copied directly, the
 * split is the same each time: a generated Core method copies the plain members, and a public
 * wrapper first returns null for null input, then calls Core and fills the one converted member
 * itself. The permission access value is such a member: it is a string on the back-end side and a
 * nullable enum on the screen side, and the two private helpers at the end of the storage region
 * convert it in each direction. Attribute lists mark the members each mapping skips or renames, so
 * each DTO carries only the fields its screen uses.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.EnterpriseServer.Base.ResourcesChart;
using Riok.Mapperly.Abstractions;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    #region EnterpriseStorage

    /// <summary>
    /// UserMapping registers this hand-written method with Mapperly, so generated mappings that
    /// need an ESPermission-to-PermissionUi conversion call it instead of generating their own.
    /// </summary>
    [UserMapping]
    public static TalleRex.Core.WebPortal.Dto.EnterpriseStorage.PermissionUi ToPermissionUi(TalleRex.EnterpriseServer.Base.HostedSolution.ESPermission source)
    {
        if (source == null)
        {
            return null;
        }

        TalleRex.Core.WebPortal.Dto.EnterpriseStorage.PermissionUi result = ToPermissionUiCore(source);

        // Access is set after the Core copy because the string-to-enum conversion is not
        // generated; for example "Read-Write" becomes FolderPermissionType.ReadWrite.
        result.Access = Safe(() => GetFolderPermissionType(source.Access));

        return result;
    }

    /// <summary>
    /// Access is skipped because the enum on the DTO and the string on ESPermission differ in type;
    /// ToESPermission fills it after this method runs.
    /// </summary>
    [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.EnterpriseStorage.PermissionUi.Access))]
    private static partial TalleRex.EnterpriseServer.Base.HostedSolution.ESPermission ToESPermissionCore(TalleRex.Core.WebPortal.Dto.EnterpriseStorage.PermissionUi source);

    public static TalleRex.EnterpriseServer.Base.HostedSolution.ESPermission ToESPermission(TalleRex.Core.WebPortal.Dto.EnterpriseStorage.PermissionUi source)
    {
        if (source == null)
        {
            return null;
        }

        TalleRex.EnterpriseServer.Base.HostedSolution.ESPermission result = ToESPermissionCore(source);

        // The round trip is not symmetric for unknown values: "Full" becomes null in
        // ToPermissionUi and then "" here, while "Read-Only" comes back unchanged.
        result.Access = Safe(() => GetFolderPermissionString(source.Access));

        return result;
    }

    public static partial TalleRex.Core.WebPortal.Dto.EnterpriseStorage.ExchangeAccountRow ToExchangeAccountRow(TalleRex.Providers.Base.HostedSolution.ExchangeAccount source);

    /// <summary>
    /// The explicit pairs link source and target names that differ only in letter case, AccountID
    /// to AccountId and FRSMQuotaMB to FRSMQuotaMb.
    /// </summary>
    [MapProperty(nameof(TalleRex.Providers.Base.OS.SystemFile.AccountID), nameof(TalleRex.Core.WebPortal.Dto.EnterpriseStorage.PersonalFolderRow.AccountId))]
    [MapProperty(nameof(TalleRex.Providers.Base.OS.SystemFile.FRSMQuotaMB), nameof(TalleRex.Core.WebPortal.Dto.EnterpriseStorage.PersonalFolderRow.FRSMQuotaMb))]
    public static partial TalleRex.Core.WebPortal.Dto.EnterpriseStorage.PersonalFolderRow ToPersonalFolderRow(TalleRex.Providers.Base.OS.SystemFile source);

    /// <summary>
    /// The account, quota, URL and name members are declared ignored, so they are not copied into
    /// FolderExtraData, and Mapperly reports no unmapped-source warning for them.
    /// </summary>
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.OS.SystemFile.FRSMQuotaMB))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.OS.SystemFile.Url))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.Common.ServiceProviderItem.Name))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.OS.SystemFile.AccountID))]
    public static partial TalleRex.Core.WebPortal.Dto.EnterpriseStorage.FolderExtraData ToFolderExtraData(TalleRex.Providers.Base.OS.SystemFile source);

    public static partial TalleRex.Core.WebPortal.Dto.EnterpriseStorage.MappedDriveRow ToMappedDriveRow(TalleRex.Providers.Base.OS.MappedDrive source);

    /// <summary>
    /// The dataset members are left out of the generated copy, and only Items, declared on the
    /// ResourcesDataChartBase base type, is named for the target's Items.
    /// </summary>
    [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.ResourcesChart.CloudFoldersResourcesDataChart.DatasetsForChart))]
    [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.ResourcesChart.CloudFoldersResourcesDataChart.ActiveDataset))]
    [MapProperty(nameof(TalleRex.EnterpriseServer.Base.ResourcesChart.ResourcesDataChartBase.Items), nameof(TalleRex.Core.WebPortal.Dto.EnterpriseStorage.CloudFoldersResourcesDataChartUi.Items))]
    private static partial TalleRex.Core.WebPortal.Dto.EnterpriseStorage.CloudFoldersResourcesDataChartUi ToCloudFoldersResourcesDataChartUiCore(TalleRex.EnterpriseServer.Base.ResourcesChart.CloudFoldersResourcesDataChart source);

    public static TalleRex.Core.WebPortal.Dto.EnterpriseStorage.CloudFoldersResourcesDataChartUi ToCloudFoldersResourcesDataChartUi(TalleRex.EnterpriseServer.Base.ResourcesChart.CloudFoldersResourcesDataChart source)
    {
        if (source == null)
        {
            return null;
        }

        TalleRex.Core.WebPortal.Dto.EnterpriseStorage.CloudFoldersResourcesDataChartUi result = ToCloudFoldersResourcesDataChartUiCore(source);

        // Only the first dataset returned by GetDatasets(true) supplies the colour; with no
        // datasets, First() throws inside the lambda handed to Safe.
        result.BackgroundColor = Safe(() => source.GetDatasets(true).First().backgroundColor);

        return result;
    }

    /// <summary>
    /// Report id, name and sort direction stay behind; the remaining ReportScheduleModel members
    /// are copied by name into the file-check report model.
    /// </summary>
    [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.EnterpriseStorage.ReportScheduleModel.ReportId))]
    [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.EnterpriseStorage.ReportScheduleModel.ReportName))]
    [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.EnterpriseStorage.ReportScheduleModel.SortDirectionDescending))]
    public static partial TalleRex.Core.WebPortal.Dto.EnterpriseStorage.CloudFolderFileCheckReportModel ToCloudFolderFileCheckReportModel(TalleRex.Core.WebPortal.Dto.EnterpriseStorage.ReportScheduleModel source);

    /// <summary>
    /// Same selection as the file-check report model, so both report models receive the same
    /// scheduling fields from one ReportScheduleModel.
    /// </summary>
    [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.EnterpriseStorage.ReportScheduleModel.ReportId))]
    [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.EnterpriseStorage.ReportScheduleModel.ReportName))]
    [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.EnterpriseStorage.ReportScheduleModel.SortDirectionDescending))]
    public static partial TalleRex.Core.WebPortal.Dto.EnterpriseStorage.CloudFolderReportModel ToCloudFolderReportModel(TalleRex.Core.WebPortal.Dto.EnterpriseStorage.ReportScheduleModel source);

    /// <summary>
    /// Maps back-end access strings to screen values: "Read-Only" to ReadOnly, "Read-Write" to ReadWrite,
    /// anything else, null included, to null.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.EnterpriseStorage.FolderPermissionType? GetFolderPermissionType(string type)
    {
        return (type) switch
        {
            "Read-Only" => TalleRex.Core.WebPortal.Dto.EnterpriseStorage.FolderPermissionType.ReadOnly,
            "Read-Write" => TalleRex.Core.WebPortal.Dto.EnterpriseStorage.FolderPermissionType.ReadWrite,
            _ => null
        };
    }

    /// <summary>
    /// Reverse of GetFolderPermissionType; null and any value not listed give an empty string
    /// rather than null.
    /// </summary>
    private static string GetFolderPermissionString(TalleRex.Core.WebPortal.Dto.EnterpriseStorage.FolderPermissionType? type)
    {
        return type switch
        {
            TalleRex.Core.WebPortal.Dto.EnterpriseStorage.FolderPermissionType.ReadOnly => "Read-Only",
            TalleRex.Core.WebPortal.Dto.EnterpriseStorage.FolderPermissionType.ReadWrite => "Read-Write",
            _ => ""
        };
    }

    #endregion

    #region DistributionLists

    /// <summary>
    /// AccountType is not shown in a list row; AccountId is paired explicitly even though the names
    /// match.
    /// </summary>
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.ExchangeAccount.AccountType))]
    [MapProperty(nameof(TalleRex.Providers.Base.HostedSolution.ExchangeAccount.AccountId), nameof(DistributionListRow.AccountId))]
    public static partial DistributionListRow ToDistributionListRow(TalleRex.Providers.Base.HostedSolution.ExchangeAccount source);

    /// <summary>
    /// The general tab leaves out the four account lists and the list's own account id, which the
    /// permissions and mail-flow mappings handle.
    /// </summary>
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.ExchangeDistributionList.ExchangeAccountId))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.ExchangeDistributionList.RejectAccounts))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.ExchangeDistributionList.AcceptAccounts))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.ExchangeDistributionList.SendOnBehalfAccounts))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.ExchangeDistributionList.SendAsAccounts))]
    public static partial DistributionListEditGeneralUi ToDistributionListEditGeneralUi(TalleRex.Providers.Base.HostedSolution.ExchangeDistributionList source);

    /// <summary>
    /// The overloads of ToExchangeDistributionList differ only by parameter type, so the tab DTO
    /// passed in chooses which fields reach the new list.
    /// </summary>
    public static partial TalleRex.Providers.Base.HostedSolution.ExchangeDistributionList ToExchangeDistributionList(DistributionListEditGeneralUi source);

    /// <summary>
    /// The permissions tab takes the send-as and send-on-behalf lists and skips reject and accept
    /// lists, display name, manager, members, notes, location and address-book visibility.
    /// </summary>
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.ExchangeDistributionList.ExchangeAccountId))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.ExchangeDistributionList.RejectAccounts))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.ExchangeDistributionList.AcceptAccounts))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.ExchangeDistributionList.DisplayName))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.ExchangeDistributionList.ManagerAccount))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.ExchangeDistributionList.MembersAccounts))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.ExchangeDistributionList.Notes))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.ExchangeDistributionList.OrganizationLocationId))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.ExchangeDistributionList.HideFromAddressBook))]
    public static partial DistributionListPermissionsUi ToDistributionListPermissionsUi(TalleRex.Providers.Base.HostedSolution.ExchangeDistributionList source);

    /// <summary>
    /// Screen-only fields such as manager names and group ids are not written back; target members
    /// with no source keep whatever the new ExchangeDistributionList starts with.
    /// </summary>
    [MapperIgnoreSource(nameof(DistributionListPermissionsUi.ExchangeAccountId))]
    [MapperIgnoreSource(nameof(DistributionListPermissionsUi.DisplayName))]
    [MapperIgnoreSource(nameof(DistributionListPermissionsUi.DistributionGroup))]
    [MapperIgnoreSource(nameof(DistributionListPermissionsUi.Notes))]
    [MapperIgnoreSource(nameof(DistributionListPermissionsUi.OrganizationLocationId))]
    [MapperIgnoreSource(nameof(DistributionListPermissionsUi.DistributionGroupAccountId))]
    [MapperIgnoreSource(nameof(DistributionListPermissionsUi.ManagerAccountId))]
    [MapperIgnoreSource(nameof(DistributionListPermissionsUi.ManagerDisplayName))]
    [MapperIgnoreSource(nameof(DistributionListPermissionsUi.HideFromAddressBook))]
    public static partial TalleRex.Providers.Base.HostedSolution.ExchangeDistributionList ToExchangeDistributionList(DistributionListPermissionsUi source);

    /// <summary>
    /// Unlike the permissions tab, mail flow keeps the reject and accept lists as well as send-as
    /// and send-on-behalf; general fields are skipped.
    /// </summary>
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.ExchangeDistributionList.ExchangeAccountId))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.ExchangeDistributionList.DisplayName))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.ExchangeDistributionList.ManagerAccount))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.ExchangeDistributionList.MembersAccounts))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.ExchangeDistributionList.Notes))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.ExchangeDistributionList.OrganizationLocationId))]
    [MapperIgnoreSource(nameof(TalleRex.Providers.Base.HostedSolution.ExchangeDistributionList.HideFromAddressBook))]
    public static partial DistributionListMailFlowUi ToDistributionListMailFlowUi(TalleRex.Providers.Base.HostedSolution.ExchangeDistributionList source);

    /// <summary>
    /// Writes back the same screen-only fields as the permissions overload skips, so the new list
    /// carries mail-flow fields and whatever else both types share by name.
    /// </summary>
    [MapperIgnoreSource(nameof(DistributionListMailFlowUi.ExchangeAccountId))]
    [MapperIgnoreSource(nameof(DistributionListMailFlowUi.DisplayName))]
    [MapperIgnoreSource(nameof(DistributionListMailFlowUi.DistributionGroup))]
    [MapperIgnoreSource(nameof(DistributionListMailFlowUi.Notes))]
    [MapperIgnoreSource(nameof(DistributionListMailFlowUi.OrganizationLocationId))]
    [MapperIgnoreSource(nameof(DistributionListMailFlowUi.DistributionGroupAccountId))]
    [MapperIgnoreSource(nameof(DistributionListMailFlowUi.ManagerAccountId))]
    [MapperIgnoreSource(nameof(DistributionListMailFlowUi.ManagerDisplayName))]
    [MapperIgnoreSource(nameof(DistributionListMailFlowUi.HideFromAddressBook))]
    public static partial TalleRex.Providers.Base.HostedSolution.ExchangeDistributionList ToExchangeDistributionList(DistributionListMailFlowUi source);

    #endregion

    #region DynamicDistributionGroups

    /// <summary>
    /// No member is skipped or renamed here, so every public member matched by name between the two
    /// group types is copied.
    /// </summary>
    public static partial TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DynamicDistributionGroupUi ToDynamicDistributionGroupUi(TalleRex.Providers.Base.HostedSolution.ExchangeDynamicDistributionGroup source);

    /// <summary>
    /// Declared with this, so it can also be called as an extension on a
    /// DynamicDistributionGroupUi, unlike the reverse method.
    /// </summary>
    public static partial TalleRex.Providers.Base.HostedSolution.ExchangeDynamicDistributionGroup ToExchangeDynamicDistributionGroup(this TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.DynamicDistributionGroups.DynamicDistributionGroupUi source);

    #endregion

    #region ExchangeDisclaimer

    /// <summary>
    /// Disclaimer text and settings map both ways with no member ignored or renamed; the
    /// settings-to-UI method is the one not written as an extension.
    /// </summary>
    public static partial ExchangeDisclaimerUi ToExchangeDisclaimerUi(this TalleRex.Providers.Base.HostedSolution.ExchangeDisclaimer source);

    public static partial TalleRex.Providers.Base.HostedSolution.ExchangeDisclaimer ToExchangeDisclaimer(this ExchangeDisclaimerUi source);

    public static partial ExchangeDisclaimerSettingsUi ToExchangeDisclaimerSettingsUi(TalleRex.Providers.Base.HostedSolution.ExchangeDisclaimerSettings source);

    public static partial TalleRex.Providers.Base.HostedSolution.ExchangeDisclaimerSettings ToExchangeDisclaimerSettings(this ExchangeDisclaimerSettingsUi source);

    #endregion

    #region ExchangeContacts

    /// <summary>
    /// Contacts map only from the back-end type to the screen type; no reverse method is declared
    /// here.
    /// </summary>
    public static partial ExchangeContactUi ToExchangeContactUi(this TalleRex.Providers.Base.HostedSolution.ExchangeContact source);
    #endregion
}
