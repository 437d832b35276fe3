/*
 * Implements the linked-notes controller interface on the client by sending each call as an HTTP
 * POST through the shared proxy base, using the base's ControllerName and the method name as the
 * route. Every operation has one overload without and one with a cancellation token and timeout.
 * Each body is an anonymous object that names the user, the linked item's id and type, and then
 * the filter, the notes, or the note id.
 */
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Notes;
using Microsoft.AspNetCore.Components;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Documentation;

public class DocLinkedNotesProxy : ProxyBase<IDocLinkedNotesController>, IDocLinkedNotesController
{
    #region Constructors

    public DocLinkedNotesProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) :
        base(httpClientFactory, navigationManager)
    {
    }

    #endregion

    #region Methods

    #region Public

    /// <summary>
    /// Listing is a POST as well, with the filter carried inside the body, and the reply is read as
    /// a paged table of note rows.
    /// </summary>
    public async Task<TablePagedDataUi<DocNoteRow>> GetNotes(int userId, int linkedItemId, DocTagType linkedItemType, TableSearchPagedFilter filter) => await Post<TablePagedDataUi<DocNoteRow>>(
        $"{ControllerName}/{nameof(GetNotes)}",
        new { userId, linkedItemId, linkedItemType, filter }
    );

    public async Task<TablePagedDataUi<DocNoteRow>> GetNotes(int userId, int linkedItemId, DocTagType linkedItemType, TableSearchPagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post<TablePagedDataUi<DocNoteRow>>($"{ControllerName}/{nameof(GetNotes)}", new { userId, linkedItemId, linkedItemType, filter }, cancellationToken, timeout);

    /// <summary>
    /// All notes in the array are sent together in one request, under the member name notes.
    /// </summary>
    public async Task LinkNotes(int userId, int linkedItemId, DocTagType linkedItemType, DocTag[] notes) => await Post(
        $"{ControllerName}/{nameof(LinkNotes)}",
        new { userId, linkedItemId, linkedItemType, notes }
    );

    public async Task LinkNotes(int userId, int linkedItemId, DocTagType linkedItemType, DocTag[] notes, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post($"{ControllerName}/{nameof(LinkNotes)}", new { userId, linkedItemId, linkedItemType, notes }, cancellationToken, timeout);

    /// <summary>
    /// Only one note id goes per call, so removing several links takes several requests.
    /// </summary>
    public async Task UnlinkNote(int userId, int linkedItemId, DocTagType linkedItemType, int noteId) => await Post(
        $"{ControllerName}/{nameof(UnlinkNote)}",
        new { userId, linkedItemId, linkedItemType, noteId }
    );

    public async Task UnlinkNote(int userId, int linkedItemId, DocTagType linkedItemType, int noteId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post($"{ControllerName}/{nameof(UnlinkNote)}", new { userId, linkedItemId, linkedItemType, noteId }, cancellationToken, timeout);

    #endregion

    #endregion
}
