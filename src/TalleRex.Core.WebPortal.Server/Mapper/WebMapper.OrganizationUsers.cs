/*
 * Maps between the portal's UI DTOs and the hosted-solution provider and enterprise-server types,
 * with Riok.Mapperly supplying the bodies of the partial methods from their signatures and
 * attributes. Most mappings come in pairs that run in both directions, so a DTO can be sent back
 * as the provider type. One user mapping is written by hand: it calls a private Mapperly core
 * mapping and then sets the location name itself. The deleted-user row mapping reuses that
 * hand-written method for its nested user.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.DeletedUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Import;
using Riok.Mapperly.Abstractions;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    /// <summary>
    /// Names from ExchangeDistributionList are matched by name on the ExchangeAccount target, so
    /// those seven properties stay at their defaults; the nullable signature maps a null source to
    /// null.
    /// </summary>
    [MapperIgnoreTarget(nameof (Providers.Base.HostedSolution.ExchangeDistributionList.MemberOf))]
    [MapperIgnoreTarget(nameof (Providers.Base.HostedSolution.ExchangeDistributionList.ManagedBy))]
    [MapperIgnoreTarget(nameof (Providers.Base.HostedSolution.ExchangeDistributionList.EmailPolicyId))]
    [MapperIgnoreTarget(nameof (Providers.Base.HostedSolution.ExchangeDistributionList.RolesId))]
    [MapperIgnoreTarget(nameof (Providers.Base.HostedSolution.ExchangeDistributionList.PublicFolderAvailability))]
    [MapperIgnoreTarget(nameof (Providers.Base.HostedSolution.ExchangeDistributionList.ReportToManagerEnabled))]
    [MapperIgnoreTarget(nameof (Providers.Base.HostedSolution.ExchangeDistributionList.ReportToOriginatorEnabled))]
    public static partial Providers.Base.HostedSolution.ExchangeAccount? ToExchangeAccount(
        this ExchangeAccountUi? source);

    /// <summary>
    /// Together with the next method, this forms a round trip between the provider location and its
    /// UI form.
    /// </summary>
    public static partial OrganizationLocationUi ToOrganizationLocationUi(
        this Providers.Base.HostedSolution.OrganizationLocation source);
    
    public static partial Providers.Base.HostedSolution.OrganizationLocation ToOrganizationLocation(
        this OrganizationLocationUi source);

    public static partial OrganizationO365SettingsUi ToOrganizationO365SettingsUi(
        this Providers.Base.HostedSolution.OrganizationO365Settings source);

    public static partial Providers.Base.HostedSolution.OrganizationO365Settings ToOrganizationO365Settings(
        this OrganizationO365SettingsUi source);

    public static partial OrganizationAzureSettingsUi ToOrganizationAzureSettingsUi(
        this Providers.Base.HostedSolution.OrganizationAzureSettings source);

    public static partial Providers.Base.HostedSolution.OrganizationAzureSettings ToOrganizationAzureSettings(
        this OrganizationAzureSettingsUi source);

    /// <summary>
    /// Runs one way only, from enterprise-server statistics to the UI DTO, with no reverse mapping.
    /// </summary>
    public static partial OrganizationStatisticsUi ToOrganizationStatisticsUi(
        this EnterpriseServer.Base.HostedSolution.OrganizationStatistics source);
 

    /// <summary>
    /// Manager is left unset, and callers go through ToOrganizationUserUi rather than this private
    /// core.
    /// </summary>
    [MapperIgnoreTarget(nameof (OrganizationUserUi.Manager))]
    private static partial OrganizationUserUi ToOrganizationUserUiCore(Providers.Base.HostedSolution.OrganizationUser source);

    public static OrganizationUserUi? ToOrganizationUserUi(this Providers.Base.HostedSolution.OrganizationUser? source)
    {
        // Returning early keeps the non-nullable core mapping from ever getting a null source.
        if (source == null)
            return null;

        var dto = ToOrganizationUserUiCore(source);
        // A location id of 0 always gives "Default", whatever name is stored; an id of 5 takes
        // source.OrganizationLocationName instead.
        dto.OrganizationLocationName = Safe(() =>
            source.OrganizationLocationId == 0
                ? "Default"
                : source.OrganizationLocationName);
        return dto;
    }

    /// <summary>
    /// The nullable signature makes the generated code return null for a null source; a row's user
    /// goes through the null-safe ToOrganizationUserUi, since a deleted user's account may be gone.
    /// </summary>
    [MapProperty(nameof(Providers.Base.HostedSolution.OrganizationDeletedUser.User), nameof(OrganizationDeletedUserRow.User), Use = nameof(ToOrganizationUserUi))]
    public static partial OrganizationDeletedUserRow? ToOrganizationDeletedUserRow(
        this Providers.Base.HostedSolution.OrganizationDeletedUser? source);
    /// <summary>
    /// Nullable on both sides, so a null match gives null.
    /// </summary>
    public static partial LicenseRestoreMatchUi? ToLicenseRestoreMatchUi(
        this EnterpriseServer.Base.o365.LicenseRestoreMatch? source);

    public static partial DirectoryEntryForImportUi? ToDirectoryEntryForImportUi(
        this Providers.Base.HostedSolution.Import.DirectoryEntryForImport? source);

    /// <summary>
    /// Reverse of the import mapping above, so an edited entry can go back to the provider type.
    /// </summary>
    public static partial Providers.Base.HostedSolution.Import.DirectoryEntryForImport? ToDirectoryEntryForImport(
        this DirectoryEntryForImportUi? source);

    /// <summary>
    /// The id properties are renamed by hand, ItemId to OrgItemId and ZoneItemID to ZoneItemId,
    /// because their names (including the letter case of ID) differ between the two types.
    /// </summary>
    [MapProperty(nameof (Providers.Base.HostedSolution.OrganizationDomainName.ItemId), nameof (OrganizationDomainNameUi.OrgItemId))]
    [MapProperty(nameof (Providers.Base.HostedSolution.OrganizationDomainName.ZoneItemID), nameof (OrganizationDomainNameUi.ZoneItemId))]
    public static partial OrganizationDomainNameUi? ToOrganizationDomainNameUi(
        this Providers.Base.HostedSolution.OrganizationDomainName source);
}
