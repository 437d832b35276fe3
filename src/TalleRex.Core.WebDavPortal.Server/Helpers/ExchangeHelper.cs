/*
 * Wraps Exchange proxy calls for paged organization and account lists, distribution-list reports
 * and the default email-security report frequency. Each paged fetch stores its latest result in
 * _orgs or _accounts, and the matching count method reads that stored result. A count call must
 * therefore follow its fetch on the same instance, and it reflects only that last fetch. The
 * shorter GetExchangeAccountsPagedAsync overloads fill in defaults and funnel into the fullest
 * one.
 */
using System.Data;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Providers.Base.EmailSecurity;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Core.WebDavPortal.Server.Helpers;

public class ExchangeHelper
{
    private readonly IProxyProvider Proxies;
    /// <summary>
    /// Last raw organizations result: table 0 holds the total count in its first cell, and table 1
    /// holds the page rows.
    /// </summary>
    private DataSet _orgs;
    /// <summary>
    /// Last accounts page; its RecordsCount answers every GetExchangeAccountsPagedCount overload.
    /// </summary>
    private ExchangeAccountsPaged _accounts;

    public ExchangeHelper(IProxyProvider proxies)
    {
        Proxies = proxies;
    }

    public async Task<EmailSecurityRecipientProtectionReportFrequencyEnum> GetDefaultEmailSecurityRecipientProtectionReportFrequencyAsync(int itemId, int packageId)
    {
        var generalSettings = await Proxies.Organizations.GetOrganizationGeneralSettingsAsync(itemId);

        // The organization-level frequency wins when settings exist and it is not NotSet;
        // otherwise the package-level service setting is used.
        if (generalSettings is not null && generalSettings.EmailProtectionReportFrequency != EmailSecurityRecipientProtectionReportFrequencyEnum.NotSet)
        {
            return generalSettings.EmailProtectionReportFrequency;
        }

        var serviceLevelReportFrequency = await Proxies.Servers.GetDailyJournalEmailsSettingsFrequencyAsync(packageId);

        return serviceLevelReportFrequency;
    }

    public int GetExchangeOrganizationsPagedCount(int packageId, bool recursive, string filterColumn, string filterValue)
    {
        // Reads the total from the stored result, not from a new query; before any fetch _orgs is
        // null and this throws.
        return (int)_orgs.Tables[0].Rows[0][0];
    }

    public async Task<DataTable> GetExchangeOrganizationsPagedAsync(int packageId, bool recursive, string filterColumn,
        string filterValue, int maximumRows, int startRowIndex, string sortColumn)
    {
        if (!string.IsNullOrEmpty(filterValue))
        {
            // Wraps the filter in % on both sides, e.g. "con" becomes "%con%"; null or empty
            // filters pass through unchanged.
            filterValue = "%" + filterValue + "%";
        }

        // The proxy takes sortColumn, startRowIndex, maximumRows in that order, unlike this
        // method's parameter order.
        _orgs = await Proxies.ExchangeServer.GetRawExchangeOrganizationsPagedAsync(packageId, recursive, filterColumn,
            filterValue, sortColumn, startRowIndex, maximumRows);

        return _orgs.Tables[1];
    }

    public int GetExchangeAccountsPagedCount(int itemId, string accountTypes, string filterColumn, string filterValue)
    {
        return _accounts.RecordsCount;
    }

    public async Task<ExchangeAccount[]> GetExchangeAccountsPagedAsync(int itemId, string accountTypes,
        string filterColumn, string filterValue, int maximumRows, int startRowIndex, string sortColumn)
    {
        // Defaults archiving to false.
        return await GetExchangeAccountsPagedAsync(itemId, accountTypes, filterColumn, filterValue, maximumRows,
            startRowIndex, sortColumn, false);
    }

    public int GetExchangeAccountsPagedCount(int itemId, string accountTypes, string filterColumn, string filterValue,
        bool archiving)
    {
        return _accounts.RecordsCount;
    }

    public async Task<ExchangeAccount[]> GetExchangeAccountsPagedAsync(int itemId, string accountTypes, string filterColumn, string filterValue,
        int maximumRows, int startRowIndex, string sortColumn, bool archiving, bool populateEmailSecurity = false)
    {
        // Passes -1 as organizationLocationId.
        return await GetExchangeAccountsPagedAsync(itemId, accountTypes, filterColumn, filterValue, maximumRows,
            startRowIndex, sortColumn, archiving, -1, populateEmailSecurity);
    }

    public int GetExchangeAccountsPagedCount(int itemId, string accountTypes, string filterColumn, string filterValue,
        bool archiving, int organizationLocationId)
    {
        return _accounts.RecordsCount;
    }

    public async Task<ExchangeAccount[]> GetExchangeAccountsPagedAsync(int itemId, string accountTypes, string filterColumn, string filterValue,
        int maximumRows, int startRowIndex, string sortColumn, bool archiving, int organizationLocationId, bool populateEmailSecurity = false)
    {
        if (!string.IsNullOrEmpty(filterValue))
        {
            filterValue = "%" + filterValue + "%";
        }

        // Stored so the count overloads can report this fetch's RecordsCount.
        _accounts = await Proxies.ExchangeServer.GetAccountsPagedAsync(itemId, accountTypes, filterColumn,
            filterValue, sortColumn, startRowIndex, maximumRows, archiving, organizationLocationId, populateEmailSecurity);

        return _accounts.PageItems;
    }

    public async Task GenerateExchangeDistributionListReportAsync(int itemId, string accountTypes, int packageId, string directory, string file)
    {
        await Proxies.ExchangeServer.GenerateDistributionListReportAsync(itemId, accountTypes, packageId, directory, file);
    }
}
