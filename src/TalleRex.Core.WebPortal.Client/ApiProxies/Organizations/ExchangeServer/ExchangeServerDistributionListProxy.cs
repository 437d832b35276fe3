/*
 * Implements the Exchange distribution list controller interface on the client. It covers list
 * paging, bulk location and journaling changes, creation and deletion, notes, the import flag, and
 * the general, email address, mail flow, permissions and member-of settings of a single list.
 * Every method calls the inherited Post helper with a route formed from the controller path plus
 * the method name, and typed calls return what Post yields. Settings come in Get/Update pairs that
 * share one model type, so a page can load a model, edit it and send it back. Each operation also
 * has an overload passing a cancellation token and timeout straight to Post.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Journaling;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.ExchangeServer;

/// <summary>
/// The primary constructor hands the HTTP client factory and navigation manager straight to
/// ProxyBase; the methods below only use the inherited Post.
/// </summary>
public class ExchangeServerDistributionListProxy(IHttpClientFactory httpClientFactory,NavigationManager navigationManager)
    : ProxyBase<IExchangeServerDistributionListController>(httpClientFactory, navigationManager), IExchangeServerDistributionListController
{
    public async Task<TablePagedDataUi<DistributionListRow>> GetDistributionListsPaged(DistributionListTableFilter filter)
    {
        // The filter is sent as the whole payload, unlike most calls here, which wrap their
        // arguments in an anonymous object with an orgItemId member.
        return await Post<TablePagedDataUi<DistributionListRow>>("Organizations/ExchangeServer/ExchangeServerDistributionList/GetDistributionListsPaged", filter);
    }

    /// <summary>
    /// Same route and payload as the overload above, only adding the token and timeout, so the two
    /// must be kept in step when either changes.
    /// </summary>
    public async Task<TablePagedDataUi<DistributionListRow>> GetDistributionListsPaged(DistributionListTableFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<DistributionListRow>>("Organizations/ExchangeServer/ExchangeServerDistributionList/GetDistributionListsPaged", filter, cancellationToken, timeout);
    }

    /// <summary>
    /// One location value is applied to several accounts at once; accountIds may be null and goes
    /// into the payload as null rather than as an empty array.
    /// </summary>
    public async Task SetLocation(int[]? accountIds, int location, int orgItemId)
    {
        await Post("Organizations/ExchangeServer/ExchangeServerDistributionList/SetLocation", new
        {
            accountIds,
            location,
            orgItemId
        });
    }

    public async Task SetLocation(int[]? accountIds, int location, int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/ExchangeServerDistributionList/SetLocation", new
        {
            accountIds,
            location,
            orgItemId
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// Bulk journaling change: the rule id and the optional scope go with the account ids and the
    /// organization item id, and a null scope is put into the payload as null.
    /// </summary>
    public async Task SetJournaling(int[]? accountIds, int orgItemId, int journalingRuleId, JournalingRuleScopeUi? journalingRuleScope)
    {
        await Post("Organizations/ExchangeServer/ExchangeServerDistributionList/SetJournaling", new
        {
            accountIds,
            orgItemId,
            journalingRuleId,
            journalingRuleScope
        });
    }

    public async Task SetJournaling(int[]? accountIds, int orgItemId, int journalingRuleId, JournalingRuleScopeUi? journalingRuleScope, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/ExchangeServerDistributionList/SetJournaling", new
        {
            accountIds,
            orgItemId,
            journalingRuleId,
            journalingRuleScope
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns the notes text of one list, identified by accountId within the organization item.
    /// </summary>
    public async Task<string> GetDistributionGroupNotes(int orgItemId, int accountId)
    {
        return await Post<string>("Organizations/ExchangeServer/ExchangeServerDistributionList/GetDistributionGroupNotes", new
        {
            orgItemId,
            accountId
        });
    }

    public async Task<string> GetDistributionGroupNotes(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<string>("Organizations/ExchangeServer/ExchangeServerDistributionList/GetDistributionGroupNotes", new
        {
            orgItemId,
            accountId
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// Deletion sends the list as accountId, whereas the settings methods below send
    /// distributionListId; because anonymous member names follow parameter names, renaming either
    /// changes the key the request carries.
    /// </summary>
    public async Task DeleteDistributionList(int orgItemId, int accountId)
    {
        await Post("Organizations/ExchangeServer/ExchangeServerDistributionList/DeleteDistributionList", new
        {
            orgItemId,
            accountId
        });
    }

    public async Task DeleteDistributionList(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/ExchangeServerDistributionList/DeleteDistributionList", new
        {
            orgItemId,
            accountId
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns the int that Post yields for the created list; the model may be null and is
    /// forwarded unchanged.
    /// </summary>
    public async Task<int> CreateDistributionList(int orgItemId, DistributionListCreateUi? model)
    {
        return await Post<int>("Organizations/ExchangeServer/ExchangeServerDistributionList/CreateDistributionList", new
        {
            orgItemId,
            model
        });
    }

    public async Task<int> CreateDistributionList(int orgItemId, DistributionListCreateUi? model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>("Organizations/ExchangeServer/ExchangeServerDistributionList/CreateDistributionList", new
        {
            orgItemId,
            model
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// With no arguments, an empty anonymous object stands as the payload so the call still goes
    /// through the same Post signature.
    /// </summary>
    public async Task<bool> IsImportEnabled()
    {
        return await Post<bool>("Organizations/ExchangeServer/ExchangeServerDistributionList/IsImportEnabled", new {});
    }

    public async Task<bool> IsImportEnabled(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Organizations/ExchangeServer/ExchangeServerDistributionList/IsImportEnabled", new {}, cancellationToken, timeout);
    }

    /// <summary>
    /// packageId is sent alongside the list and organization item ids, while the matching update
    /// call sends no packageId.
    /// </summary>
    public async Task<DistributionListEditGeneralUi> GetDistributionListEditGeneralSettings(int distributionListId, int orgItemId, int packageId)
    {
        return await Post<DistributionListEditGeneralUi>("Organizations/ExchangeServer/ExchangeServerDistributionList/GetDistributionListEditGeneralSettings", new
        {
            distributionListId,
            orgItemId,
            packageId
        });
    }

    public async Task<DistributionListEditGeneralUi> GetDistributionListEditGeneralSettings(int distributionListId, int orgItemId, int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DistributionListEditGeneralUi>("Organizations/ExchangeServer/ExchangeServerDistributionList/GetDistributionListEditGeneralSettings", new
        {
            distributionListId,
            orgItemId,
            packageId
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// The general settings update takes orgItemId before distributionListId, the reverse of the
    /// getter above, so positional int arguments must follow each method's own order.
    /// </summary>
    public async Task UpdateDistributionListGeneralSettings(int orgItemId, int distributionListId, DistributionListEditGeneralUi? model)
    {
        await Post("Organizations/ExchangeServer/ExchangeServerDistributionList/UpdateDistributionListGeneralSettings", new
        {
            orgItemId,
            distributionListId,
            model
        });
    }

    public async Task UpdateDistributionListGeneralSettings(int orgItemId, int distributionListId, DistributionListEditGeneralUi? model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/ExchangeServerDistributionList/UpdateDistributionListGeneralSettings", new
        {
            orgItemId,
            distributionListId,
            model
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// Addresses come back as an array of models, but UpdateEmailAddresses takes plain strings plus
    /// a separate primary, so the two calls do not exchange the same shape.
    /// </summary>
    public async Task<ExchangeEmailAddressUi[]> GetEmailAddresses(int orgItemId, int distributionListId)
    {
        return await Post<ExchangeEmailAddressUi[]>("Organizations/ExchangeServer/ExchangeServerDistributionList/GetEmailAddresses", new
        {
            orgItemId,
            distributionListId
        });
    }

    public async Task<ExchangeEmailAddressUi[]> GetEmailAddresses(int orgItemId, int distributionListId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ExchangeEmailAddressUi[]>("Organizations/ExchangeServer/ExchangeServerDistributionList/GetEmailAddresses", new
        {
            orgItemId,
            distributionListId
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// The full address set and the chosen primary go together; primary is a non-nullable string,
    /// while emailAddresses may be null and is sent as null.
    /// </summary>
    public async Task UpdateEmailAddresses(int orgItemId, int distributionListId, string[]? emailAddresses, string primary)
    {
        await Post("Organizations/ExchangeServer/ExchangeServerDistributionList/UpdateEmailAddresses", new
        {
            orgItemId,
            distributionListId,
            emailAddresses,
            primary
        });
    }

    public async Task UpdateEmailAddresses(int orgItemId, int distributionListId, string[]? emailAddresses, string primary, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/ExchangeServerDistributionList/UpdateEmailAddresses", new
        {
            orgItemId,
            distributionListId,
            emailAddresses,
            primary
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// Parameter order here is list id first, then organization item id, the reverse of
    /// UpdateEmailAddresses; callers passing two ints by position must match this order.
    /// </summary>
    public async Task<DistributionListMailFlowUi> GetDistributionListMailFlowSettings(int distributionListId, int orgItemId)
    {
        return await Post<DistributionListMailFlowUi>("Organizations/ExchangeServer/ExchangeServerDistributionList/GetDistributionListMailFlowSettings", new
        {
            distributionListId,
            orgItemId
        });
    }

    public async Task<DistributionListMailFlowUi> GetDistributionListMailFlowSettings(int distributionListId, int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DistributionListMailFlowUi>("Organizations/ExchangeServer/ExchangeServerDistributionList/GetDistributionListMailFlowSettings", new
        {
            distributionListId,
            orgItemId
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// Like its getter, this takes distributionListId before orgItemId, unlike the general settings
    /// update, so the two update calls differ in positional order.
    /// </summary>
    public async Task UpdateDistributionListMailFlowSettings(int distributionListId, int orgItemId, DistributionListMailFlowUi? model)
    {
        await Post("Organizations/ExchangeServer/ExchangeServerDistributionList/UpdateDistributionListMailFlowSettings", new
        {
            distributionListId,
            orgItemId,
            model
        });
    }

    public async Task UpdateDistributionListMailFlowSettings(int distributionListId, int orgItemId, DistributionListMailFlowUi? model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/ExchangeServerDistributionList/UpdateDistributionListMailFlowSettings", new
        {
            distributionListId,
            orgItemId,
            model
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// Permissions are read as one model, and UpdateDistributionListPermissions sends that whole
    /// model back rather than individual changes.
    /// </summary>
    public async Task<DistributionListPermissionsUi> GetDistributionListPermissions(int distributionListId, int orgItemId)
    {
        return await Post<DistributionListPermissionsUi>("Organizations/ExchangeServer/ExchangeServerDistributionList/GetDistributionListPermissions", new
        {
            distributionListId,
            orgItemId
        });
    }

    public async Task<DistributionListPermissionsUi> GetDistributionListPermissions(int distributionListId, int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DistributionListPermissionsUi>("Organizations/ExchangeServer/ExchangeServerDistributionList/GetDistributionListPermissions", new
        {
            distributionListId,
            orgItemId
        }, cancellationToken, timeout);
    }

    public async Task UpdateDistributionListPermissions(int distributionListId, int orgItemId, DistributionListPermissionsUi? model)
    {
        await Post("Organizations/ExchangeServer/ExchangeServerDistributionList/UpdateDistributionListPermissions", new
        {
            distributionListId,
            orgItemId,
            model
        });
    }

    public async Task UpdateDistributionListPermissions(int distributionListId, int orgItemId, DistributionListPermissionsUi? model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/ExchangeServerDistributionList/UpdateDistributionListPermissions", new
        {
            distributionListId,
            orgItemId,
            model
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// Both member-of calls carry packageId, unlike the mail flow and permissions pairs, which send
    /// only the list and organization item ids.
    /// </summary>
    public async Task<DistributionListMemberOfUi> GetDistributionListMemberOf(int distributionListId, int orgItemId, int packageId)
    {
        return await Post<DistributionListMemberOfUi>("Organizations/ExchangeServer/ExchangeServerDistributionList/GetDistributionListMemberOf", new
        {
            distributionListId,
            orgItemId,
            packageId
        });
    }

    public async Task<DistributionListMemberOfUi> GetDistributionListMemberOf(int distributionListId, int orgItemId, int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DistributionListMemberOfUi>("Organizations/ExchangeServer/ExchangeServerDistributionList/GetDistributionListMemberOf", new
        {
            distributionListId,
            orgItemId,
            packageId
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// The model may be null and is sent next to packageId under member names taken from the
    /// parameters, so renaming one changes the payload key.
    /// </summary>
    public async Task UpdateDistributionListMemberOf(int distributionListId, int orgItemId, int packageId, DistributionListMemberOfUi? model)
    {
        await Post("Organizations/ExchangeServer/ExchangeServerDistributionList/UpdateDistributionListMemberOf", new
        {
            distributionListId,
            orgItemId,
            packageId,
            model
        });
    }

    public async Task UpdateDistributionListMemberOf(int distributionListId, int orgItemId, int packageId, DistributionListMemberOfUi? model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/ExchangeServer/ExchangeServerDistributionList/UpdateDistributionListMemberOf", new
        {
            distributionListId,
            orgItemId,
            packageId,
            model
        }, cancellationToken, timeout);
    }
}
