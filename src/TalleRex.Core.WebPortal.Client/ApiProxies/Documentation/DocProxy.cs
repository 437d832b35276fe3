/*
 * Client-side proxy that implements IDocController by turning each interface call into a POST
 * through the Post methods inherited from ProxyBase, so client code can call the documentation
 * controller as if it were local. Each route is "Documentation/Doc/" followed by the nameof of the
 * calling method, and the arguments become the request body, usually an anonymous object whose
 * property names mirror the parameter names. Every operation comes as a pair of overloads, one
 * plain and one taking a nullable cancellation token and timeout, which are handed to Post beside
 * the body rather than placed inside it. The class declares no fields of its own.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Documentation;

/// <summary>
/// Implements IDocController directly, so any change to that interface's signatures needs a
/// matching method here. The route name and body property names of each pair must also keep
/// matching the controller action.
/// </summary>
public class DocProxy : ProxyBase<IDocController>, IDocController
{
    /// <summary>
    /// Only forwards both dependencies to ProxyBase; the constructor adds no setup of its own.
    /// </summary>
    public DocProxy(
        IHttpClientFactory httpClientFactory,
        NavigationManager navigationManager
    ) : base(httpClientFactory, navigationManager)
    {
    }

    #region Implementation of IDocController

    /// <summary>
    /// For example, GetTags(type, 5) posts to "Documentation/Doc/GetTags" with a body holding type
    /// and id = 5.
    /// </summary>
    public async Task<DocTag[]> GetTags(DocItemType type, int id)
    {
        // Arguments are sent as an anonymous object keyed by the parameter names, which the
        // controller's action binds by name.
        return await Post<DocTag[]>(
            "Documentation/Doc/" + nameof(GetTags),
            new
            {
                type,
                id
            });
    }

    /// <summary>
    /// Same route and body as the overload above; the token and timeout go to Post as separate
    /// arguments. The two anonymous objects must be kept in step, or the one endpoint would receive
    /// two body shapes depending on which overload the caller picked.
    /// </summary>
    public async Task<DocTag[]> GetTags(
        DocItemType type,
        int id,
        CancellationToken? cancellationToken,
        TimeSpan? timeout
    )
    {
        return await Post<DocTag[]>(
            "Documentation/Doc/" + nameof(GetTags),
            new
            {
                type,
                id
            },
            cancellationToken,
            timeout
        );
    }

    /// <summary>
    /// Posts the user id and the flag and returns the reply as an array of KeyValueGroup; the proxy
    /// itself does not act on the flag and only forwards it.
    /// </summary>
    public async Task<KeyValueGroup[]> GetGroupedAncestorsPeersTags(
        int userId,
        bool addGlobalAdminIfAllowed
    )
    {
        return await Post<KeyValueGroup[]>(
            "Documentation/Doc/" + nameof(GetGroupedAncestorsPeersTags),
            new
            {
                userId,
                addGlobalAdminIfAllowed
            });
    }

    /// <summary>
    /// Token variant with the identical two-field body.
    /// </summary>
    public async Task<KeyValueGroup[]> GetGroupedAncestorsPeersTags(
        int userId,
        bool addGlobalAdminIfAllowed,
        CancellationToken? cancellationToken,
        TimeSpan? timeout
    )
    {
        return await Post<KeyValueGroup[]>(
            "Documentation/Doc/" + nameof(GetGroupedAncestorsPeersTags),
            new
            {
                userId,
                addGlobalAdminIfAllowed
            },
            cancellationToken,
            timeout
        );
    }

    public async Task AddTags(int userId, DocItemType type, int[] ids, DocTag[] tags)
    {
        // The order here is userId, type, ids, tags. It differs from DeleteTags,
        // where type comes first and there is no user id.
        await Post("Documentation/Doc/" + nameof(AddTags),
            new
            {
                userId,
                type,
                ids,
                tags
            });
    }

    /// <summary>
    /// Keeps the same four fields in the same order as the overload above, with the token and
    /// timeout passed after the body.
    /// </summary>
    public async Task AddTags(int userId, DocItemType type, int[] ids, DocTag[] tags, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Documentation/Doc/" + nameof(AddTags),
            new
            {
                userId,
                type,
                ids,
                tags
            },
            cancellationToken, timeout);
    }

    /// <summary>
    /// Uses the Post overload without a type argument and returns no value, so no reply content
    /// reaches the caller.
    /// </summary>
    public async Task DeleteTags(DocItemType type, int[] ids, DocTag[] tags)
    {
        await Post("Documentation/Doc/" + nameof(DeleteTags),
            new
            {
                type,
                ids,
                tags
            });
    }

    /// <summary>
    /// Token variant; its three-field body must stay identical to the one above.
    /// </summary>
    public async Task DeleteTags(DocItemType type, int[] ids, DocTag[] tags, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Documentation/Doc/" + nameof(DeleteTags),
            new
            {
                type,
                ids,
                tags
            },
            cancellationToken, timeout);
    }

    /// <summary>
    /// The user id is nullable and is still sent as userId when it is null, so the server sees an
    /// explicit null rather than a missing field.
    /// </summary>
    public async Task DeleteMultiple(DocItemType type, int? userId, int[] ids)
    {
        await Post("Documentation/Doc/" + nameof(DeleteMultiple),
            new
            {
                type,
                userId,
                ids
            });
    }

    /// <summary>
    /// Token variant; userId is sent here too even when null, just as in the plain overload.
    /// </summary>
    public async Task DeleteMultiple(DocItemType type, int? userId, int[] ids, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Documentation/Doc/" + nameof(DeleteMultiple),
            new
            {
                type,
                userId,
                ids
            },
            cancellationToken, timeout);
    }

    /// <summary>
    /// Sends one flag together with the whole ids array, so a single request covers every listed
    /// item. An empty ids array is still posted, since nothing here checks its length.
    /// </summary>
    public async Task SetRequiresAuthorizationMultiple(DocItemType type, int[] ids, bool required)
    {
        await Post("Documentation/Doc/" + nameof(SetRequiresAuthorizationMultiple), new
        {
            type,
            ids,
            required
        });
    }

    /// <summary>
    /// Token variant with the same three fields.
    /// </summary>
    public async Task SetRequiresAuthorizationMultiple(DocItemType type, int[] ids, bool required, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Documentation/Doc/" + nameof(SetRequiresAuthorizationMultiple), new
        {
            type,
            ids,
            required
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// DeletePeersWidthAccess and AddPeersWidthAccess share the type, ids, users layout. The add
    /// call also sends the access period. The "Width" spelling is part of the route through
    /// nameof, so it has to match the controller's method name.
    /// </summary>
    public async Task DeletePeersWidthAccess(DocItemType type, int[] ids, IntKeyValueUi[] users)
    {
        await Post("Documentation/Doc/" + nameof(DeletePeersWidthAccess), new
        {
            type,
            ids,
            users
        });
    }

    /// <summary>
    /// Token variant with the same type, ids and users body.
    /// </summary>
    public async Task DeletePeersWidthAccess(DocItemType type, int[] ids, IntKeyValueUi[] users, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Documentation/Doc/" + nameof(DeletePeersWidthAccess), new
        {
            type,
            ids,
            users
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// The period object is posted as given; the proxy neither checks nor defaults it, and a null
    /// users or ids array is forwarded unchanged.
    /// </summary>
    public async Task AddPeersWidthAccess(DocItemType type, int[] ids, IntKeyValueUi[] users, DocAccessPeriod period)
    {
        await Post("Documentation/Doc/" + nameof(AddPeersWidthAccess), new
        {
            type,
            ids,
            users,
            period
        });
    }

    /// <summary>
    /// Token variant; period stays the fourth body field here as well.
    /// </summary>
    public async Task AddPeersWidthAccess(DocItemType type, int[] ids, IntKeyValueUi[] users, DocAccessPeriod period, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Documentation/Doc/" + nameof(AddPeersWidthAccess), new
        {
            type,
            ids,
            users,
            period
        }, cancellationToken, timeout);
    }

    public async Task<DocAccessPeriod> GetDefaultPeerAccessHours(int? userId)
    {
        // Unlike the other calls, the nullable user id is posted as the raw body value instead of
        // being wrapped in an object. The same holds for GetPasswordGenerationOptions.
        return await Post<DocAccessPeriod>(
            "Documentation/Doc/" + nameof(GetDefaultPeerAccessHours), userId);
    }

    /// <summary>
    /// As in the overload above, userId is the whole body, so a null id reaches Post as a null body
    /// argument rather than as an object holding a null field.
    /// </summary>
    public async Task<DocAccessPeriod> GetDefaultPeerAccessHours(int? userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DocAccessPeriod>(
            "Documentation/Doc/" + nameof(GetDefaultPeerAccessHours), userId, cancellationToken, timeout);
    }

    /// <summary>
    /// expirationHours defaults to null in this overload and is always sent as expirationHours, even when no
    /// value is given. The overload that takes a cancellation token has no default, so callers must
    /// pass it explicitly there.
    /// </summary>
    public async Task SendPasswordsListViewEmail(int? userId, string email, int[] ids, bool requiresAuthorization, int? expirationHours = default)
    {
        await Post("Documentation/Doc/" + nameof(SendPasswordsListViewEmail), new
        {
            userId,
            email,
            ids,
            requiresAuthorization,
            expirationHours
        });
    }

    /// <summary>
    /// Carries the same five fields as the overload with the default value. Here expirationHours
    /// has to be supplied, though null is still accepted.
    /// </summary>
    public async Task SendPasswordsListViewEmail(int? userId, string email, int[] ids, bool requiresAuthorization, int? expirationHours, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Documentation/Doc/" + nameof(SendPasswordsListViewEmail), new
        {
            userId,
            email,
            ids,
            requiresAuthorization,
            expirationHours
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// Takes no arguments but still passes an empty anonymous object as the body, the same pattern
    /// as GetPasswordMask, and returns the reply as a bool.
    /// </summary>
    public async Task<bool> AllowSendPasswordsListViewEmail()
    {
        return await Post<bool>("Documentation/Doc/" + nameof(AllowSendPasswordsListViewEmail), new { });
    }

    public async Task<bool> AllowSendPasswordsListViewEmail(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Documentation/Doc/" + nameof(AllowSendPasswordsListViewEmail), new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// The mask comes back as the string result of the post; nothing here formats or checks it.
    /// </summary>
    public async Task<string> GetPasswordMask()
    {
        return await Post<string>("Documentation/Doc/" + nameof(GetPasswordMask), new { });
    }

    public async Task<string> GetPasswordMask(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<string>("Documentation/Doc/" + nameof(GetPasswordMask), new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// tagType is a DocTagType, not the DocItemType used by the tag and access calls above, and it
    /// is sent under the name tagType. For example, GetTagName(7, t, 3) posts userId = 7, tagType =
    /// t and id = 3.
    /// </summary>
    public async Task<string> GetTagName(int userId, DocTagType tagType, int id)
    {
        return await Post<string>("Documentation/Doc/" + nameof(GetTagName), new { userId, tagType, id });
    }

    public async Task<string> GetTagName(int userId, DocTagType tagType, int id, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<string>("Documentation/Doc/" + nameof(GetTagName), new { userId, tagType, id },
            cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the nullable user id as the raw body and returns the reply as
    /// PasswordGenerationOptionsUi.
    /// </summary>
    public async Task<PasswordGenerationOptionsUi> GetPasswordGenerationOptions(int? userId)
    {
        return await Post<PasswordGenerationOptionsUi>("Documentation/Doc/" + nameof(GetPasswordGenerationOptions), userId);
    }

    /// <summary>
    /// Token variant of the call above, with the same raw userId body.
    /// </summary>
    public async Task<PasswordGenerationOptionsUi> GetPasswordGenerationOptions(int? userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<PasswordGenerationOptionsUi>("Documentation/Doc/" + nameof(GetPasswordGenerationOptions), userId, cancellationToken, timeout);
    }

    #endregion
}
