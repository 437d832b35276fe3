/*
 * Implements the linked-passwords controller interface on the client, turning each call into an
 * HTTP POST through the shared proxy base. Each operation posts to the base's ControllerName
 * followed by its own method name, and has a second overload that adds a cancellation token and
 * timeout for the base Post. Bodies are anonymous objects whose member names come from the
 * parameters: the user, the linked item's id and type, and the filter, the password tags, or a
 * single password id.
 */
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using Microsoft.AspNetCore.Components;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Documentation;

public class DocLinkedPasswordsProxy : ProxyBase<IDocLinkedPasswordsController>, IDocLinkedPasswordsController
{
    #region Constructors

    public DocLinkedPasswordsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) :
        base(httpClientFactory, navigationManager)
    {
    }

    #endregion

    #region Methods

    #region Public

    /// <summary>
    /// The filter is nested in the body next to the linked-item fields, and the result is a paged
    /// table of password rows.
    /// </summary>
    public async Task<TablePagedDataUi<DocPasswordRow>> GetPasswords(int userId, int linkedItemId, DocTagType linkedItemType, TableSearchPagedFilter filter) => await Post<TablePagedDataUi<DocPasswordRow>>(
        $"{ControllerName}/{nameof(GetPasswords)}",
        new { userId, linkedItemId, linkedItemType, filter }
    );

    public async Task<TablePagedDataUi<DocPasswordRow>> GetPasswords(int userId, int linkedItemId, DocTagType linkedItemType, TableSearchPagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post<TablePagedDataUi<DocPasswordRow>>($"{ControllerName}/{nameof(GetPasswords)}", new { userId, linkedItemId, linkedItemType, filter }, cancellationToken, timeout);

    /// <summary>
    /// The whole array of password tags is sent in one request; the body member is named passwords
    /// after the parameter.
    /// </summary>
    public async Task LinkPasswords(int userId, int linkedItemId, DocTagType linkedItemType, DocTag[] passwords) => await Post(
        $"{ControllerName}/{nameof(LinkPasswords)}",
        new { userId, linkedItemId, linkedItemType, passwords }
    );

    public async Task LinkPasswords(int userId, int linkedItemId, DocTagType linkedItemType, DocTag[] passwords, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post($"{ControllerName}/{nameof(LinkPasswords)}", new { userId, linkedItemId, linkedItemType, passwords }, cancellationToken, timeout);

    /// <summary>
    /// Only one int id is sent per call, unlike the array used for linking.
    /// </summary>
    public async Task UnlinkPassword(int userId, int linkedItemId, DocTagType linkedItemType, int passwordId) => await Post(
        $"{ControllerName}/{nameof(UnlinkPassword)}",
        new { userId, linkedItemId, linkedItemType, passwordId }
    );

    /// <summary>
    /// This has the same route and body as the overload above, plus the token and timeout for the
    /// base Post.
    /// </summary>
    public async Task UnlinkPassword(int userId, int linkedItemId, DocTagType linkedItemType, int passwordId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post($"{ControllerName}/{nameof(UnlinkPassword)}", new { userId, linkedItemId, linkedItemType, passwordId }, cancellationToken, timeout);

    #endregion

    #endregion
}
