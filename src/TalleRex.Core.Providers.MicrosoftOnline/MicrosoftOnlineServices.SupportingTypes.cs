/*
 * Supporting types for the Microsoft Online provider: a private lookup of a backup protection
 * policy by id, CsvHelper class maps for reading app-usage and new-commerce offer and price CSV
 * rows, a Yes/No cell converter, an equality comparer for organization users, a V2 service
 * subclass and a PowerShell runspace helper that checks modules. The class maps are handed to
 * CsvHelper when a reader is configured. Each map runs AutoMap first and then overrides or ignores
 * single members, and only the app-usage map uses BoolConverter.
 */
using System.Globalization;
using System.Management.Automation.Runspaces;
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using TalleRex.Base.Extensions;
using TalleRex.Core.Providers.MicrosoftOnline.Api.AzureBackups;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Core.Providers.MicrosoftOnline.SecurityCompliance;
using TalleRex.Core.Providers.MicrosoftOnline.TeamsRunspacesHelpers;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.SharePointOnlineServices;

namespace TalleRex.Core.Providers.MicrosoftOnline;

public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices, ISharePointOnlineService,
    IExchangeOnlineServer, ITeamsService
{
    /// <summary>
    /// Loads every protection policy of the workload and returns the first whose Id equals policyId
    /// with ordinal, case-sensitive string equality. Null comes back both when nothing matches and
    /// when the fetch throws, so a caller cannot tell a missing policy from a failed request.
    /// </summary>
    private async Task<BackupRestoreGraphClient.ProtectionPolicyItem?> GetProtectionPolicyByNameAsync(
        BackupRestoreGraphClient client,
        BackupRestoreGraphClient.BackupWorkload workload,
        string policyId)
    {
        try
        {
            var policies = await client.GetProtectionPoliciesAsync(workload);
            return policies.FirstOrDefault(p => p.Id == policyId);
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Private to the partial class, so only its own members can produce or test these outcomes.
    /// </summary>
    private enum CreateLabelStatus
    {
        Success,
        Failed,
        ZombieParent
    }
}



/// <summary>
/// AutoMap maps every member by its own name under the invariant culture, and the Map calls after
/// it replace the header names with the report's spaced and bracketed ones. Each app and platform
/// column goes through BoolConverter, so a cell reads true only when it is exactly "Yes".
/// </summary>
public sealed class M365AppUserDetailCsvMap : ClassMap<M365AppUserDetail>
{
    public M365AppUserDetailCsvMap()
    {
        AutoMap(CultureInfo.InvariantCulture);
        Map(m => m.ReportRefreshDate).Name("Report Refresh Date");
        Map(m => m.UserPrincipalName).Name("User Principal Name");
        Map(m => m.LastActivationDate).Name("Last Activation Date");
        Map(m => m.LastActivityDate).Name("Last Activity Date");
        Map(m => m.ReportPeriod).Name("Report Period");
        Map(m => m.OutlookWindows).Name("Outlook (Windows)").TypeConverter<BoolConverter>();
        Map(m => m.WordWindows).Name("Word (Windows)").TypeConverter<BoolConverter>();
        Map(m => m.ExcelWindows).Name("Excel (Windows)").TypeConverter<BoolConverter>();
        Map(m => m.PowerPointWindows).Name("PowerPoint (Windows)").TypeConverter<BoolConverter>();
        Map(m => m.OneNoteWindows).Name("OneNote (Windows)").TypeConverter<BoolConverter>();
        Map(m => m.TeamsWindows).Name("Teams (Windows)").TypeConverter<BoolConverter>();
        Map(m => m.OutlookMac).Name("Outlook (Mac)").TypeConverter<BoolConverter>();
        Map(m => m.WordMac).Name("Word (Mac)").TypeConverter<BoolConverter>();
        Map(m => m.ExcelMac).Name("Excel (Mac)").TypeConverter<BoolConverter>();
        Map(m => m.PowerPointMac).Name("PowerPoint (Mac)").TypeConverter<BoolConverter>();
        Map(m => m.OneNoteMac).Name("OneNote (Mac)").TypeConverter<BoolConverter>();
        Map(m => m.TeamsMac).Name("Teams (Mac)").TypeConverter<BoolConverter>();
        Map(m => m.OutlookMobile).Name("Outlook (Mobile)").TypeConverter<BoolConverter>();
        Map(m => m.WordMobile).Name("Word (Mobile)").TypeConverter<BoolConverter>();
        Map(m => m.ExcelMobile).Name("Excel (Mobile)").TypeConverter<BoolConverter>();
        Map(m => m.PowerPointMobile).Name("PowerPoint (Mobile)").TypeConverter<BoolConverter>();
        Map(m => m.OneNoteMobile).Name("OneNote (Mobile)").TypeConverter<BoolConverter>();
        Map(m => m.TeamsMobile).Name("Teams (Mobile)").TypeConverter<BoolConverter>();
        Map(m => m.OutlookWeb).Name("Outlook (Web)").TypeConverter<BoolConverter>();
        Map(m => m.WordWeb).Name("Word (Web)").TypeConverter<BoolConverter>();
        Map(m => m.ExcelWeb).Name("Excel (Web)").TypeConverter<BoolConverter>();
        Map(m => m.PowerPointWeb).Name("PowerPoint (Web)").TypeConverter<BoolConverter>();
        Map(m => m.OneNoteWeb).Name("OneNote (Web)").TypeConverter<BoolConverter>();
        Map(m => m.TeamsWeb).Name("Teams (Web)").TypeConverter<BoolConverter>();
    }
}

public class BoolConverter : DefaultTypeConverter
{
    /// <summary>
    /// Uses exact ordinal equality: "Yes" gives true, while "yes", "No", an empty cell or null text
    /// all give false. It never throws, so an unexpected cell value becomes false instead of
    /// failing the row.
    /// </summary>
    public override object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
    {
        return text == "Yes"; //translate the value here
    }
}

/// <summary>
/// The four ignored members are neither read from nor written to the CSV, so on read they keep
/// their default values.
/// </summary>
public sealed class NewCommerceOfferCsvMap : ClassMap<NewCommerceOffer>
{
    public NewCommerceOfferCsvMap()
    {
        AutoMap(CultureInfo.InvariantCulture);
        Map(m => m.ProductCatalogItemId).Ignore();
        Map(m => m.OfferId).Ignore();
        Map(m => m.IsTrial).Ignore();
        Map(m => m.Prices).Ignore();
    }
}

public sealed class NewCommercePriceListCsvMap : ClassMap<NewCommercePrice>
{
    public NewCommercePriceListCsvMap()
    {
        // AutoMap runs first so that the two later calls override only IsTrial, which is skipped,
        // and ErpPrice, which is read from the "ERP Price" header.
        AutoMap(CultureInfo.InvariantCulture);
        Map(m => m.IsTrial).Ignore();
        Map(m => m.ErpPrice).Name("ERP Price");
    }
}



/// <summary>
/// Users match only by AzureObjectId, so records that differ in every other field still count as
/// duplicates, for example in Distinct or a HashSet.
/// </summary>
public class OrganizationUserEqualityComparer : IEqualityComparer<OrganizationUser>
{
    public bool Equals(OrganizationUser x, OrganizationUser y)
    {
        // A null on either side makes the result false, including when both are null.
        return x is not null && y is not null && x.AzureObjectId.EqualsCI(y.AzureObjectId);
    }

    /// <summary>
    /// obj and its AzureObjectId must be non-null, because StringComparer.GetHashCode throws
    /// ArgumentNullException on a null string.
    /// </summary>
    public int GetHashCode(OrganizationUser obj)
    {
        // The hash ignores case like Equals, so ids that differ only by case share a bucket.
        return StringComparer.OrdinalIgnoreCase.GetHashCode(obj.AzureObjectId);
    }
}

/// <summary>
/// Adds no members and only passes its dependencies to the base constructor, whose order differs:
/// Exchange cache, HTTP factory, Teams cache, then IPPS cache.
/// </summary>
public class MicrosoftOnlineServicesV2(
    EoRunspaceCache eoRunspaceCache,
    TeamsRunspaceCache teamsRunspaceCache,
    IppsRunspaceCache ippsRunspaceCache,
    IHttpClientFactory httpClientFactory) : MicrosoftOnlineServices(eoRunspaceCache, httpClientFactory, teamsRunspaceCache, ippsRunspaceCache);

public class O365RunspaceHelper(IHttpClientFactory httpClientFactory) : RunspaceHelper
{
    /// <summary>
    /// Public wrapper over the inherited OpenRunspace, for callers that need a bare runspace.
    /// </summary>
    public Runspace OpenRunspaceEmpty()
    {
        return OpenRunspace();
    }

    /// <summary>
    /// Imports all named modules in one Import-Module call and reports true only when the call
    /// returns no result objects. Any exception, whether from opening or from the command, gives
    /// false. The finally block closes the runspace on every path, and it passes null when opening
    /// failed.
    /// </summary>
    public bool AreModulesInstalled(string[] modules)
    {
        Runspace? runspace = null;
        try
        {
            runspace = OpenRunspaceEmpty();
            Command command = new Command("Import-Module");
            command.Parameters.Add("Name", modules);
            ExecuteShellCommand(runspace, command, out object[] addGalleryChangesResults);
            return addGalleryChangesResults.Any() == false;
        }
        catch (Exception)
        {
        }
        finally
        {
            CloseRunspace(runspace);
        }

        return false;
    }
}
