/*
 * Client-side implementation of IConnectorsController that turns each controller call into a
 * request through helpers inherited from ProxyBase. Every public method builds a route made of
 * "Connectors/Connectors/" plus its own name and hands it, with a payload, to Post, PostNullable
 * or the untyped Post. Methods that take one id send that int directly as the payload. Methods
 * that take several values wrap them in an anonymous object whose member names come from the
 * parameter names. Each operation appears twice: a short form, and a form that also forwards an
 * optional CancellationToken? and TimeSpan? to the same helper; the class declares no fields of
 * its own.
 */
namespace TalleRex.Core.WebPortal.Client.ApiProxies.Connectors;

using System.Threading;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Connectors;
using TalleRex.Core.WebPortal.Dto.Connectors;

/// <summary>
/// Derives from ProxyBase closed over the same interface it implements, so any code that depends on
/// IConnectorsController can be handed this proxy.
/// </summary>
public class ConnectorsProxy : ProxyBase<IConnectorsController>, IConnectorsController
{
    /// <summary>
    /// Does nothing but forward the injected factory and NavigationManager to ProxyBase; this class
    /// never touches either dependency directly.
    /// </summary>
    public ConnectorsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
        : base(httpClientFactory, navigationManager)
    {
    }

    /// <summary>
    /// By C# overload rules a call with no arguments binds here rather than to the overload below,
    /// because that one would need its optional parameters filled with defaults.
    /// </summary>
    public async Task<ConnectorTypeUi[]> GetAvailableConnectorTypes()
    {
        // Passes an empty anonymous object rather than no argument, so the helper still receives a
        // payload object even though the operation takes no inputs.
        return await Post<ConnectorTypeUi[]>("Connectors/Connectors/GetAvailableConnectorTypes", new { });
    }

    /// <summary>
    /// Both optional parameters are nullable and default to null, and they are passed on unchanged,
    /// so whatever Post does with a null token or timeout applies here too.
    /// </summary>
    public async Task<ConnectorTypeUi[]> GetAvailableConnectorTypes(CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        return await Post<ConnectorTypeUi[]>(
            "Connectors/Connectors/GetAvailableConnectorTypes",
            new { },
            cancellationToken,
            timeout);
    }

    /// <summary>
    /// The payload is an anonymous object, so GetOffboardPreview(12, 34) sends members orgItemId =
    /// 12 and accountId = 34; renaming either parameter renames the member sent.
    /// </summary>
    public async Task<ConnectorOffboardPreviewUi> GetOffboardPreview(int orgItemId, int accountId)
    {
        return await Post<ConnectorOffboardPreviewUi>("Connectors/Connectors/GetOffboardPreview", new
        {
            orgItemId,
            accountId
        });
    }

    /// <summary>
    /// This overload builds its own anonymous object rather than sharing one with the short form,
    /// so a payload change in one must be copied to the other.
    /// </summary>
    public async Task<ConnectorOffboardPreviewUi> GetOffboardPreview(int orgItemId, int accountId, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        return await Post<ConnectorOffboardPreviewUi>(
            "Connectors/Connectors/GetOffboardPreview",
            new
            {
                orgItemId,
                accountId
            },
            cancellationToken,
            timeout);
    }

    public async Task<ConnectorConnectionUi[]> GetConnections(int orgItemId)
    {
        // A single id is passed as the bare payload, so GetConnections(7) sends the value 7 itself
        // rather than an object with an orgItemId member, unlike the multi-value methods.
        return await Post<ConnectorConnectionUi[]>("Connectors/Connectors/GetConnections", orgItemId);
    }

