/*
 * Manages an organization's mail contacts through the ExchangeServer proxy that comes from the
 * injected provider. Each method makes one proxy call, passing the organization item id and, where
 * needed, the contact id or form values. Reads map the proxy's result into a UI object. Writes
 * pass the returned result to ApiExceptionHelper.ThrowApiExceptionIfError, so any error shows up
 * as an exception rather than a return value. No state is kept between calls, so they can run in
 * any order.
 */
using System.Globalization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer;

/// <summary>
/// Lists, creates, edits and deletes external mail contacts of an organization on the mail server.
/// </summary>
public class ExchangeContactsService : IScopedService
{
    /// <summary>
    /// The service's only state; every method reaches the mail server through this provider's
    /// ExchangeServer proxy.
    /// </summary>
    private readonly IProxyProvider _proxyProvider;

    public ExchangeContactsService(IProxyProvider proxyProvider)
    {
        _proxyProvider = proxyProvider;
    }

    /// <summary>
    /// The filter argument is modified in place, so callers reusing it will see the wrapped value.
    /// </summary>
    public async Task<TablePagedDataUi<ExchangeAccountUi>> GetContactsPaged(int orgItemId,
        TableSearchPagedFilter filter)
    {
        // Format filter
        if (!string.IsNullOrEmpty(filter.FilterValue))
            filter.FilterValue = "%" + filter.FilterValue + "%";

        // Get paged accounts
        var pagedAccounts = await _proxyProvider.ExchangeServer.GetAccountsPagedAsync(orgItemId,
            ((int)TalleRex.Providers.Base.HostedSolution.ExchangeAccountType.Contact).ToString(CultureInfo.InvariantCulture),
            filter.FilterColumn, filter.FilterValue, filter.OrderBy?.ToUpper(CultureInfo.InvariantCulture),
            filter.PageIndex * filter.PageSize, filter.PageSize, false, -1);

        // The proxy is asked for the contact account type, starting at row PageIndex times
        // PageSize. For example, page 2 with size 20 starts at row 40. Total takes the server's
        // count of all matching records, not the length of this page.
        return new TablePagedDataUi<ExchangeAccountUi>
        {
            Total = pagedAccounts.RecordsCount,
            Data = pagedAccounts.PageItems.ToArray(a => a.ToExchangeAccountUi())
        };
    }

    public async Task DeleteContact(int orgItemId, int contactId)
    {
        // Delete contact
        var deletingResult = await _proxyProvider.ExchangeServer.DeleteContactAsync(orgItemId, contactId);

        // A failed delete is raised here, so callers do not inspect a result object.
        ApiExceptionHelper.ThrowApiExceptionIfError(deletingResult);
    }

    public async Task CreateContact(int orgItemId, string displayName, string email)
    {
        // The display name and email are forwarded unchanged, with no checks in this method.
        var creatingResult = await _proxyProvider.ExchangeServer.CreateContactAsync(orgItemId, displayName, email);

        ApiExceptionHelper.ThrowApiExceptionIfError(creatingResult);
    }

    public async Task<ExchangeContactUi> GetContactSettings(int orgItemId, int contactId)
    {
        var contact = await _proxyProvider.ExchangeServer.GetContactGeneralSettingsAsync(orgItemId, contactId);

        // Only the general settings are mapped here; mail flow settings come from a separate call.
        return contact.ToExchangeContactUi();
    }

    public async Task<ContactsMailFlowUi> GetContactMailFlowSettings(int orgItemId, int contactId)
    {
        var contact = await _proxyProvider.ExchangeServer.GetContactMailFlowSettingsAsync(orgItemId, contactId);

        return contact.ToContactsMailFlowUi();
    }

    public async Task UpdateContactGeneralSettings(int orgItemId, int contactId, ExchangeContactUi model)
    {
        // A missing manager is sent as an empty account name rather than null.
        var setResult = await _proxyProvider.ExchangeServer.SetContactGeneralSettingsAsync(orgItemId, contactId,
            model.DisplayName, model.EmailAddress, model.HideFromAddressBook, model.FirstName, model.Initials,
            model.LastName, model.Address, model.City, model.State, model.Zip, model.Country, model.JobTitle,
            model.Company, model.Department, model.Office, model.ManagerAccount?.AccountName ?? string.Empty,
            model.BusinessPhone, model.Fax, model.HomePhone, model.MobilePhone, model.Pager, model.WebPage,
            model.Notes, model.UseMapiRichTextFormat);

        ApiExceptionHelper.ThrowApiExceptionIfError(setResult);
    }

    public async Task UpdateContactMailFlowSettings(int orgItemId, int contactId, ContactsMailFlowUi model)
    {
        // Each account is reduced to its AccountName. A null accept or reject list is sent as an
        // empty array, so null and empty are treated the same.
        var setResult = await _proxyProvider.ExchangeServer.SetContactMailFlowSettingsAsync(orgItemId, contactId,
            model.AcceptAccounts?.Select(a => a.AccountName).ToArray() ?? [],
            model.RejectAccounts?.Select(a => a.AccountName).ToArray() ?? [],
            model.RequireSenderAuthentication);

        // Checked the same way as the other writes, so a rejected update throws instead of
        // returning.
        ApiExceptionHelper.ThrowApiExceptionIfError(setResult);
    }
}
