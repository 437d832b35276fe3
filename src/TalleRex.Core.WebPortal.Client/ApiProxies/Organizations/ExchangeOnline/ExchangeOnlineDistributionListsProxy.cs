/*
 * Client-side proxy that turns each distribution-group operation of the controller interface into
 * an HTTP POST through the Post helpers inherited from ProxyBase. Every method builds its route
 * from the fixed prefix Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/ plus nameof
 * of the method itself, so the last URL segment always matches the C# method name. Most methods
 * wrap their arguments in an anonymous object whose property names come from the parameter names.
 * The paged query and the import lookup instead send their single argument directly as the body.
 * Each operation comes in two overloads: one without options, and one that passes a nullable
 * cancellation token and timeout through to Post.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DistributionGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.ExchangeOnline;

/// <summary>
/// Implements the same interface it passes to ProxyBase as the generic argument, so code written
/// against the controller contract can reach the server through this class without knowing it is
/// remote.
/// </summary>
public class ExchangeOnlineDistributionListsProxy : ProxyBase<IExchangeOnlineDistributionListsController>, IExchangeOnlineDistributionListsController
{
    /// <summary>
    /// The HTTP client factory and navigation manager are only handed to the base constructor; this
    /// class keeps no fields of its own.
    /// </summary>
    public ExchangeOnlineDistributionListsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
    {
    }

    /// <summary>
    /// The anonymous object takes its property names from the parameters, so the body carries
    /// itemId and name. Renaming either parameter renames the property the server has to bind.
    /// </summary>
    public async Task<EODistributionGroupGeneralSettings> GetExchangeOnlineDistributionGroupGeneralSettings(int itemId, string name)
        => await Post<EODistributionGroupGeneralSettings>($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(GetExchangeOnlineDistributionGroupGeneralSettings)}", new
        {
            itemId,
            name,
        });
    /// <summary>
    /// Sends the same request as the overload above. The nullable token and timeout go to Post
    /// unchanged, and Post decides what a null value for either one means.
    /// </summary>
    public async Task<EODistributionGroupGeneralSettings> GetExchangeOnlineDistributionGroupGeneralSettings(int itemId, string name, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<EODistributionGroupGeneralSettings>($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(GetExchangeOnlineDistributionGroupGeneralSettings)}", new
        {
            itemId,
            name,
        }, cancellationToken, timeout);

    /// <summary>
    /// accountType travels as a plain string next to itemId; this proxy does not check or map its
    /// value before sending.
    /// </summary>
    public async Task<List<ExchangeAccountUi>> GetExchangeOnlineAccounts(int itemId, string accountType)
        => await Post<List<ExchangeAccountUi>>($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(GetExchangeOnlineAccounts)}", new
        {
            itemId,
            accountType,
        });
    /// <summary>
    /// Same body as the overload above, with the cancellation token and timeout forwarded.
    /// </summary>
    public async Task<List<ExchangeAccountUi>> GetExchangeOnlineAccounts(int itemId, string accountType, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<List<ExchangeAccountUi>>($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(GetExchangeOnlineAccounts)}", new
        {
            itemId,
            accountType,
        }, cancellationToken, timeout);

    /// <summary>
    /// Uses the non-generic Post, so no response body is read. The settings object is nested under
    /// the generalSettings property rather than merged into the top level.
    /// </summary>
    public async Task SetDistributionGroupGeneralSettings(int itemId, EODistributionGroupGeneralSettings generalSettings)
    {
        await Post($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(SetDistributionGroupGeneralSettings)}", new
        {
            itemId,
            generalSettings,
        });
    }
    /// <summary>
    /// Same request as the overload above, with the caller's token and timeout forwarded.
    /// </summary>
    public async Task SetDistributionGroupGeneralSettings(int itemId, EODistributionGroupGeneralSettings generalSettings, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(SetDistributionGroupGeneralSettings)}", new
        {
            itemId,
            generalSettings,
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// The filter object is the whole body rather than a wrapped property, so its own properties
    /// appear at the top level of the request.
    /// </summary>
    public async Task<TablePagedDataUi<EODistributionGroupRow>> GetExchangeOnlineDistributionListRowPaged(EODListTablePagedFilter filter)
        => await Post<TablePagedDataUi<EODistributionGroupRow>>($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(GetExchangeOnlineDistributionListRowPaged)}", filter);
    /// <summary>
    /// Same filter-as-body request as above, with token and timeout forwarded.
    /// </summary>
    public async Task<TablePagedDataUi<EODistributionGroupRow>> GetExchangeOnlineDistributionListRowPaged(EODListTablePagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<TablePagedDataUi<EODistributionGroupRow>>($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(GetExchangeOnlineDistributionListRowPaged)}", filter, cancellationToken, timeout);

    /// <summary>
    /// This method and those below send orgItemId, whereas the methods above send itemId, so the
    /// property name differs between the two groups. The route segment is taken from the method
    /// name exactly as spelled here, so renaming the method changes the endpoint it calls.
    /// </summary>
    public async Task<List<ExchangeOnlineEmailAddressUi>> GetExchangeOnlineEmailAdresses(int orgItemId, string identity)
        => await Post<List<ExchangeOnlineEmailAddressUi>>($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(GetExchangeOnlineEmailAdresses)}", new
        {
            orgItemId,
            identity,
        });
    /// <summary>
    /// Same request as the overload above, with token and timeout forwarded.
    /// </summary>
    public async Task<List<ExchangeOnlineEmailAddressUi>> GetExchangeOnlineEmailAdresses(int orgItemId, string identity, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<List<ExchangeOnlineEmailAddressUi>>($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(GetExchangeOnlineEmailAdresses)}", new
        {
            orgItemId,
            identity,
        }, cancellationToken, timeout);

    /// <summary>
    /// The array goes under the eOEmailAddresses property beside orgItemId and identity. An empty
    /// array is sent as it is, with no check here.
    /// </summary>
    public async Task SetDistributionGroupEmailAddresses(int orgItemId, string identity, ExchangeOnlineEmailAddressUi[] eOEmailAddresses)
    {
        await Post($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(SetDistributionGroupEmailAddresses)}", new
        {
            orgItemId,
            identity,
            eOEmailAddresses,
        });
    }
    /// <summary>
    /// Same request as the overload above, with token and timeout forwarded.
    /// </summary>
    public async Task SetDistributionGroupEmailAddresses(int orgItemId, string identity, ExchangeOnlineEmailAddressUi[] eOEmailAddresses, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(SetDistributionGroupEmailAddresses)}", new
        {
            orgItemId,
            identity,
            eOEmailAddresses,
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// A read operation that still goes through Post, like every other call in this proxy. The
    /// group is chosen by orgItemId and name.
    /// </summary>
    public async Task<EOAccount> GetDistributionGroup(int orgItemId, string name)
        => await Post<EOAccount>($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(GetDistributionGroup)}",new
        {
            orgItemId,
            name,
        });
    /// <summary>
    /// Same lookup as the overload above, with token and timeout forwarded.
    /// </summary>
    public async Task<EOAccount> GetDistributionGroup(int orgItemId, string name, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<EOAccount>($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(GetDistributionGroup)}", new
        {
            orgItemId,
            name,
        }, cancellationToken, timeout);

    /// <summary>
    /// Returns the same EOMailFlowUi type that SetDistributionGroupMailFlow sends, so a caller can
    /// fetch the value, edit it and post it back.
    /// </summary>
    public async Task<EOMailFlowUi> GetDistributionGroupMailFlow(int orgItemId, string name)
        => await Post<EOMailFlowUi>($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(GetDistributionGroupMailFlow)}", new
        {
            orgItemId,
            name,
        });
    /// <summary>
    /// Same request as the overload above, with token and timeout forwarded.
    /// </summary>
    public async Task<EOMailFlowUi> GetDistributionGroupMailFlow(int orgItemId, string name, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<EOMailFlowUi>($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(GetDistributionGroupMailFlow)}", new
        {
            orgItemId,
            name,
        }, cancellationToken, timeout);

    /// <summary>
    /// Sends the edited mail flow under the mailFlowUi property. The group is identified by
    /// orgItemId and name, as in the matching getter.
    /// </summary>
    public async Task SetDistributionGroupMailFlow(int orgItemId, string name, EOMailFlowUi mailFlowUi)
    {
        await Post($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(SetDistributionGroupMailFlow)}", new
        {
            orgItemId,
            name,
            mailFlowUi,
        });
    }
    /// <summary>
    /// Same request as the overload above, with token and timeout forwarded.
    /// </summary>
    public async Task SetDistributionGroupMailFlow(int orgItemId, string name, EOMailFlowUi mailFlowUi, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(SetDistributionGroupMailFlow)}", new
        {
            orgItemId,
            name,
            mailFlowUi,
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// Sends an update object rather than a full membership list. The read side,
    /// GetDistributionGroupMemberOf, returns EOAccount entries instead.
    /// </summary>
    public async Task SetDistributionGroupMemberOf(int orgItemId, string name, EODistributionGroupMemberOfUpdate groupMemberOfUpdate)
    {
        await Post($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(SetDistributionGroupMemberOf)}", new
        {
            orgItemId,
            name,
            groupMemberOfUpdate,
        });
    }
    /// <summary>
    /// Same request as the overload above, with token and timeout forwarded.
    /// </summary>
    public async Task SetDistributionGroupMemberOf(int orgItemId, string name, EODistributionGroupMemberOfUpdate groupMemberOfUpdate, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(SetDistributionGroupMemberOf)}", new
        {
            orgItemId,
            name,
            groupMemberOfUpdate,
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns the deserialized EOAccount array for the group named by orgItemId and name.
    /// </summary>
    public async Task<EOAccount[]> GetDistributionGroupMemberOf(int orgItemId, string name)
        => await Post<EOAccount[]>($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(GetDistributionGroupMemberOf)}", new
        {
            orgItemId,
            name,
        });
    /// <summary>
    /// Same request as the overload above, with token and timeout forwarded.
    /// </summary>
    public async Task<EOAccount[]> GetDistributionGroupMemberOf(int orgItemId, string name, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<EOAccount[]>($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(GetDistributionGroupMemberOf)}", new
        {
            orgItemId,
            name,
        }, cancellationToken, timeout);

    /// <summary>
    /// Uses the same EODistributionGroupPermissions type that GetDistributionGroupPermissions
    /// returns, so permissions can make a round trip through a single model.
    /// </summary>
    public async Task SetDistributionGroupPermissions(int orgItemId, string name, EODistributionGroupPermissions groupPermissions)
    {
        await Post($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(SetDistributionGroupPermissions)}", new
        {
            orgItemId,
            name,
            groupPermissions,
        });
    }
    /// <summary>
    /// Same request as the overload above, with token and timeout forwarded.
    /// </summary>
    public async Task SetDistributionGroupPermissions(int orgItemId, string name, EODistributionGroupPermissions groupPermissions, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(SetDistributionGroupPermissions)}", new
        {
            orgItemId,
            name,
            groupPermissions,
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// Reads permissions using the orgItemId and name pair that the setter also uses.
    /// </summary>
    public async Task<EODistributionGroupPermissions> GetDistributionGroupPermissions(int orgItemId, string name)
        => await Post<EODistributionGroupPermissions>($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(GetDistributionGroupPermissions)}", new
        {
            orgItemId,
            name,
        });
    /// <summary>
    /// Same request as the overload above, with token and timeout forwarded.
    /// </summary>
    public async Task<EODistributionGroupPermissions> GetDistributionGroupPermissions(int orgItemId, string name, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<EODistributionGroupPermissions>($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(GetDistributionGroupPermissions)}", new
        {
            orgItemId,
            name,
        }, cancellationToken, timeout);

    /// <summary>
    /// Delete identifies the group by identity rather than name, so the body carries orgItemId and
    /// identity.
    /// </summary>
    public async Task DeleteDistributionGroup(int orgItemId, string identity)
        => await Post($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(DeleteDistributionGroup)}", new
        {
            orgItemId,
            identity,
        });
    /// <summary>
    /// Same request as the overload above, with token and timeout forwarded.
    /// </summary>
    public async Task DeleteDistributionGroup(int orgItemId, string identity, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(DeleteDistributionGroup)}", new
        {
            orgItemId,
            identity,
        }, cancellationToken, timeout);

    /// <summary>
    /// The creation model is nested under distributionGroup. No result is read back, so the caller
    /// learns of the new group only by querying again.
    /// </summary>
    public async Task CreateDistributionGroup(int orgItemId, EOCreateDistributionGroup distributionGroup)
    {
        await Post($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(CreateDistributionGroup)}", new
        {
            orgItemId,
            distributionGroup,
        });
    }
    /// <summary>
    /// Same request as the overload above, with token and timeout forwarded.
    /// </summary>
    public async Task CreateDistributionGroup(int orgItemId, EOCreateDistributionGroup distributionGroup, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(CreateDistributionGroup)}", new
        {
            orgItemId,
            distributionGroup,
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// Sends the bare integer itemId as the request body with no wrapping object, unlike most
    /// methods in this class.
    /// </summary>
    public async Task<ExchangeAccountUi[]> GetDistributionGroupImport(int itemId)
        => await Post<ExchangeAccountUi[]>($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(GetDistributionGroupImport)}",itemId);
    /// <summary>
    /// Same bare-integer body as above, with token and timeout forwarded.
    /// </summary>
    public async Task<ExchangeAccountUi[]> GetDistributionGroupImport(int itemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<ExchangeAccountUi[]>($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(GetDistributionGroupImport)}", itemId, cancellationToken, timeout);

    /// <summary>
    /// Posts the chosen accounts under the accounts property together with orgItemId. The array is
    /// sent without any filtering here.
    /// </summary>
    public async Task SetDistributionGroupImport(int orgItemId, ExchangeAccountUi[] accounts)
    {
        await Post($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(SetDistributionGroupImport)}", new
        {
            orgItemId,
            accounts,
        });
    }
    /// <summary>
    /// Same request as the overload above, with token and timeout forwarded.
    /// </summary>
    public async Task SetDistributionGroupImport(int orgItemId, ExchangeAccountUi[] accounts, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(SetDistributionGroupImport)}", new
        {
            orgItemId,
            accounts,
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// Expects a string response, which Post&lt;string&gt; deserializes. This method goes back to
    /// the itemId property name, paired with identity.
    /// </summary>
    public async Task<string> GetExchangeOnlineDistributionGroupNotes(int itemId, string identity)
        => await Post<string>($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(GetExchangeOnlineDistributionGroupNotes)}", new
        {
            itemId,
            identity,
        });
    /// <summary>
    /// Same request as the overload above, with token and timeout forwarded.
    /// </summary>
    public async Task<string> GetExchangeOnlineDistributionGroupNotes(int itemId, string identity, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<string>($"Organizations/ExchangeOnline/ExchangeOnlineDistributionLists/{nameof(GetExchangeOnlineDistributionGroupNotes)}", new
        {
            itemId,
            identity,
        }, cancellationToken, timeout);
}