    /// <summary>
    /// A call such as GetConnections(7, token) lands here, while GetConnections(7) alone binds to
    /// the short overload, which passes no token or timeout at all.
    /// </summary>
    public async Task<ConnectorConnectionUi[]> GetConnections(int orgItemId, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        return await Post<ConnectorConnectionUi[]>("Connectors/Connectors/GetConnections", orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// The result type is nullable, so callers must handle a null ConnectorConnectionUi; this
    /// method and RefreshSsoStatus are the only ones here that use PostNullable.
    /// </summary>
    public async Task<ConnectorConnectionUi?> GetConnection(int orgItemId, int connectionId)
    {
        // GetConnection(3, 9) posts an object with members orgItemId = 3 and connectionId = 9.
        return await PostNullable<ConnectorConnectionUi>("Connectors/Connectors/GetConnection", new
        {
            orgItemId,
            connectionId
        });
    }

    /// <summary>
    /// Keeps PostNullable as well, so both overloads share the same nullable contract.
    /// </summary>
    public async Task<ConnectorConnectionUi?> GetConnection(int orgItemId, int connectionId, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        return await PostNullable<ConnectorConnectionUi>(
            "Connectors/Connectors/GetConnection",
            new
            {
                orgItemId,
                connectionId
            },
            cancellationToken,
            timeout);
    }

    /// <summary>
    /// Post is typed with bool, so the awaited result is a plain bool; the id goes out bare as in
    /// GetConnections.
    /// </summary>
    public async Task<bool> HasEnabledConnections(int orgItemId)
    {
        return await Post<bool>("Connectors/Connectors/HasEnabledConnections", orgItemId);
    }

    public async Task<bool> HasEnabledConnections(int orgItemId, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        return await Post<bool>("Connectors/Connectors/HasEnabledConnections", orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// Shares its result type ConnectorLicenseUi[] and its bare-id payload with
    /// GetLicensesForProvisioning, so only the route string separates them and calling the wrong
    /// one would still compile.
    /// </summary>
    public async Task<ConnectorLicenseUi[]> GetLicenses(int orgItemId)
    {
        return await Post<ConnectorLicenseUi[]>("Connectors/Connectors/GetLicenses", orgItemId);
    }

    public async Task<ConnectorLicenseUi[]> GetLicenses(int orgItemId, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        return await Post<ConnectorLicenseUi[]>("Connectors/Connectors/GetLicenses", orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns a ConnectorSyncResultUi through the same bare-id Post as the read methods; nothing
    /// in this class treats it differently from a query.
    /// </summary>
    public async Task<ConnectorSyncResultUi> SyncOrganization(int orgItemId)
    {
        return await Post<ConnectorSyncResultUi>("Connectors/Connectors/SyncOrganization", orgItemId);
    }

    public async Task<ConnectorSyncResultUi> SyncOrganization(int orgItemId, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        return await Post<ConnectorSyncResultUi>("Connectors/Connectors/SyncOrganization", orgItemId, cancellationToken, timeout);
    }

    public async Task<ConnectorLicenseUi[]> GetLicensesForProvisioning(int orgItemId)
    {
        return await Post<ConnectorLicenseUi[]>("Connectors/Connectors/GetLicensesForProvisioning", orgItemId);
    }

    public async Task<ConnectorLicenseUi[]> GetLicensesForProvisioning(int orgItemId, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        return await Post<ConnectorLicenseUi[]>("Connectors/Connectors/GetLicensesForProvisioning", orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// GetRecommendations(5) posts just the value 5 to the GetRecommendations route.
    /// </summary>
    public async Task<ConnectorRecommendationUi[]> GetRecommendations(int orgItemId)
    {
        return await Post<ConnectorRecommendationUi[]>("Connectors/Connectors/GetRecommendations", orgItemId);
    }

    public async Task<ConnectorRecommendationUi[]> GetRecommendations(int orgItemId, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        return await Post<ConnectorRecommendationUi[]>("Connectors/Connectors/GetRecommendations", orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// Uses the orgItemId plus accountId object shape that GetOffboardPreview,
    /// GetUserAccessGroupStatus, GetUserStorage and GetSuspendOptOut also use.
    /// </summary>
    public async Task<ConnectorUserLicenseUi[]> GetUserLicenses(int orgItemId, int accountId)
    {
        return await Post<ConnectorUserLicenseUi[]>("Connectors/Connectors/GetUserLicenses", new
        {
            orgItemId,
            accountId
        });
    }

    public async Task<ConnectorUserLicenseUi[]> GetUserLicenses(int orgItemId, int accountId, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        return await Post<ConnectorUserLicenseUi[]>(
            "Connectors/Connectors/GetUserLicenses",
            new
            {
                orgItemId,
                accountId
            },
            cancellationToken,
            timeout);
    }

    /// <summary>
    /// Returns a single EntraAccessGroupCandidatesUi rather than an array, while still sending only
    /// the bare orgItemId.
    /// </summary>
    public async Task<EntraAccessGroupCandidatesUi> GetEntraAccessGroupCandidates(int orgItemId)
    {
        return await Post<EntraAccessGroupCandidatesUi>("Connectors/Connectors/GetEntraAccessGroupCandidates", orgItemId);
    }

    public async Task<EntraAccessGroupCandidatesUi> GetEntraAccessGroupCandidates(int orgItemId, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        return await Post<EntraAccessGroupCandidatesUi>("Connectors/Connectors/GetEntraAccessGroupCandidates", orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// Argument order is orgItemId first, then accountId; swapping them at a call site would still
    /// compile because both are int.
    /// </summary>
    public async Task<ConnectorUserAccessGroupStatusUi[]> GetUserAccessGroupStatus(int orgItemId, int accountId)
    {
        return await Post<ConnectorUserAccessGroupStatusUi[]>("Connectors/Connectors/GetUserAccessGroupStatus", new
        {
            orgItemId,
            accountId
        });
    }

    public async Task<ConnectorUserAccessGroupStatusUi[]> GetUserAccessGroupStatus(int orgItemId, int accountId, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        return await Post<ConnectorUserAccessGroupStatusUi[]>(
            "Connectors/Connectors/GetUserAccessGroupStatus",
            new
            {
                orgItemId,
                accountId
            },
            cancellationToken,
            timeout);
    }

    /// <summary>
    /// Organisation-wide storage keyed by the bare id; GetUserStorage is the per-account form that
    /// adds accountId.
    /// </summary>
    public async Task<ConnectorSharedStorageUi[]> GetSharedStorage(int orgItemId)
    {
        return await Post<ConnectorSharedStorageUi[]>("Connectors/Connectors/GetSharedStorage", orgItemId);
    }

    public async Task<ConnectorSharedStorageUi[]> GetSharedStorage(int orgItemId, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        return await Post<ConnectorSharedStorageUi[]>("Connectors/Connectors/GetSharedStorage", orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// GetStoragePositions(8) posts the value 8 and returns a ConnectorStoragePositionUi array.
    /// </summary>
    public async Task<ConnectorStoragePositionUi[]> GetStoragePositions(int orgItemId)
    {
        return await Post<ConnectorStoragePositionUi[]>("Connectors/Connectors/GetStoragePositions", orgItemId);
    }

    public async Task<ConnectorStoragePositionUi[]> GetStoragePositions(int orgItemId, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        return await Post<ConnectorStoragePositionUi[]>("Connectors/Connectors/GetStoragePositions", orgItemId, cancellationToken, timeout);
    }

    public async Task<ConnectorUserStorageUi[]> GetUserStorage(int orgItemId, int accountId)
    {
        return await Post<ConnectorUserStorageUi[]>("Connectors/Connectors/GetUserStorage", new
        {
            orgItemId,
            accountId
        });
    }

    public async Task<ConnectorUserStorageUi[]> GetUserStorage(int orgItemId, int accountId, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        return await Post<ConnectorUserStorageUi[]>(
            "Connectors/Connectors/GetUserStorage",
            new
            {
                orgItemId,
                accountId
            },
            cancellationToken,
            timeout);
    }

    /// <summary>
    /// Returns an array for the organisation, whereas RefreshSsoStatus takes a connectionId and
    /// returns at most one nullable ConnectorSsoUi.
    /// </summary>
    public async Task<ConnectorSsoUi[]> GetSsoStatus(int orgItemId)
    {
        return await Post<ConnectorSsoUi[]>("Connectors/Connectors/GetSsoStatus", orgItemId);
    }

    public async Task<ConnectorSsoUi[]> GetSsoStatus(int orgItemId, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        return await Post<ConnectorSsoUi[]>("Connectors/Connectors/GetSsoStatus", orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// The connection is identified by the pair orgItemId and connectionId, not by connectionId
    /// alone.
    /// </summary>
    public async Task<ConnectorSsoUi?> RefreshSsoStatus(int orgItemId, int connectionId)
    {
        return await PostNullable<ConnectorSsoUi>("Connectors/Connectors/RefreshSsoStatus", new
        {
            orgItemId,
            connectionId
        });
    }

    public async Task<ConnectorSsoUi?> RefreshSsoStatus(int orgItemId, int connectionId, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        return await PostNullable<ConnectorSsoUi>(
            "Connectors/Connectors/RefreshSsoStatus",
            new
            {
                orgItemId,
                connectionId
            },
            cancellationToken,
            timeout);
    }

    /// <summary>
    /// The whole ConnectorSsoProvisionUi model is the payload as passed, so its own properties, not
    /// method parameters, decide what is sent.
    /// </summary>
    public async Task<ConnectorActionResultUi> ProvisionSso(ConnectorSsoProvisionUi model)
    {
        return await Post<ConnectorActionResultUi>("Connectors/Connectors/ProvisionSso", model);
    }

    public async Task<ConnectorActionResultUi> ProvisionSso(ConnectorSsoProvisionUi model, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        return await Post<ConnectorActionResultUi>("Connectors/Connectors/ProvisionSso", model, cancellationToken, timeout);
    }

    /// <summary>
    /// The four values travel as one object with members orgItemId, accountId, connectionId and
    /// sku; sku is passed on as given, with no check here for null or empty.
    /// </summary>
    public async Task<ConnectorActionResultUi> AssignUserLicense(int orgItemId, int accountId, int connectionId, string sku)
    {
        return await Post<ConnectorActionResultUi>("Connectors/Connectors/AssignUserLicense", new
        {
            orgItemId,
            accountId,
            connectionId,
            sku
        });
    }

    public async Task<ConnectorActionResultUi> AssignUserLicense(int orgItemId, int accountId, int connectionId, string sku, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        return await Post<ConnectorActionResultUi>(
            "Connectors/Connectors/AssignUserLicense",
            new
            {
                orgItemId,
                accountId,
                connectionId,
                sku
            },
            cancellationToken,
            timeout);
    }

    /// <summary>
    /// Same four-member payload as AssignUserLicense; only the route string tells the two apart.
    /// </summary>
    public async Task<ConnectorActionResultUi> RevokeUserLicense(int orgItemId, int accountId, int connectionId, string sku)
    {
        return await Post<ConnectorActionResultUi>("Connectors/Connectors/RevokeUserLicense", new
        {
            orgItemId,
            accountId,
            connectionId,
            sku
        });
    }

    public async Task<ConnectorActionResultUi> RevokeUserLicense(int orgItemId, int accountId, int connectionId, string sku, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        return await Post<ConnectorActionResultUi>(
            "Connectors/Connectors/RevokeUserLicense",
            new
            {
                orgItemId,
                accountId,
                connectionId,
                sku
            },
            cancellationToken,
            timeout);
    }

    /// <summary>
    /// Posts the whole ConnectorConnectionUi and returns the int the helper yields; this is the
    /// same model type that GetConnection and GetConnections return.
    /// </summary>
    public async Task<int> SaveConnection(ConnectorConnectionUi model)
    {
        return await Post<int>("Connectors/Connectors/SaveConnection", model);
    }

    public async Task<int> SaveConnection(ConnectorConnectionUi model, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        return await Post<int>("Connectors/Connectors/SaveConnection", model, cancellationToken, timeout);
    }

    /// <summary>
    /// Uses the untyped Post because the method returns no value; completion of the awaited task is
    /// all the caller sees.
    /// </summary>
    public async Task DeleteConnection(int orgItemId, int connectionId)
    {
        await Post("Connectors/Connectors/DeleteConnection", new
        {
            orgItemId,
            connectionId
        });
    }

    /// <summary>
    /// The token and timeout follow the anonymous object on the same call, and the payload still
    /// carries orgItemId and connectionId.
    /// </summary>
    public async Task DeleteConnection(int orgItemId, int connectionId, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        await Post("Connectors/Connectors/DeleteConnection", new
        {
            orgItemId,
            connectionId
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns a ConnectorActionResultUi like the license and SSO actions, using the same orgItemId
    /// and connectionId pair as DeleteConnection.
    /// </summary>
    public async Task<ConnectorActionResultUi> TestConnection(int orgItemId, int connectionId)
    {
        return await Post<ConnectorActionResultUi>("Connectors/Connectors/TestConnection", new
        {
            orgItemId,
            connectionId
        });
    }

    public async Task<ConnectorActionResultUi> TestConnection(int orgItemId, int connectionId, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        return await Post<ConnectorActionResultUi>(
            "Connectors/Connectors/TestConnection",
            new
            {
                orgItemId,
                connectionId
            },
            cancellationToken,
            timeout);
    }

    /// <summary>
    /// Reads a bool for one account; SetSuspendOptOut sends the same two ids plus optOut.
    /// </summary>
    public async Task<bool> GetSuspendOptOut(int orgItemId, int accountId)
    {
        return await Post<bool>("Connectors/Connectors/GetSuspendOptOut", new
        {
            orgItemId,
            accountId
        });
    }

    public async Task<bool> GetSuspendOptOut(int orgItemId, int accountId, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        return await Post<bool>(
            "Connectors/Connectors/GetSuspendOptOut",
            new { orgItemId, accountId },
            cancellationToken,
            timeout);
    }

    /// <summary>
    /// SetSuspendOptOut(4, 6, true) posts an object with orgItemId = 4, accountId = 6 and optOut =
    /// true, and expects no result.
    /// </summary>
    public async Task SetSuspendOptOut(int orgItemId, int accountId, bool optOut)
    {
        await Post("Connectors/Connectors/SetSuspendOptOut", new { orgItemId, accountId, optOut });
    }

    /// <summary>
    /// Like every long form here, it adds only the token and timeout to the short call's route and
    /// payload.
    /// </summary>
    public async Task SetSuspendOptOut(int orgItemId, int accountId, bool optOut, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        await Post(
            "Connectors/Connectors/SetSuspendOptOut",
            new { orgItemId, accountId, optOut },
            cancellationToken,
            timeout);
    }
}
