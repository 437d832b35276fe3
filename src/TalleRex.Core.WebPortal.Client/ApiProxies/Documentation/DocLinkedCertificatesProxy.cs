/*
 * Implements the linked-certificates controller interface on the client, sending every call as an
 * HTTP POST through the shared proxy base. Each of the three operations has one overload without
 * and one with a cancellation token and timeout, and both post to the base's ControllerName
 * followed by the method name. Every body is an anonymous object with the user id, the linked
 * item's id and type, and the operation's own argument.
 */
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Certificates;
using Microsoft.AspNetCore.Components;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Documentation;

public class DocLinkedCertificatesProxy : ProxyBase<IDocLinkedCertificatesController>, IDocLinkedCertificatesController
{
    #region Constructors

    public DocLinkedCertificatesProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) :
        base(httpClientFactory, navigationManager)
    {
    }

    #endregion

    #region Methods

    #region Public

    /// <summary>
    /// The paging and search filter is nested inside the body object rather than sent alone, and
    /// the response is read as a paged table of certificate rows.
    /// </summary>
    public async Task<TablePagedDataUi<DocCertificateRow>> GetCertificates(int userId, int linkedItemId, DocTagType linkedItemType, TableSearchPagedFilter filter) => await Post<TablePagedDataUi<DocCertificateRow>>(
        $"{ControllerName}/{nameof(GetCertificates)}",
        new { userId, linkedItemId, linkedItemType, filter }
    );

    public async Task<TablePagedDataUi<DocCertificateRow>> GetCertificates(int userId, int linkedItemId, DocTagType linkedItemType, TableSearchPagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post<TablePagedDataUi<DocCertificateRow>>($"{ControllerName}/{nameof(GetCertificates)}", new { userId, linkedItemId, linkedItemType, filter }, cancellationToken, timeout);

    /// <summary>
    /// The whole DocTag array travels in one request under a member named certificates, a name
    /// taken from the parameter.
    /// </summary>
    public async Task LinkCertificates(int userId, int linkedItemId, DocTagType linkedItemType, DocTag[] certificates) => await Post(
        $"{ControllerName}/{nameof(LinkCertificates)}",
        new { userId, linkedItemId, linkedItemType, certificates }
    );

    public async Task LinkCertificates(int userId, int linkedItemId, DocTagType linkedItemType, DocTag[] certificates, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post($"{ControllerName}/{nameof(LinkCertificates)}", new { userId, linkedItemId, linkedItemType, certificates }, cancellationToken, timeout);

    /// <summary>
    /// Unlinking sends a single int id instead of a DocTag array, so each certificate needs its own
    /// request.
    /// </summary>
    public async Task UnlinkCertificate(int userId, int linkedItemId, DocTagType linkedItemType, int certificateId) => await Post(
        $"{ControllerName}/{nameof(UnlinkCertificate)}",
        new { userId, linkedItemId, linkedItemType, certificateId }
    );

    public async Task UnlinkCertificate(int userId, int linkedItemId, DocTagType linkedItemType, int certificateId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post($"{ControllerName}/{nameof(UnlinkCertificate)}", new { userId, linkedItemId, linkedItemType, certificateId }, cancellationToken, timeout);

    #endregion

    #endregion
}
