/*
 * Implements the Exchange contacts controller interface on the client: paging contacts, creating
 * and deleting them, and reading or updating their general and mail-flow settings. Every method
 * builds an anonymous payload whose members are named after its parameters. It passes that payload
 * to the inherited Post helper with a route made of the controller path plus the method name.
 * Typed calls return whatever Post yields, and the others only await completion. Each operation is
 * a pair of overloads, the second adding a cancellation token and timeout passed straight through,
 * so a route or payload change has to be made in both.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.ExchangeServer;

public class ExchangeServerContactsProxy(IHttpClientFactory httpClientFactory,NavigationManager navigationManager)
    : ProxyBase<IExchangeServerContactsController>(httpClientFactory, navigationManager), IExchangeServerContactsController
{
    /// <summary>
    /// The organization item id and the whole table filter travel together, so the paging and
    /// search values are whatever the caller set on the filter; nothing is checked or defaulted
    /// here.
    /// </summary>
    public async Task<TablePagedDataUi<ExchangeAccountUi>> GetContactsPaged(int orgItemId, TableSearchPagedFilter filter)
    {
        return await Post<TablePagedDataUi<ExchangeAccountUi>>("Organizations/ExchangeServer/ExchangeServerContacts/GetContactsPaged", new
        {
            orgItemId,
            filter
        });
    }

    public async Task<TablePagedDataUi<ExchangeAccountUi>> GetContactsPaged(int orgItemId, TableSearchPagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<ExchangeAccountUi>>("Organizations/ExchangeServer/ExchangeServerContacts/GetContactsPaged", new
        {
            orgItemId,
            filter
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// The contact is identified by both the organization item id and the contact id, and the task
    /// completes once Post completes, with no result handed back.
    /// </summary>
    public async Task DeleteContact(int orgItemId, int contactId)
    {
        await Post("Organizations/ExchangeServer/ExchangeServerContacts/DeleteContact", new
        {
            orgItemId,
            contactId
        });
    }

    public async Task DeleteContact(int orgItemId, int contactId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/ExchangeServerContacts/DeleteContact", new
        {
            orgItemId,
            contactId
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// Display name and email are forwarded without any checks here, so empty or null strings reach
    /// the payload unchanged.
    /// </summary>
    public async Task CreateContact(int orgItemId, string displayName, string email)
    {
        await Post("Organizations/ExchangeServer/ExchangeServerContacts/CreateContact", new
        {
            orgItemId,
            displayName,
            email
        });
    }

    public async Task CreateContact(int orgItemId, string displayName, string email, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/ExchangeServerContacts/CreateContact", new
        {
            orgItemId,
            displayName,
            email
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// The returned model is the same type that UpdateContactGeneralSettings accepts, so a page can
    /// load it, edit it and send it back.
    /// </summary>
    public async Task<ExchangeContactUi> GetContactSettings(int orgItemId, int contactId)
    {
        return await Post<ExchangeContactUi>("Organizations/ExchangeServer/ExchangeServerContacts/GetContactSettings", new
        {
            orgItemId,
            contactId
        });
    }

    public async Task<ExchangeContactUi> GetContactSettings(int orgItemId, int contactId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ExchangeContactUi>("Organizations/ExchangeServer/ExchangeServerContacts/GetContactSettings", new
        {
            orgItemId,
            contactId
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// Mail-flow settings are read separately from general settings, with their own model type that
    /// UpdateContactMailFlowSettings takes back.
    /// </summary>
    public async Task<ContactsMailFlowUi> GetContactMailFlowSettings(int orgItemId, int contactId)
    {
        return await Post<ContactsMailFlowUi>("Organizations/ExchangeServer/ExchangeServerContacts/GetContactMailFlowSettings", new
        {
            orgItemId,
            contactId
        });
    }

    public async Task<ContactsMailFlowUi> GetContactMailFlowSettings(int orgItemId, int contactId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ContactsMailFlowUi>("Organizations/ExchangeServer/ExchangeServerContacts/GetContactMailFlowSettings", new
        {
            orgItemId,
            contactId
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// The ids are sent next to the edited model under the member names orgItemId, contactId and
    /// model, which come from the parameter names; renaming a parameter changes the payload key.
    /// </summary>
    public async Task UpdateContactGeneralSettings(int orgItemId, int contactId, ExchangeContactUi model)
    {
        await Post("Organizations/ExchangeServer/ExchangeServerContacts/UpdateContactGeneralSettings", new
        {
            orgItemId,
            contactId,
            model
        });
    }

    public async Task UpdateContactGeneralSettings(int orgItemId, int contactId, ExchangeContactUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/ExchangeServerContacts/UpdateContactGeneralSettings", new
        {
            orgItemId,
            contactId,
            model
        }, cancellationToken, timeout);
    }

    public async Task UpdateContactMailFlowSettings(int orgItemId, int contactId, ContactsMailFlowUi model)
    {
        await Post("Organizations/ExchangeServer/ExchangeServerContacts/UpdateContactMailFlowSettings", new
        {
            orgItemId,
            contactId,
            model
        });
    }

    public async Task UpdateContactMailFlowSettings(int orgItemId, int contactId, ContactsMailFlowUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/ExchangeServerContacts/UpdateContactMailFlowSettings", new
        {
            orgItemId,
            contactId,
            model
        }, cancellationToken, timeout);
    }
}
