using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Documentation;

/// <summary>
/// Client-side implementation of IDocController: every member forwards its call as an HTTP POST to
/// "Documentation/Doc/&lt;method name&gt;". The route segment comes from nameof, so renaming a
/// method changes the URL the proxy calls. Each operation comes in two overloads, and the second
/// one only adds a cancellation token and a timeout.
/// </summary>
public class DocProxy : ProxyBase<IDocController>, IDocController
{
    public DocProxy(
        IHttpClientFactory httpClientFactory,
        NavigationManager navigationManager
    ) : base(httpClientFactory, navigationManager)
    {
    }

    #region Implementation of IDocController

    public async Task<DocTag[]> GetTags(DocItemType type, int id)
    {
        // Arguments are sent as an anonymous object with positional names arg1, arg2 and so on,
        // not with the parameter names. Reordering these properties, or the parameters on the
        // controller side, silently swaps values on the server.
        return await Post<DocTag[]>(
            "Documentation/Doc/" + nameof(GetTags),
            new
            {
                arg1 = type,
                arg2 = id
            });
    }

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
                arg1 = type,
                arg2 = id
            },
            cancellationToken,
            timeout
        );
    }

    /// <summary>
    /// Both overloads post the same payload, so a change to the argument list has to be made in
    /// both of them.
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
                arg1 = userId,
                arg2 = addGlobalAdminIfAllowed
            });
    }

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
                arg1 = userId,
                arg2 = addGlobalAdminIfAllowed
            },
            cancellationToken,
            timeout
        );
    }

    public async Task AddTags(int userId, DocItemType type, int[] ids, DocTag[] tags)
    {
        // The arg1 to arg4 order here is userId, type, ids, tags. It differs from DeleteTags,
        // where type comes first and there is no user id.
        await Post("Documentation/Doc/" + nameof(AddTags),
            new
            {
                arg1 = userId,
                arg2 = type,
                arg3 = ids,
                arg4 = tags
            });
    }

    public async Task AddTags(int userId, DocItemType type, int[] ids, DocTag[] tags, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Documentation/Doc/" + nameof(AddTags),
            new
            {
                arg1 = userId,
                arg2 = type,
                arg3 = ids,
                arg4 = tags
            },
            cancellationToken, timeout);
    }

    public async Task DeleteTags(DocItemType type, int[] ids, DocTag[] tags)
    {
        await Post("Documentation/Doc/" + nameof(DeleteTags),
            new
            {
                arg1 = type,
                arg2 = ids,
                arg3 = tags
            });
    }

    public async Task DeleteTags(DocItemType type, int[] ids, DocTag[] tags, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Documentation/Doc/" + nameof(DeleteTags),
            new
            {
                arg1 = type,
                arg2 = ids,
                arg3 = tags
            },
            cancellationToken, timeout);
    }

    /// <summary>
    /// The user id is nullable and is still sent as arg2 when it is null, so the server sees an
    /// explicit null rather than a missing field.
    /// </summary>
    public async Task DeleteMultiple(DocItemType type, int? userId, int[] ids)
    {
        await Post("Documentation/Doc/" + nameof(DeleteMultiple),
            new
            {
                arg1 = type,
                arg2 = userId,
                arg3 = ids
            });
    }

    public async Task DeleteMultiple(DocItemType type, int? userId, int[] ids, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Documentation/Doc/" + nameof(DeleteMultiple),
            new
            {
                arg1 = type,
                arg2 = userId,
                arg3 = ids
            },
            cancellationToken, timeout);
    }

    public async Task SetRequiresAuthorizationMultiple(DocItemType type, int[] ids, bool required)
    {
        await Post("Documentation/Doc/" + nameof(SetRequiresAuthorizationMultiple), new
        {
            arg1 = type,
            arg2 = ids,
            arg3 = required
        });
    }

    public async Task SetRequiresAuthorizationMultiple(DocItemType type, int[] ids, bool required, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Documentation/Doc/" + nameof(SetRequiresAuthorizationMultiple), new
        {
            arg1 = type,
            arg2 = ids,
            arg3 = required
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// DeletePeersWidthAccess and AddPeersWidthAccess share the type, ids, users layout. The add
    /// call also sends the access period as arg4. The "Width" spelling is part of the route through
    /// nameof, so it has to match the controller's method name.
    /// </summary>
    public async Task DeletePeersWidthAccess(DocItemType type, int[] ids, IntKeyValueUi[] users)
    {
        await Post("Documentation/Doc/" + nameof(DeletePeersWidthAccess), new
        {
            arg1 = type,
            arg2 = ids,
            arg3 = users
        });
    }

    public async Task DeletePeersWidthAccess(DocItemType type, int[] ids, IntKeyValueUi[] users, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Documentation/Doc/" + nameof(DeletePeersWidthAccess), new
        {
            arg1 = type,
            arg2 = ids,
            arg3 = users
        }, cancellationToken, timeout);
    }

    public async Task AddPeersWidthAccess(DocItemType type, int[] ids, IntKeyValueUi[] users, DocAccessPeriod period)
    {
        await Post("Documentation/Doc/" + nameof(AddPeersWidthAccess), new
        {
            arg1 = type,
            arg2 = ids,
            arg3 = users,
            arg4 = period
        });
    }

    public async Task AddPeersWidthAccess(DocItemType type, int[] ids, IntKeyValueUi[] users, DocAccessPeriod period, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Documentation/Doc/" + nameof(AddPeersWidthAccess), new
        {
            arg1 = type,
            arg2 = ids,
            arg3 = users,
            arg4 = period
        }, cancellationToken, timeout);
    }

    public async Task<DocAccessPeriod> GetDefaultPeerAccessHours(int? userId)
    {
        // Unlike the other calls, the nullable user id is posted as the raw body value instead of
        // being wrapped in an argN object. The same holds for GetPasswordGenerationOptions.
        return await Post<DocAccessPeriod>(
            "Documentation/Doc/" + nameof(GetDefaultPeerAccessHours), userId);
    }

    public async Task<DocAccessPeriod> GetDefaultPeerAccessHours(int? userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DocAccessPeriod>(
            "Documentation/Doc/" + nameof(GetDefaultPeerAccessHours), userId, cancellationToken, timeout);
    }

    /// <summary>
    /// expirationHours defaults to null in this overload and is always sent as arg5, even when no
    /// value is given. The overload that takes a cancellation token has no default, so callers must
    /// pass it explicitly there.
    /// </summary>
    public async Task SendPasswordsListViewEmail(int? userId, string email, int[] ids, bool requiresAuthorization, int? expirationHours = default)
    {
        await Post("Documentation/Doc/" + nameof(SendPasswordsListViewEmail), new
        {
            arg1 = userId,
            arg2 = email,
            arg3 = ids,
            arg4 = requiresAuthorization,
            arg5 = expirationHours
        });
    }

    public async Task SendPasswordsListViewEmail(int? userId, string email, int[] ids, bool requiresAuthorization, int? expirationHours, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Documentation/Doc/" + nameof(SendPasswordsListViewEmail), new
        {
            arg1 = userId,
            arg2 = email,
            arg3 = ids,
            arg4 = requiresAuthorization,
            arg5 = expirationHours
        }, cancellationToken, timeout);
    }

    public async Task<bool> AllowSendPasswordsListViewEmail()
    {
        // An empty anonymous object is posted so that the request still carries a body even though
        // the call takes no arguments.
        return await Post<bool>("Documentation/Doc/" + nameof(AllowSendPasswordsListViewEmail), new { });
    }

    public async Task<bool> AllowSendPasswordsListViewEmail(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Documentation/Doc/" + nameof(AllowSendPasswordsListViewEmail), new { }, cancellationToken, timeout);
    }

    public async Task<string> GetPasswordMask()
    {
        return await Post<string>("Documentation/Doc/" + nameof(GetPasswordMask), new { });
    }

    public async Task<string> GetPasswordMask(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<string>("Documentation/Doc/" + nameof(GetPasswordMask), new { }, cancellationToken, timeout);
    }

    public async Task<string> GetTagName(int userId, DocTagType tagType, int id)
    {
        // The arguments are laid out as userId, tagType, id. tagType is a DocTagType here, not the
        // DocItemType that the tag-list calls use.
        return await Post<string>("Documentation/Doc/" + nameof(GetTagName), new { arg1 = userId, arg2 = tagType, arg3 = id });
    }

    public async Task<string> GetTagName(int userId, DocTagType tagType, int id, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<string>("Documentation/Doc/" + nameof(GetTagName), new { arg1 = userId, arg2 = tagType, arg3 = id },
            cancellationToken, timeout);
    }

    public async Task<PasswordGenerationOptionsUi> GetPasswordGenerationOptions(int? userId)
    {
        return await Post<PasswordGenerationOptionsUi>("Documentation/Doc/" + nameof(GetPasswordGenerationOptions), userId);
    }

    public async Task<PasswordGenerationOptionsUi> GetPasswordGenerationOptions(int? userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<PasswordGenerationOptionsUi>("Documentation/Doc/" + nameof(GetPasswordGenerationOptions), userId, cancellationToken, timeout);
    }

    #endregion
}
