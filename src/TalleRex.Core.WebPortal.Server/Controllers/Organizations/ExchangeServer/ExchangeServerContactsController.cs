/*
 * Exposes authorized POST endpoints for an organization's Exchange contacts: paged listing,
 * creation, deletion, and reading or updating general and mail-flow settings. Every action passes
 * its orgItemId, contact identifiers and models straight to the injected ExchangeContactsService
 * and returns what that service returns, so errors and validation come from there. Existing
 * contacts are addressed by the pair orgItemId and contactId. Creation instead takes raw field
 * values.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.ExchangeServer;

[Route("api/Organizations/ExchangeServer/[controller]/[action]")]
[ApiController]
[Authorize]
public class ExchangeServerContactsController : ControllerBaseExt, IExchangeServerContactsController
{
    private readonly ExchangeContactsService _contactsService;

    public ExchangeServerContactsController(
        IProxyProvider proxies, 
        AuthorizedUserProvider authorizedUser,
        ExchangeContactsService contactsService) : base(proxies, authorizedUser)
    {
        _contactsService = contactsService;
    }

    /// <summary>
    /// With [ApiController], the int orgItemId binds from the query string and the complex filter
    /// binds from the request body.
    /// </summary>
    [HttpPost]
    public async Task<TablePagedDataUi<ExchangeAccountUi>> GetContactsPaged(int orgItemId, TableSearchPagedFilter filter)
    {
        var result = await _contactsService.GetContactsPaged(orgItemId, filter);
        return result;
    }

    [HttpPost]
    public async Task DeleteContact(int orgItemId, int contactId)
    {
        await _contactsService.DeleteContact(orgItemId, contactId);
    }

    /// <summary>
    /// displayName and email are nullable and are passed on without any check in this controller.
    /// Any rejection of empty values is left to the service.
    /// </summary>
    [HttpPost]
    public async Task CreateContact(int orgItemId, string? displayName, string? email)
    {
        await _contactsService.CreateContact(orgItemId, displayName, email);
    }

    [HttpPost]
    public async Task<ExchangeContactUi> GetContactSettings(int orgItemId, int contactId)
    {
        var result = await _contactsService.GetContactSettings(orgItemId, contactId);
        return result;
    }

    [HttpPost]
    public async Task<ContactsMailFlowUi> GetContactMailFlowSettings(int orgItemId, int contactId)
    {
        var result = await _contactsService.GetContactMailFlowSettings(orgItemId, contactId);
        return result;
    }

    /// <summary>
    /// General and mail-flow settings are updated through separate calls, each carrying only its
    /// own model, so a client editing both must call both.
    /// </summary>
    [HttpPost]
    public async Task UpdateContactGeneralSettings(int orgItemId, int contactId, ExchangeContactUi model)
    {
        await _contactsService.UpdateContactGeneralSettings(orgItemId, contactId, model);
    }

    [HttpPost]
    public async Task UpdateContactMailFlowSettings(int orgItemId, int contactId, ContactsMailFlowUi model)
    {
        await _contactsService.UpdateContactMailFlowSettings(orgItemId, contactId, model);
    }
}
